/*
 * Drives a click-to-move first-person camera: each frame it zooms the field of view with the
 * scroll wheel, highlights the object under the mouse, and on a click sends the hit object by tag
 * through UpdateTargtObject. Most tags set objectPosition (the point to face) and viewingPosition
 * (the point to stand), then raise the rotating and moving flags. Update eases the transform
 * toward both through RotatePlayer and MovePlayer until each meets its threshold, and it ignores
 * hover and clicks while moving is set. Clicks on stairs go through StairsAndPlatforms and
 * GetStairsSection, which pick a platform marker, reset headHeight from it and add a pitch offset.
 * At the end of every frame, CheckStairsTransition and CheckVideoRoomTransition compare the scene
 * controller's location with the last frame's and toggle stair triggers and video-room exit
 * outlines when it changes.
 */
using UnityEngine;
using TMPro;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

public class CameraController : MonoBehaviour
{
    /// <summary>
    /// Multiplied by deltaTime to give the Slerp fraction in RotatePlayer; at 60 fps, 12 × 1/60 =
    /// 0.2, so each frame covers a fifth of the remaining angle.
    /// </summary>
    private float rotateSpeed = 12.0f;
    /// <summary>
    /// Multiplied by deltaTime to give the Lerp fraction in MovePlayer; at 60 fps, 2/60 ≈ 0.033 of
    /// the remaining distance is covered per frame, so travel slows on approach and ends only
    /// through positionalAccuracy.
    /// </summary>
    private float moveSpeed = 2.0f;
    /// <summary>
    /// Eye height above a platform or mat origin, used by the Mat and stairs cases; it is also the
    /// viewing distance for Art and Stand.
    /// </summary>
    private const float headDelta = 1.2f;

    /// <summary>
    /// Eye-level Y that most targets are flattened to; it starts at the camera's Y in Awake and is
    /// replaced by Mat and stair clicks.
    /// </summary>
    private float headHeight;

    /// <summary>
    /// Distance under which MovePlayer ends a move; each handled click resets it to 0.05, QREye
    /// tightens it to 0.001 and Mat loosens it to 0.5.
    /// </summary>
    private float positionalAccuracy = 0.05f;

    /// <summary>
    /// Standing point used by the QREye case instead of a computed offset.
    /// </summary>
    public GameObject dangleViewingPosition;
    private Vector3 viewingPosition;
    private Vector3 objectPosition;
    private Vector3 initialPosition;
    private bool rotating = false;
    private bool moving = false;
    private bool seenPike = false;
    private bool seenPlant = false;
    private bool seenBear = false;

    /// <summary>
    /// Extra local rotation multiplied onto the look direction; UpdateTargtObject resets it to
    /// identity, and only StairsAndPlatforms gives it a pitch.
    /// </summary>
    private Quaternion lookOffset = Quaternion.identity;

    /// <summary>
    /// Set only by the Mat case, where the object and viewing points coincide; RotatePlayer then
    /// aims from the head-height point where the click happened, because the vector from the moving
    /// camera to that point would shrink to zero on arrival.
    /// </summary>
    private bool useInitialPosition = false;

    /// <summary>
    /// Location results from the previous check; the transition methods change state only when the
    /// current result differs from these.
    /// </summary>
    private bool wasOnStairs = true;
    private bool wasInVideoRoom = true;

    /// <summary>
    /// Last object that got hover treatment; the camera's own GameObject stands for "nothing
    /// hovered", so GetComponent calls on it always have an object to query.
    /// </summary>
    private GameObject prevHoverObject;

    /// <summary>
    /// Swapped onto a hovered DangleBerry's renderer, which has no Outlinable to enable;
    /// DangleBerryController.RestoreMat puts the normal material back.
    /// </summary>
    public Material selectedDangleBerryMat;

    private SceneController sceneController;
    private TiltGameController tiltGameController;

    /// <summary>
    /// Level references for GetStairsSection; its range tests between neighbours only match when Y
    /// decreases from StairPlat1 through StairPlat4.
    /// </summary>
    public GameObject StairPlat0;
    public GameObject StairPlat1;
    public GameObject StairPlat2;
    public GameObject StairPlat3;
    public GameObject StairPlat4;

