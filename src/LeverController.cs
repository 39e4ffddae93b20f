/*
 * Colours the lever's Outlinable outline each frame to show whether it can be pulled. The outline
 * is green and the lever enabled only when it is unlocked, the tube controller reports its cap on
 * and the QR tubes machine is not moving; otherwise it is red and disabled.
 */
using EPOOutline;
using UnityEngine;

public class LeverController : MonoBehaviour
{
    bool leverLocked;
    TubeController tubeController;
    QRTubesController qrTubesController;
    bool leverEnabled;

    // Start is called before the first frame update
    void Start()
    {
        // Starts locked, so the lever stays red until SetIsLocked(false) is called.
        leverLocked = true;
        tubeController = FindObjectOfType<TubeController>();
        qrTubesController = FindObjectOfType<QRTubesController>();
    }

    // Update is called once per frame
    void Update()
    {
        if (!leverLocked && tubeController.getCapIsOnState() && !qrTubesController.GetMachineMoving())
        {
            GetComponent<Outlinable>().OutlineParameters.Color = Color.green;
            leverEnabled = true;
        } 
        else
        {
            GetComponent<Outlinable>().OutlineParameters.Color = Color.red;
            leverEnabled = false;
        }
    }

    public void SetIsEnabled (bool thisEnabled)
    {
        // Update recomputes leverEnabled every frame, so a value set here holds only until the
        // next Update.
        leverEnabled = thisEnabled;
    }

    public bool GetLeverEnabled ()
    {
        return leverEnabled;
    }

    public void SetIsLocked (bool thisLocked) 
    {
        leverLocked = thisLocked; 
    }

    public bool GetLeverLocked()
    {
        return leverLocked;
    }
}
