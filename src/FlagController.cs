/*
 * Turns a flag by how far its ball has moved along negative local z: the distance maps to an angle
 * at 60 degrees per unit, clamped to 0 to 90, on the axis chosen by flagType. Type 1 tips on x,
 * type 2 swings on y in two stages, type 3 drops on x after 4.5 units; other axes keep the values
 * read in Awake.
 */
using UnityEngine;

public class FlagController : MonoBehaviour
{

    public int flagType;
    public GameObject myBall;

    float initialxRotation;
    float initialyRotation;
    float initialzRotation;
    
    void Awake()
    {
        initialxRotation = transform.localRotation.eulerAngles.x;
        initialyRotation = transform.localRotation.eulerAngles.y;
        initialzRotation = transform.localRotation.eulerAngles.z;
    }

    void Update()
    {
        float recordedValue = myBall.transform.localPosition.z * -1;

        switch(flagType){
            case 1:
                // red
                float mulFactor1 = 60f;
                float shift1 = 0f;
                float diff1 = recordedValue - shift1;
                // For example a ball at z -0.75 gives 45 degrees, and the full 90 is reached at
                // 1.5 units.
                float angle1 = Mathf.Clamp(diff1 * mulFactor1, 0f ,90f);
                transform.localRotation = Quaternion.Euler(angle1 * -1, initialyRotation, initialzRotation);
                break;

            case 2:

                // yellow
                float mulFactor2 = 60f;
                float firstShift = 0.5f;
                float secondShift = 4f;
                
                // Below 0.5 the rotation is not written, so the flag holds its last pose.
                if (recordedValue >= firstShift){
                    if(recordedValue < secondShift){
                        float diff2 = recordedValue - firstShift;
                        float angle2 = Mathf.Clamp(diff2 * mulFactor2, 0f ,90f);
                        // From 0.5 the yaw runs from 180 down to 90, reached at 2 units; for
                        // example 1 unit gives 150.
                        transform.localRotation = Quaternion.Euler(initialxRotation, 180 - angle2, initialzRotation);
                    } else {
                        float diff2 = recordedValue - secondShift;
                        float angle2 = Mathf.Clamp(diff2 * mulFactor2, 0f ,90f);
                        // From 4 units the second stage runs the yaw from 90 to 0; for example 4.5
                        // gives 60 and 5.5 gives 0.
                        transform.localRotation = Quaternion.Euler(initialxRotation, 90 - angle2, initialzRotation);
                    }
                }
                break;

            case 3:
                // green
                float mulFactor3 = 60f;
                float thirdShift = 4.5f;
                float diff3 = recordedValue - thirdShift;
                float angle3 = Mathf.Clamp(diff3 * mulFactor3, 0f ,90f);
                // Below 4.5 the pitch stays at 90; 6 units bring it to 0.
                transform.localRotation = Quaternion.Euler(90 - angle3, initialyRotation, initialzRotation);
                break;

            default:
                Debug.Log("Wrong Type");
                break;
        }
        
    }
}