    /// <summary>
    /// Markers that the camera actually travels to; StairsAndPlatforms also uses them to choose
    /// midStairs and the pitch offset.
    /// </summary>
    public GameObject StairPlat0Up;
    public GameObject StairPlat1Up;
    public GameObject StairPlat2Up;
    public GameObject StairPlat3Up;
    public GameObject StairPlat4Up;
    public GameObject StairPlat0Down;
    public GameObject StairPlat1Down;
    public GameObject StairPlat2Down;
    public GameObject StairPlat3Down;
    public GameObject StairPlat4Down;

    /// <summary>
    /// Their outline parameters are switched on while in the video room and off otherwise by
    /// CheckVideoRoomTransition.
    /// </summary>
    public GameObject videoRoomExit1;
    public GameObject videoRoomExit2;
    public GameObject videoRoomExit3;

    /// <summary>
    /// Scroll scaling and the clamp range for the camera's field of view in Update.
    /// </summary>
    public float mouseScrollSensitivity;
    public float minFieldOfView;
    public float maxFieldOfView;

    /// <summary>
    /// A click on a Wall or Ceiling calls StartMoveForward, and holding the button calls
    /// MoveForward each frame, both only when the camera is off the stairs.
    /// </summary>
    public ForwardsDetection forwardsDetection;
    public BackwardsDetection backwardsDetection;

    /// <summary>
    /// Shown only while IsOnStairs is true, as switched in CheckStairsTransition.
    /// </summary>
    public GameObject staircaseIcon;

    private GenerateJigsaw generateJigsaw;

    /// <summary>
    /// True after a stair click ends on an intermediate platform; while it is set,
    /// UpdateTargtObject ignores every tag except Stairs and Platform.
    /// </summary>
    private bool midStairs;

    private SteamAchievements steamAchievements;

    void Awake()
    {
        // Caches the scene's single instances before any Start runs; headHeight takes the camera's
        // starting Y.
        sceneController = FindObjectOfType<SceneController>();
        tiltGameController = FindObjectOfType<TiltGameController>();
        generateJigsaw = FindObjectOfType<GenerateJigsaw>();
        steamAchievements = FindObjectOfType<SteamAchievements>();
        headHeight = transform.position.y;

    }
    void Start()
    {
        prevHoverObject = this.gameObject; //initially prev hover is a dummy so that source object gets cleared properly
        
        // Hides every outline except those tagged Outline, so highlights appear only on hover and
        // Outline-tagged objects stay lit permanently.
        foreach (EPOOutline.Outlinable objectWithOutline in FindObjectsOfType<EPOOutline.Outlinable>())
        {
            if (objectWithOutline.tag != "Outline")
            {  
                objectWithOutline.enabled = false;
            }
        }
        wasOnStairs = true; //initialised to true so that it adjusts to off stairs state
        CheckStairsTransition();

        wasInVideoRoom = true; //initialised to true so that it adjusts to off room state
        CheckVideoRoomTransition();

        midStairs = false;
    }

    // Update is called once per frame
    void Update()
    {
        // Scroll adds sensitivity × deltaTime × scroll degrees; for example, 1000 × 0.016 × 0.1
        // adds 1.6°, and positive scroll widens the view up to maxFieldOfView.
        float scroll = Input.GetAxis("Mouse ScrollWheel");
        if (scroll != 0)
        {
            GetComponent<Camera>().fieldOfView = Mathf.Clamp(
                GetComponent<Camera>().fieldOfView + (mouseScrollSensitivity * Time.deltaTime * scroll ),
                minFieldOfView, maxFieldOfView
            );
        }

        // Hover and clicks are dropped during a move, but not during a rotation that continues
        // after arrival.
        if (!moving)
        {
            ProcessHover();
            ProcessSelect();
        }
        // RotatePlayer runs before MovePlayer and can clear rotating only once moving is false, so
        // the camera keeps facing the target throughout the move and finishes turning after it.
        if (rotating) //PanTo()
        {
            RotatePlayer();
        }
        if (moving) //ZoomTo()
        {
            MovePlayer();
        }
        // Runs every frame, whatever the input, so teleports or triggers that change the location
        // are picked up.
        CheckStairsTransition();
        CheckVideoRoomTransition();
    }

