using UnityEngine;

public class TiltBallController : MonoBehaviour
{
    GameObject leadBall;
    float myMoveSpeed;
    
    // Start is called before the first frame update
    void Start()
    {
       leadBall = GameObject.FindGameObjectWithTag("LeadBall"); 
       // Per-ball speed between 1 and 4 units per second, so balls trail the leader at different
       // rates.
       myMoveSpeed = Random.value * 3.0f + 1.0f;
    }

    // Update is called once per frame
    void Update()
    {
        // Only local z follows the lead ball's local z; x and y stay put.
        transform.localPosition = Vector3.MoveTowards(transform.localPosition, new Vector3(transform.localPosition.x, transform.localPosition.y, leadBall.transform.localPosition.z), myMoveSpeed * Time.deltaTime);
    }
}
