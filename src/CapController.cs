/*
 * Each frame, sets the cap's outline to green and capEnabled to true only while the cap is
 * unlocked, the tube reports its cap on, the tubes machine is still and no ball is being
 * processed; otherwise the outline is red and capEnabled false. Start locks the cap.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class CapController : MonoBehaviour
{
    private bool capEnabled = false;

    private bool capLocked;

    private TubeController tubeController;
    private QRTubesController qrTubesController;

    // Start is called before the first frame update
    void Start()
    {
        tubeController = FindObjectOfType<TubeController>();
        qrTubesController = FindObjectOfType<QRTubesController>();
        SetIsLocked(true);
    }

    // Update is called once per frame
    void Update()
    {
        if (!capLocked && tubeController.getCapIsOnState() && !qrTubesController.GetMachineMoving() && !tubeController.GetIsProcessingBall())
        {
            this.GetComponent<EPOOutline.Outlinable>().OutlineParameters.Color = Color.green;
            capEnabled = true;                
        }
        else
        {
            this.GetComponent<EPOOutline.Outlinable>().OutlineParameters.Color = Color.red;
            capEnabled = false;                
        }
    }

    /// <summary>
    /// Update recomputes capEnabled every frame, so a value set here lasts only until the next
    /// Update.
    /// </summary>
    public void SetIsCapEnabled(bool thisEnabled)
    {
        capEnabled = thisEnabled;
    }

    public bool GetCapEnabled()
    {
        return capEnabled;
    }

    public void SetIsLocked(bool thisLocked)
    {
        capLocked = thisLocked;            
    }

    public bool GetCapLocked()
    {
        return capLocked;
    }
}