    public void UpdateTargtObject(GameObject newObject)
    {
        // These two name checks run before the midStairs guard and whatever the tag, so they fire
        // even mid-stairs.
        if (newObject.name == "EndCollar")
        {
            FindObjectOfType<TubeController>().ToggleCap();
        }

        if (newObject.name == "ToggleCube")
        {
            FindObjectOfType<CubeController>().ToggleRotation();
        }

        // The reset comes before the midStairs return, so even an ignored click clears any stair
        // pitch for the pan still in progress.
        lookOffset = Quaternion.identity;

        if (midStairs && newObject.tag != "Stairs" && newObject.tag != "Platform")
        {
            return;
        }
        // Restores the default stop distance for each click that passes the guard; QREye and Mat
        // override it below.
        positionalAccuracy = 0.05f;

        switch (newObject.tag)
        {
            case "Valve":
                newObject.GetComponent<ValveController>().startRotating(false);
                break;
            case "Newton":
                steamAchievements.AddAchievement("Newton");
                newObject.transform.parent.GetComponent<NewtonCradle>().ActivateCradle();
                break;
            case "CarouselLever":
                FindObjectOfType<CarouselController>().ActionLever();
                break;
            case "KeyPadButton":
                newObject.transform.parent.gameObject.GetComponent<KeyPadController>().ProcessButton(newObject.name);
                break;
            case "SlideTile":
                newObject.GetComponent<SliderTile>().TappedMe();
                break;
            case "Flasher":
                newObject.GetComponent<Flasher>().TappedMe();
                break;

            case "Cabriole":
                newObject.GetComponent<CabrioleHandler>().CabrioleSelect();
                break;

            // Jigsaw pieces trigger no camera action here.
            case "Jigsaw":
                break;
            case "Art":
                ZoomToObject(newObject, headDelta, false);
                break;
            case "Keypad":
                ZoomToObject(newObject, 0.5f, false);
                break;
            case "Carousel":
                ZoomToObject(newObject, 7f, true);
                break;
            case "CarouselWindow":
                ZoomToObject(newObject, 1f, false);
                break;
            // Faces the tubes' true position, not flattened to head height, from 4 units along the
            // object's negative right axis.
            case "QRTubes":
                objectPosition = newObject.transform.position;
                viewingPosition = newObject.transform.position + newObject.transform.right * (-4.0f);
                rotating = true;
                moving = true;
                useInitialPosition = false;
                break;
            // Faces the berry at eye level from 1 unit along its forward axis.
            case "DangleBerry": //on the Q&R prefab thing
                objectPosition = new Vector3(newObject.transform.position.x, headHeight, newObject.transform.position.z);
                viewingPosition = new Vector3(newObject.transform.position.x, headHeight, newObject.transform.position.z) + newObject.transform.forward * 1.0f;
                rotating = true;
                moving = true;
                useInitialPosition = false;
                break;
            case "CubeStand":
                // Aims at the child "Stand Centre" when present and otherwise at the stand's own
                // origin, both flattened to headHeight, then stands 1.8 units out along the
                // stand's forward axis.
                if (newObject.transform.Find("Stand Centre") != null)
                {
                    Vector3 standObjectPosition = newObject.transform.Find("Stand Centre").position;
                    objectPosition = new Vector3(standObjectPosition.x, headHeight, standObjectPosition.z);
                }
                else
                {
                    objectPosition = new Vector3(newObject.transform.position.x, headHeight, newObject.transform.position.z);
                }
                viewingPosition = objectPosition + newObject.transform.forward * 1.8f;
                rotating = true;
                moving = true;
                useInitialPosition = false;
                break;
            case "TiltStand":
                ZoomToObject(newObject, 4f, true);
                break;
            case "TiltSupport":
                ZoomToObject(newObject, 2f, true);
                break;
            case "Door":
                // A far click walks up and a near click operates the door: from 5 units away (more
                // than 2 + 1.4) the camera moves to about 2 units in front, so the next click
                // falls inside 3.4 and calls ClickDoor.
                float doorDistance = 2.0f;
                if (Vector3.Distance(transform.position, newObject.transform.position) > doorDistance + 1.4f)
                {
                    ZoomToObject(newObject, doorDistance, true);
                }
                else
                {
                    newObject.GetComponent<DoorController>().ClickDoor();
                }
                break;
            case "HammerBell":
                // Same two-step pattern as the door, with a threshold of 3.5 units.
                float bellDistance = 3.0f;
                if (Vector3.Distance(transform.position, newObject.transform.position) > bellDistance + 0.5f)
                {
                    ZoomToObject(newObject, bellDistance, true);
                }
                else
                {
                    newObject.GetComponent<HammerBellController>().StartStrikingUp();
                }
                break;
            case "Crate":
                // Same pattern with a threshold of 2.5 units, but the crate is viewed at its own
                // height rather than head height.
                float crateDistance = 2.0f;
                if (Vector3.Distance(transform.position, newObject.transform.position) > crateDistance + 0.5f)
                {
                    ZoomToObject(newObject, crateDistance, false);
                }
                else
                {
                    newObject.GetComponent<CrateController>().ClickCrate();
                }
                break;
            case "Drawer":
                newObject.GetComponent<DrawerController>().ClickDrawer();
                break;
            case "ConsoleLeft":
                FindObjectOfType<ArcadeController>().ClickLeftButton();
                steamAchievements.AddAchievement("Alien");
                break;
            case "ConsoleRight":
                FindObjectOfType<ArcadeController>().ClickRightButton();
                break;
            case "Stand":
                ZoomToObject(newObject, headDelta, true);
                break;
            case "PrettyThings":
                if(newObject.name == "CB_Discobolus_LOD1")
                {
                    steamAchievements.AddAchievement("SneakPeak");
                }
                ZoomToObject(newObject, 1.55f, false);
                break;
            case "Bench":
                // A distance of 0 makes the viewing point the bench's own position, so the camera
                // moves onto it.
                ZoomToObject(newObject, 0f, false);
                break;
            case "ChillBench":
                steamAchievements.AddAchievement("ChillOut");
                ZoomToObject(newObject, 0f, false);
                break;
            case "QRStand": //to the Dangleberry
                // Targets the scene's DangleBerry at eye level from 1 unit in front, not the stand
                // that was clicked.
                GameObject dangleBerry = GameObject.FindGameObjectWithTag("DangleBerry");
                objectPosition = new Vector3(dangleBerry.transform.position.x, headHeight, dangleBerry.transform.position.z);
                viewingPosition = objectPosition + dangleBerry.transform.forward * 1.0f;
                rotating = true;
                moving = true;
                useInitialPosition = false;
                break;
            case "QREye": //from the Q&R to the Dangleberry
                // Faces the QRStand at head height from the fixed dangleViewingPosition, with a
                // 0.001 stop distance so the camera ends almost exactly on that point.
                GameObject standReturn = GameObject.FindGameObjectWithTag("QRStand");
                objectPosition = new Vector3(standReturn.transform.position.x, headHeight, standReturn.transform.position.z);
                viewingPosition = dangleViewingPosition.transform.position;
                rotating = true;
                moving = true;
                useInitialPosition = false;
                positionalAccuracy = 0.001f;
                steamAchievements.AddAchievement("Beholder");
                break;
            case "Mat":
                // Moves the eye to 1.2 above the mat; a mat at y = 3 gives headHeight 4.2, which
                // later clicks then use for flattening.
                headHeight = newObject.transform.position.y + headDelta;
                viewingPosition = new Vector3(newObject.transform.position.x, headHeight, newObject.transform.position.z);
                objectPosition = viewingPosition;
                initialPosition = transform.position;
                rotating = true;
                moving = true;
                useInitialPosition = true;
                positionalAccuracy = 0.5f;
                break;

            // Both tags share one path, whose target comes from GetStairsSection and not from the
            // clicked object's position.
            case "Platform":
                StairsAndPlatforms(newObject);
                break;
            case "Stairs":
                StairsAndPlatforms(newObject);
                break;
            case "JigsawFrame":
                ZoomToObject(newObject, 1.5f, false);
                break;
            default:
                // Other tags with no case do nothing; Wall and Ceiling start a forward move only
                // off the stairs.
                if (!IsOnStairs())
                {
                    if (newObject.tag == "Wall" || newObject.tag == "Ceiling")
                        forwardsDetection.StartMoveForward();
                }
                break;
        }
    }

