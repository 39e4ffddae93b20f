using UnityEngine;

public class PBRowController : MonoBehaviour
{
    public float movementSpeed;
    private bool isMoving;
    private int direction;            // Direction of movement along the x axis: 1 or -1
    private float targetPosition;     // The target x position of the cube cell
    private const float cellSize = 1.0f; // Distance per grid cell
    /// <summary>
    /// The caps allow about 0.1 of float error. A row can move right only at x -0.1 or below and
    /// left only at x -5.9 or above, so from whole-cell positions x stays within -6 to 0.
    /// </summary>
    private const float leftCap = -0.1f;
    private const float rightCap = -5.9f;

    private AudioSource slideSound;

    void Awake()
    {
        isMoving = false;
    }


    private void Start()
    {
        // The AudioSource is taken from the grandparent object, so rows under the same grandparent
        // play the same sound.
        slideSound = transform.parent.parent.gameObject.GetComponent<AudioSource>();
    }

    void Update()
    {
        if (isMoving)
        {
            MoveRow();
        }
    }

    // Start the movement in the given direction along the x axis
    void StartMoveRow(int thisDirection)
    {
        direction = thisDirection;
        isMoving = true;
        // The target is fixed when the move starts, so each press moves exactly one cell.
        targetPosition = transform.localPosition.x + cellSize * thisDirection;
    }

    // Move the cube cell toward the target position
    void MoveRow()
    {
        float xMovement = transform.localPosition.x + Time.deltaTime * movementSpeed * direction;

        // Check if close enough to stop moving
        if ((direction == -1 && xMovement < targetPosition) || (direction == 1 && xMovement > targetPosition))
        {
            xMovement = targetPosition;
            isMoving = false; // Stop moving once the target is reached
        }

        transform.localPosition = new Vector3(xMovement, transform.localPosition.y, transform.localPosition.z);
    }

    public void MoveLeft()
    {
        // Input is ignored while a move is in progress, so the target cannot change partway
        // through a slide.
        if (isMoving || transform.localPosition.x > leftCap)
        {
            return;
        }

        StartMoveRow(1);
        slideSound.Play();
    }

    public void MoveRight()
    {
        if (isMoving || transform.localPosition.x < rightCap)
        {
            return;
        }

        StartMoveRow(-1);
        slideSound.Play();
    }
}
