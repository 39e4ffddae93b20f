/*
 * Destroys its GameObject once it is below minY, checking on Start and then every waitTime
 * seconds.
 */
using UnityEngine;

public class DestroyBelowY : MonoBehaviour {

    public float minY;
    public float waitTime = 5.0f;

    private WaitForSeconds wait;

    void Start()
    {
        // The wait is built once, so changing waitTime after Start has no effect.
        wait = new WaitForSeconds(waitTime);
        StartCoroutine(SimpleCoroutine());
    }

    System.Collections.IEnumerator SimpleCoroutine()
    {
        while (true)
        {
            if (transform.position.y < minY)
            {
                Destroy(this.gameObject);
            }
            yield return wait;
        }
    }
}
