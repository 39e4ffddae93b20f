/*
 * Sways local yaw sinusoidally around the starting yaw by up to rotate_amount degrees each way,
 * using real time, so time scale is ignored.
 */
using UnityEngine;

public class scr_camera : MonoBehaviour
{
    public float rotate_amount;
    float initialY;

    void Start()
    {
        initialY = transform.localRotation.eulerAngles.y;
    }

    void Update()
    {
        transform.localRotation = Quaternion.Euler(transform.localRotation.eulerAngles.x, (Mathf.Sin(Time.realtimeSinceStartup) * rotate_amount) + initialY, transform.localRotation.eulerAngles.z);
    }
}