    /// <summary>
    /// Builds the look rotation toward objectPosition, from the head-height click point for Mat or
    /// the current position otherwise, then applies lookOffset in the camera's local frame.
    /// </summary>
    private void RotatePlayer() //PanTo
    {
        Quaternion targetRotation;
        if (useInitialPosition)
        {
            targetRotation = Quaternion.LookRotation(objectPosition - new Vector3(initialPosition.x, headHeight, initialPosition.z));
        }
        else
        {
            targetRotation = Quaternion.LookRotation(objectPosition - transform.position);
        }
        targetRotation *= lookOffset;
        float str = Time.deltaTime * rotateSpeed;
        
        transform.rotation = Quaternion.Slerp(transform.rotation, targetRotation, str);
        // Abs covers q and −q, which are the same rotation; a dot of 0.9999 is about 1.6° apart,
        // and the remaining gap is left as is because there is no snap.
        if (Mathf.Abs(Quaternion.Dot(transform.rotation, targetRotation)) >= 0.9999f && !moving)
        {
            rotating = false;
        }
    }

    /// <summary>
    /// Lerp clamps its fraction to 0–1; from 10 units away at 60 fps the first frame moves about
    /// 0.33, and the camera stops within positionalAccuracy of the target, not on it.
    /// </summary>
    private void MovePlayer() //ZoomTo
    {
        float speed = moveSpeed * Time.deltaTime;
        transform.position = Vector3.Lerp(transform.position, viewingPosition, speed);
        if(Vector3.Distance(transform.position, viewingPosition) < positionalAccuracy)
        {
            moving = false;
        }
    }

