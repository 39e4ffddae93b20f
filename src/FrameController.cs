using UnityEngine;

/// <summary>
/// Holds the two drain tube objects assigned in the inspector.
/// </summary>
public class FrameController : MonoBehaviour
{
    public GameObject leftDrainTube;
    public GameObject rightDrainTube;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public GameObject GetLeftDrainTube ()
    {
        return leftDrainTube;
    }

    public GameObject GetRightDrainTube()
    {
        return rightDrainTube;
    }

}
