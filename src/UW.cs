/*
 * Scrolls the main texture offset by ScrollX and ScrollY units per second of game time.
 */
using UnityEngine;

public class UW : MonoBehaviour
{
    public float ScrollX = 0.5f;
    public float ScrollY = 0.5f;

    void Update()
    {
        var offsetX = Time.time * ScrollX;
        var offsetY = Time.time * ScrollY;
        GetComponent<Renderer>().material.mainTextureOffset = new Vector2(offsetX, offsetY);
    }

}
