/*
 * Lets one jigsaw piece follow the mouse in its depth plane while isMoving is set. On release it
 * either snaps the piece to its correct position and locks it, or sends it back to its start slot.
 * GenerateJigsaw starts and stops the drag and supplies the mouse-to-plane projection, the snap
 * threshold and the feedback sounds.
 */
using UnityEngine;

public class JigsawController : MonoBehaviour
{
    bool isMoving;
    GenerateJigsaw generateJigsaw;
    Vector3 mouseOffset;

    Vector3 correctPos;
    Vector3 startPos;

    //Position in the overall 9x9 jigsaw
    public int myRow;
    public int myCol;

    bool locked;

    void Awake()
    {
        // The scene position at Awake is taken as the solved position, before GenerateJigsaw
        // scatters the piece in Start.
        correctPos = transform.position;
        generateJigsaw = FindObjectOfType<GenerateJigsaw>();
    }

    // Update is called once per frame
    void Update()
    {
        if (isMoving)
        {
            TrackMouse();
        }
    }

    public void StartMoving ()
    {
        isMoving = true;
        // Offset between the cursor hit and the piece centre, so the piece keeps its grab point
        // instead of jumping under the cursor.
        mouseOffset = generateJigsaw.TrackMouse(Input.mousePosition, transform.position.x) - transform.position;
    }

    public void StopMoving()
    {
        isMoving = false;
        // Restores the correct x first, undoing the lift, so the snap test measures only the y and
        // z distance.
        transform.position = new Vector3(GetCorrectPos().x, transform.position.y, transform.position.z);
        if (Vector3.Distance(transform.position, GetCorrectPos()) < FindObjectOfType<GenerateJigsaw>().GetSnapThreshold())
        {
            transform.position = GetCorrectPos();
            locked = true;
            generateJigsaw.PlayPlacePiece();
        } else
        {
            transform.position = GetStartPos();
            generateJigsaw.PlayWrongPiece();
        }
    }

    void TrackMouse()
    {
        Vector3 position = generateJigsaw.TrackMouse(Input.mousePosition, transform.position.x) - mouseOffset;
        // Only y and z follow the cursor; x stays at the lifted depth.
        transform.position = new Vector3(transform.position.x, position.y, position.z);
    }

    public void SetCorrectPos (Vector3 thisCorrectPos)
    {
        correctPos = thisCorrectPos;
    }

    public Vector3 GetCorrectPos ()
    {
        return correctPos;
    }

    public void SetStartPos (Vector3 thisStartPos)
    {
        startPos = thisStartPos;
    }

    public Vector3 GetStartPos ()
    {
        return startPos;
    }

    public bool IsLocked ()
    {
        return locked;
    }

    public void Locked (bool thisLocked)
    {
        locked = thisLocked;
    }

    public bool IsMoving ()
    {
        return isMoving;
    }
}
