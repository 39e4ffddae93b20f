/*
 * Moves a puzzle row when selected, calling MoveLeft or MoveRight on puzzleRowBox's
 * PBRowController depending on leftHandle.
 */
using UnityEngine;
using TMPro;

public class CabrioleHandler : MonoBehaviour
{
    public bool leftHandle;
    public GameObject puzzleRowBox;

    private void Start()
    {

    }
    // Update is called once per frame
    void Update()
    {
        
    }

    public void CabrioleSelect()
    {
        if (leftHandle)
        {
            puzzleRowBox.GetComponent<PBRowController>().MoveLeft();
        }
        else
        {
            puzzleRowBox.GetComponent<PBRowController>().MoveRight();
        }
    }

}
