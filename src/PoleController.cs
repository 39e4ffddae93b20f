/*
 * Moves the object back and forth along its local z axis between lowestPoint and highestPoint, at
 * a rate scaled by the carousel's current speed, and reverses direction at each bound.
 */
using UnityEngine;

public class PoleController : MonoBehaviour
{
    public float highestPoint;
    public float lowestPoint;
    public bool rising;
    public float startPoint;
    private float speed = 0.008f;
    private float myPoint;

    private CarouselController carouselController;
    // Start is called before the first frame update
    void Start()
    {
        myPoint = startPoint;
        transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y, myPoint);
        carouselController = FindObjectOfType<CarouselController>();
    }

    // Update is called once per frame
    void Update()
    {
        // Example: speed 0.008 times a carousel speed of 2 gives 0.016 units per second; a
        // carousel speed of 0 stops the pole.
        float thisSpeed = speed * carouselController.GetCurrentSpeed();
        if (rising)
        {
            myPoint = myPoint + (thisSpeed * Time.deltaTime);
            // Any overshoot is clamped to the bound before the direction flips.
            if (myPoint > highestPoint)
            {
                myPoint = highestPoint;
                rising = !rising;
            }
        }
        else
        {
            myPoint = myPoint + (-thisSpeed * Time.deltaTime);
            if (myPoint < lowestPoint)
            {
                myPoint = lowestPoint;
                rising = !rising;
            }

        }
        transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y, myPoint);
    }
}
