/*
 * Moves a fired laser up its local y axis at speed units per second each frame once Firelaser is
 * called, and destroys it past local y 10.
 */
using UnityEngine;

public class LaserController : MonoBehaviour
{
    public bool firingLaser;
    public float speed;
    void Awake()
    {
        firingLaser = false;
    }

    

    // Update is called once per frame
    void Update()
    {

        if (firingLaser)
        {
            FiringLaser();
        }
        

    }

    void FiringLaser()
    {
        transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y + speed * Time.deltaTime, transform.localPosition.z);

        // Removes the shot once it is off the playfield.
        if (transform.localPosition.y > 10f)
        {
            Destroy(gameObject);
        }
    }

    public void Firelaser()
    {
        firingLaser = true;
    }
}