    /// <summary>
    /// These cancel any pan or move and call DropJigsaw.
    /// </summary>
    public void StartLeftButton()
    {
        rotating = false;
        moving = false;
        generateJigsaw.DropJigsaw();
    }

    public void StartUpButton()
    {
        rotating = false;
        moving = false;
        generateJigsaw.DropJigsaw();
    }

    public void StartDownButton()
    {
        rotating = false;
        moving = false;
        generateJigsaw.DropJigsaw();
    }

    public void StartRightButton()
    {
        rotating = false;
        moving = false;
        // This one also turns off orthographic projection before dropping the jigsaw.
        GetComponent<Camera>().orthographic = false;
        generateJigsaw.DropJigsaw();
    }

    private void ProcessHover()
    {
        //Set prevhover BEFORE checking for new hover      
        if (EventSystem.current.IsPointerOverGameObject())
        {
            //this ensures this clears down the outlines and prev hover when over a UI element
            if (prevHoverObject.GetComponent<EPOOutline.Outlinable>() != null)
            {
                // Outline-tagged objects stay lit even when the pointer moves to the UI.
                if (prevHoverObject.tag != "Outline")
                {
                    prevHoverObject.GetComponent<EPOOutline.Outlinable>().enabled = false;
                }
                prevHoverObject = this.gameObject;
            }
            return;
        }

        RaycastHit hit;
        // When the ray hits nothing, the previous highlight and prevHoverObject stay as they are.
        if (Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out hit))
        {
            Transform objectHit = hit.transform;
            if (objectHit != null)
            {
                GameObject thisObject = objectHit.gameObject;
                // Acts only when the hovered object changes, so each object gets its highlight
                // once per entry, not once per frame.
                if (thisObject != prevHoverObject)
                {
                    if (thisObject.GetComponent<EPOOutline.Outlinable>() != null)
                    {
                        if (thisObject.tag == "Jigsaw")
                        {
                            // Returns before prevHoverObject is updated, so a moving piece is
                            // checked again next frame and the old highlight stays on.
                            if(thisObject.GetComponent<JigsawController>().IsMoving())
                            {
                                return;
                            }
                        }
                        if(thisObject.tag == "SlideTile")
                        {
                            // A tile's outline is green only when its distance to the gap position
                            // from SlidingPuzzle falls between 0.1 and 0.2; otherwise it is red.
                            float tileDistance = Vector3.Distance(FindObjectOfType<SlidingPuzzle>().GetGapPosition(), thisObject.transform.position);
                            if(tileDistance<0.2f && tileDistance>0.1f) //rounding shenanigans
                            {
                                thisObject.GetComponent<EPOOutline.Outlinable>().OutlineParameters.Color = Color.green;
                            }
                            else
                            {
                                thisObject.GetComponent<EPOOutline.Outlinable>().OutlineParameters.Color = Color.red;
                            }
                        }
                        thisObject.GetComponent<EPOOutline.Outlinable>().enabled = true;
                    }
                    else if (thisObject.tag == "DangleBerry")
                    {
                        // A DangleBerry has no Outlinable, so hover is shown by swapping its
                        // shared material.
                        thisObject.GetComponent<MeshRenderer>().sharedMaterial = selectedDangleBerryMat;
                    }
                    //disable previous hover
                    if (prevHoverObject.GetComponent<EPOOutline.Outlinable>() != null)
                    {
                        // Objects tagged "Outline" stay on permanently, as on the UI path.
                        if (prevHoverObject.tag != "Outline")
                        {
                            prevHoverObject.GetComponent<EPOOutline.Outlinable>().enabled = false;
                        }
                    }
                    else if (prevHoverObject.tag == "DangleBerry")
                    {
                        prevHoverObject.GetComponent<DangleBerryController>().RestoreMat();
                    }
                    // Any hit object becomes the previous hover, even one with neither an outline
                    // nor the DangleBerry tag.
                    prevHoverObject = thisObject;
                }
            }
        }
    }

    private void ProcessSelect()
    {
        if (EventSystem.current.IsPointerOverGameObject())
        {
            return;
        }
        RaycastHit hit;
        // The press frame routes one click through UpdateTargtObject; the held-button block below
        // also runs on that frame, but it is skipped if the click has just started a move.
        if (Input.GetMouseButtonDown(0))
        {
            if (!moving)
            {
                if (EventSystem.current.IsPointerOverGameObject())
                {
                    //this ensures this clears down the outlines and prev hover when over a UI element
                    if (prevHoverObject.GetComponent<EPOOutline.Outlinable>() != null)
                    {
                        prevHoverObject.GetComponent<EPOOutline.Outlinable>().enabled = false;
                        prevHoverObject = this.gameObject;
                    }
                    return;
                }
                if (Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out hit))
                {
                    Transform objectHit = hit.transform;
                    if (objectHit != null)
                    {
                        GameObject thisObject = objectHit.gameObject;
                        UpdateTargtObject(thisObject);
                    }
                }
            }
        }
        // While the button is held, named tilt handles tilt every frame, and walls or ceilings
        // continue the forward move off the stairs.
        if (Input.GetMouseButton(0))
        {
            if (!moving)
            {
                if (EventSystem.current.IsPointerOverGameObject())
                {
                    return;
                }
                if (Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out hit))
                {
                    Transform objectHit = hit.transform;
                    if (objectHit != null)
                    {
                        if (objectHit.gameObject.name == "TiltLeft")
                        {
                            tiltGameController.TiltLeft();
                            return;
                        }
                        if (objectHit.gameObject.name == "TiltRight")
                        {
                            tiltGameController.TiltRight();
                            return;
                        }
                        if (!IsOnStairs()) //disable left/right in mid-stairs
                        {
                            if (objectHit.gameObject.tag == "Wall" || objectHit.gameObject.tag == "Ceiling")
                                forwardsDetection.MoveForward();
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Chooses the face point (flattened to headHeight when atHeadHeight is set), lets an
    /// "OverrideObjectPosition" child replace it whatever the flag, then stands at an
    /// "OverrideViewingPosition" child or observeDistance along the object's forward axis; Art at
    /// 1.2 stands 1.2 units in front.
    /// </summary>
    void ZoomToObject(GameObject thisNewObject, float observeDistance, bool atHeadHeight)
    {
        if (atHeadHeight)
        {
            objectPosition = new Vector3(thisNewObject.transform.position.x, headHeight, thisNewObject.transform.position.z);
        }
        else
        {
            objectPosition = thisNewObject.transform.position;
        }
        if(thisNewObject.transform.Find("OverrideObjectPosition") != null)
        {
            objectPosition = thisNewObject.transform.Find("OverrideObjectPosition").gameObject.transform.position;
        }

        if(thisNewObject.transform.Find("OverrideViewingPosition") != null)
        {
            viewingPosition = thisNewObject.transform.Find("OverrideViewingPosition").gameObject.transform.position;
        }
        else
        {
            viewingPosition = objectPosition + thisNewObject.transform.forward * observeDistance;
        }

        rotating = true;
        moving = true;
        useInitialPosition = false;
    }

    public float GetHeadHeight()
    {
        return headHeight;
    }

    /// <summary>
    /// Needs an "OverrideObjectPosition" child on the clicked object. Off the stairs, a marker
    /// above StairPlat1 gives StairPlat0Down and one below StairPlat3 gives StairPlat4Up. On the
    /// stairs, the marker's height band picks a pair of levels, and the camera's nearer level picks
    /// Up or Down: a marker between StairPlat2 and StairPlat1, with the camera 3 units from
    /// StairPlat2 and 5 from StairPlat1, returns StairPlat1Up. If no band matches, it returns null.
    /// </summary>
    private GameObject GetStairsSection(GameObject thisObject)
    {
        GameObject stairMarker = thisObject.transform.Find("OverrideObjectPosition").gameObject;

        //Basically this works by where the camera position is as well

        if (stairMarker.transform.position.y > StairPlat1.transform.position.y && !IsOnStairs()) //bottom section
        {
            return StairPlat0Down;
        }

        if (stairMarker.transform.position.y < StairPlat3.transform.position.y && !IsOnStairs()) //top section
        {
            return StairPlat4Up;
        }

        if ( (stairMarker.transform.position.y > StairPlat1.transform.position.y) )//if up on first floor
        {
            if (Vector3.Distance(transform.position, StairPlat1.transform.position) < Vector3.Distance(transform.position, StairPlat0.transform.position))
            {
                return StairPlat0Up;
            }
            else
            {
                return StairPlat1Down;
            }
        }

        if (stairMarker.transform.position.y < StairPlat1.transform.position.y && stairMarker.transform.position.y > StairPlat2.transform.position.y) //if up on 2nd floor
        {
            if (Vector3.Distance(transform.position, StairPlat2.transform.position) < Vector3.Distance(transform.position, StairPlat1.transform.position))
            {
                return StairPlat1Up;
            }
            else
            {
                return StairPlat2Down;
            }

        }

        if (stairMarker.transform.position.y < StairPlat2.transform.position.y && stairMarker.transform.position.y > StairPlat3.transform.position.y)//if up on 3rd floor
        {
            if (Vector3.Distance(transform.position, StairPlat3.transform.position) < Vector3.Distance(transform.position, StairPlat2.transform.position))
            {
                return StairPlat2Up;
            }
            else
            {
                return StairPlat3Down;
            }
        }

        if (stairMarker.transform.position.y < StairPlat3.transform.position.y && stairMarker.transform.position.y > StairPlat4.transform.position.y) //if up on 4th floor
        {
            if (Vector3.Distance(transform.position, StairPlat4.transform.position) < Vector3.Distance(transform.position, StairPlat3.transform.position))
            {
                return StairPlat3Up;
            }
            else
            {
                return StairPlat4Down;
            }
        }

        return null;

    }

    public bool IsOnStairs()
    {
        // The scene controller's location code 4 is treated as on the stairs, and 3 below as in
        // the video room.
        return (sceneController.WhereAmI() == 4);
    }

    public bool IsInVideoRoom()
    {
        return (sceneController.WhereAmI() == 3);
    }

    public void CheckVideoRoomTransition()
    {
        // Toggles the OutlineParameters.Enabled flag, not the component, and only on the frame the
        // location changes.
        if (wasInVideoRoom && !IsInVideoRoom())
        {
            videoRoomExit1.GetComponent<EPOOutline.Outlinable>().OutlineParameters.Enabled = false;
            videoRoomExit2.GetComponent<EPOOutline.Outlinable>().OutlineParameters.Enabled = false;
            videoRoomExit3.GetComponent<EPOOutline.Outlinable>().OutlineParameters.Enabled = false;
        }

        if (!wasInVideoRoom && IsInVideoRoom())
        {
            videoRoomExit1.GetComponent<EPOOutline.Outlinable>().OutlineParameters.Enabled = true;
            videoRoomExit2.GetComponent<EPOOutline.Outlinable>().OutlineParameters.Enabled = true;
            videoRoomExit3.GetComponent<EPOOutline.Outlinable>().OutlineParameters.Enabled = true;
        }
        //do the switch
        wasInVideoRoom = IsInVideoRoom();
    }

    /// <summary>
    /// This checks whether we have ported between on the stair case/partway to a room and turns off the triggers so that we don't ghost through rooms
    /// </summary>
    public void CheckStairsTransition()
    {
        if (wasOnStairs && !IsOnStairs())
        {
            // On leaving the stairs, every active Stairs-tagged trigger loses its collider and
            // outline, so clicks and rays pass through it.
            foreach (GameObject stairTrigger in GameObject.FindGameObjectsWithTag("Stairs"))
            {
                stairTrigger.GetComponent<Collider>().enabled = false;
                stairTrigger.GetComponent<EPOOutline.Outlinable>().enabled = false;
            }
            staircaseIcon.SetActive(false);
        }

        if (!wasOnStairs && IsOnStairs())
        {
            // On entering the stairs, colliders come back but outlines stay off until hover
            // enables them.
            foreach (GameObject stairTrigger in GameObject.FindGameObjectsWithTag("Stairs"))
            {
                stairTrigger.GetComponent<Collider>().enabled = true;
                stairTrigger.GetComponent<EPOOutline.Outlinable>().enabled = false;
            }
            staircaseIcon.SetActive(true);
        }
        //do the switch
        wasOnStairs = IsOnStairs();
    }

    public bool IsPanning()
    {
        // True while either a turn or a move is still under way.
        return (rotating || moving); 
    }

    private void StairsAndPlatforms(GameObject newObject)
    {
        // The four end markers clear midStairs; any intermediate marker sets it, which limits
        // later clicks to stairs and platforms.
        GameObject foundPlatform = GetStairsSection(newObject);

        if(foundPlatform == StairPlat0Up || foundPlatform == StairPlat4Down || foundPlatform == StairPlat0Down || foundPlatform == StairPlat4Up)
        {
            midStairs = false;
        }
        else
        {
            midStairs = true;
        }

        // Eye height becomes the platform's Y plus 1.2, and the camera stands 0.1 along the
        // marker's forward axis from that eye point.
        headHeight = foundPlatform.transform.position.y + headDelta;

        objectPosition = new Vector3(foundPlatform.transform.position.x, headHeight, foundPlatform.transform.position.z);

        viewingPosition = objectPosition + foundPlatform.transform.forward * 0.1f;
        rotating = true;
        moving = true;
        useInitialPosition = false;

        // Positive X angles tilt the view down: end markers at the far end stay level,
        // StairPlat0Down looks down 10°, and StairPlat4Up looks up 10°. Intermediate steps compare
        // the camera's current Y with the new eye height, so climbing looks up 10° and descending
        // looks down 25°.
        if(foundPlatform == StairPlat4Down || foundPlatform == StairPlat0Up)
        {
            lookOffset = Quaternion.identity;
        }
        else if(foundPlatform == StairPlat0Down)
        {
            lookOffset = Quaternion.Euler(10f, 0f, 0f);
        }
        else if(foundPlatform == StairPlat4Up)
        {
            lookOffset = Quaternion.Euler(-10f, 0f, 0f);
        } 
        else if(transform.position.y < objectPosition.y)
        {
            lookOffset = Quaternion.Euler(-10f, 0f, 0f);
        }
        else
        {
            lookOffset = Quaternion.Euler(25f, 0f, 0f);
        }
    }
}
