/*
 * Sets up a camera rig at (0, 1.2, 0) for each test, with CameraController and the left, right and
 * down edge detectors, disabled jigsaw and carousel objects far below, a QR manager and the mouse
 * at screen centre. Each test places tagged solid boxes with Thing and drives keys, mouse and
 * scroll wheel through Host. It then checks where the camera ends up, which way it faces, its
 * field of view or which outlines show. Settle steps frames until the controller reports that the
 * pan is over, so the checks see the resting pose. The last test covers the orbit, sway, matrix
 * blend and time scale scripts and the rig scene's QuitGame.
 */
using System.Linq;
using EPOOutline;
using StandIn;
using UnityEngine;
using Xunit;

// Job 12: walking and looking, through the camera controller and the edge and arrow detectors.
public class CameraTests
{
    readonly Rooms.Rig rig;
    readonly CameraController look;

    public CameraTests()
    {
        Host.NewScene();
        rig = Rooms.CameraRig(new Vector3(0, 1.2f, 0));
        look = rig.cameraController;
        // The turn test later puts the mouse at the very right edge and the very bottom, past
        // these scroll-area values.
        rig.camera.AddComponent<LeftDetection>().leftScrollArea = 0.05f;
        rig.camera.GetComponent<LeftDetection>().turnSpeed = 90f;
        rig.camera.AddComponent<RightDetection>().rightScrollArea = 0.95f;
        rig.camera.GetComponent<RightDetection>().turnSpeed = 90f;
        rig.camera.AddComponent<DownDetection>().downScrollArea = 0.1f;
        rig.camera.GetComponent<DownDetection>().turnSpeed = 0.5f;
        // Both objects sit 50 below the room and are disabled, so they are in the scene without
        // running.
        Rooms.Make("Jigsaw", null, new Vector3(0, -50, 0)).AddComponent<GenerateJigsaw>().enabled = false;
        Rooms.Make("Carousel", null, new Vector3(0, -50, 0)).AddComponent<CarouselController>().enabled = false;
        Rooms.QRManager();
        Host.Mouse = new Vector3(Screen.width / 2, Screen.height / 2, 0);
    }

    /// <summary>
    /// The default yaw of 180 turns the box to face -z, back toward the camera; Solid gives it a
    /// 0.5 box so that clicks and walls can hit it.
    /// </summary>
    static GameObject Thing(string name, string tag, Vector3 position, float yaw = 180)
    {
        GameObject thing = Rooms.Make(name, null, position, tag);
        thing.transform.rotation = Quaternion.Euler(0, yaw, 0);
        Rooms.Solid(thing, new Vector3(0.5f, 0.5f, 0.5f));
        return thing;
    }

    void Settle()
    {
        // The loop is capped at 1200 frames, so a pan that never ends fails the next assertion
        // instead of hanging the test.
        for (int frame = 0; frame < 1200 && look.IsPanning(); frame++)
            Host.Step();
    }

    Vector3 At => rig.camera.transform.position;

    [Fact]
    public void AClickedPictureTakesTheCameraToItsViewingPointAndOtherClicksWait()
    {
        GameObject art = Thing("Picture", "Art", new Vector3(2, 1.5f, 5));
        GameObject other = Thing("Other Picture", "Art", new Vector3(-2, 1.5f, 5));
        // The picture faces -z, so the expected stop (2, 1.5, 3.8) is 1.2 in front of it at 5 -
        // 1.2, looking +z. The click on the other picture comes while the camera is panning and
        // must be ignored, or x would end at -2.
        Host.Click(art);
        Assert.True(look.IsPanning());
        Host.Click(other);
        Settle();
        Assert.True(Vector3.Distance(At, new Vector3(2, 1.5f, 3.8f)) < 0.05f);
        Assert.True(Vector3.Distance(rig.camera.transform.forward, new Vector3(0, 0, 1)) < 0.05f);
    }

    [Fact]
    public void OverrideMarkersHeadHeightAndTheSpecialTargetsPickTheViewingPoint()
    {
        GameObject stand = Thing("Carousel", "Carousel", new Vector3(3, 0.3f, 10));
        Host.Click(stand);
        Settle();
        // The stand sits at y 0.3, but the camera keeps its head height of 1.2 and stops 7 short
        // of the stand in z.
        Assert.True(Vector3.Distance(At, new Vector3(3, 1.2f, 3)) < 0.05f);

        GameObject art = Thing("Marked Picture", "Art", new Vector3(0, 1.5f, 8));
        Rooms.Make("OverrideViewingPosition", art, new Vector3(0, 0, 2));
        Host.Click(art);
        Settle();
        // The marker's local (0, 0, 2) turned by the picture's yaw of 180 lies at world (0, 1.5,
        // 6), which is exactly where the camera must stop.
        Assert.True(Vector3.Distance(At, new Vector3(0, 1.5f, 6)) < 0.05f);

        GameObject tubes = Thing("Tubes", "QRTubes", new Vector3(1, 1.5f, 12), 90);
        Host.Click(tubes);
        Settle();
        // The tubes face +x, yet the camera is expected at z 16, 4 beyond them in z.
        Assert.True(Vector3.Distance(At, new Vector3(1, 1.5f, 16)) < 0.05f);

        GameObject mat = Thing("Mat", "Mat", new Vector3(-1, 0.5f, 13));
        Host.Click(mat);
        Settle();
        // The mat lifts the head height to 1.7, and that height is then checked on the controller
        // itself.
        Assert.True(Vector3.Distance(At, new Vector3(-1, 1.7f, 13)) < 0.5f);
        Assert.Equal(1.7f, look.GetHeadHeight(), 4);
    }

    [Fact]
    public void TheUpArrowWalksUntilAWallIsNearAndTheDownArrowBacksOffLikewise()
    {
        Thing("Wall Ahead", "Wall", new Vector3(0, 1.2f, 5)).transform.localScale = new Vector3(8, 8, 1);
        Thing("Wall Behind", "Wall", new Vector3(0, 1f, -3)).transform.localScale = new Vector3(8, 8, 1);
        Host.Key(KeyCode.UpArrow, true);
        Host.Run(1.5f);
        Host.Key(KeyCode.UpArrow, false);
        Host.Step();
        // The bounds are written from z 4.75, so the walk must stop between 1.3 and 1.5 short of
        // it, with the height unchanged.
        Assert.InRange(At.z, 4.75f - 1.5f, 4.75f - 1.3f);
        Assert.Equal(1.2f, At.y, 4);

        Host.Key(KeyCode.DownArrow, true);
        Host.Run(2f);
        Host.Key(KeyCode.DownArrow, false);
        Host.Step();
        // Backing off toward the wall at z -3 must likewise stop 1 to 1.1 in front of z -2.75.
        Assert.InRange(At.z, -2.75f + 1f, -2.75f + 1.1f);
    }

    [Fact]
    public void HoldingTheMouseOnAWallWalksTowardIt()
    {
        GameObject wall = Thing("Wall", "Wall", new Vector3(0, 1.2f, 6));
        wall.transform.localScale = new Vector3(8, 8, 1);
        // The mouse is placed at the wall's screen point and held for 0.5 s; the camera must walk
        // to between z 2.5 and 3.1 of the wall at z 6.
        Host.Mouse = Host.ScreenPoint(wall.transform.position);
        Host.Button(0, true);
        Host.Run(0.5f);
        Host.Button(0, false);
        Assert.InRange(At.z, 2.5f, 3.1f);
    }

    [Fact]
    public void ArrowsAndTheScreenEdgesTurnTheCameraAndTheWheelZooms()
    {
        Host.Key(KeyCode.LeftArrow, true);
        Host.Run(1f);
        Host.Key(KeyCode.LeftArrow, false);
        // One second on the left arrow must turn the camera from yaw 0 to yaw 270.
        Assert.Equal(270f, rig.camera.transform.eulerAngles.y, 1);
        // With the mouse at the right edge for 0.5 s, the camera must be back within 1 degree of
        // facing +z.
        Host.Mouse = new Vector3(Screen.width, Screen.height / 2, 0);
        Host.Run(0.5f);
        Assert.True(Quaternion.Angle(rig.camera.transform.rotation, Quaternion.identity) < 1f);
        Host.Mouse = new Vector3(Screen.width / 2, 0, 0);
        Host.Run(0.2f);
        // The bottom edge pitches the camera down; 0.4 s split over two runs, the second given
        // 1/30 as its extra argument, must reach 36 degrees, and a further second must stop it
        // between 45 and 50.
        Host.Run(0.2f, 1f / 30f);
        Assert.Equal(36f, rig.camera.transform.eulerAngles.x, 0.5f);
        Host.Run(1f);
        Assert.InRange(rig.camera.transform.eulerAngles.x, 45f, 50f);

        // A wheel value lasts only one frame, so it is set again before every step; 60 frames each
        // way must reach both field of view limits.
        for (int frame = 0; frame < 60; frame++)
        {
            Host.Axis("Mouse ScrollWheel", 1f);
            Host.Step();
        }
        Assert.Equal(look.maxFieldOfView, rig.camera.GetComponent<Camera>().fieldOfView);
        for (int frame = 0; frame < 60; frame++)
        {
            Host.Axis("Mouse ScrollWheel", -1f);
            Host.Step();
        }
        Assert.Equal(look.minFieldOfView, rig.camera.GetComponent<Camera>().fieldOfView);
    }

    [Fact]
    public void OutlinesStartOffUnlessTaggedAndFollowTheHover()
    {
        // Only the box tagged Outline keeps its outline on after the first frame; the Art box must
        // start with its outline off.
        GameObject plain = Thing("Plain", "Art", new Vector3(1, 1.2f, 4)), marked = Thing("Marked", "Outline", new Vector3(-1, 1.2f, 4));
        plain.AddComponent<Outlinable>();
        marked.AddComponent<Outlinable>();
        Host.Step();
        Assert.False(plain.GetComponent<Outlinable>().enabled);
        Assert.True(marked.GetComponent<Outlinable>().enabled);
        Host.Mouse = Host.ScreenPoint(plain.transform.position);
        Host.Step();
        Assert.True(plain.GetComponent<Outlinable>().enabled);
        Host.Mouse = Host.ScreenPoint(marked.transform.position);
        Host.Step();
        Assert.False(plain.GetComponent<Outlinable>().enabled);
        // While the pointer is over the UI, the outline stays where it was, and hovering the plain
        // box must not turn its outline on.
        Host.PointerOverUI = true;
        Host.Step();
        Assert.True(marked.GetComponent<Outlinable>().enabled);
        Host.Mouse = Host.ScreenPoint(plain.transform.position);
        Host.Step();
        Assert.False(plain.GetComponent<Outlinable>().enabled);
    }

    // Platforms step down from StairPlat0 at y 5 to StairPlat4 at y 0 along +z, right of x 14.
    [Fact]
    public void StairsMoveOneSectionAtATimeAndMidStairsOnlyStairsAnswer()
    {
        for (int i = 0; i <= 4; i++)
        {
            GameObject plat = Rooms.Make("StairPlat" + i, null, new Vector3(20, 5 - 1.25f * i, 3 * i));
            GameObject up = Rooms.Make("StairPlat" + i + "Up", null, plat.transform.position);
            GameObject down = Rooms.Make("StairPlat" + i + "Down", null, plat.transform.position);
            down.transform.rotation = Quaternion.Euler(0, 180, 0);
            // GetField without binding flags finds public fields only, so these names must stay
            // public fields on CameraController; a missing one gives null, and SetValue then
            // throws.
            typeof(CameraController).GetField("StairPlat" + i).SetValue(look, plat);
            typeof(CameraController).GetField("StairPlat" + i + "Up").SetValue(look, up);
            typeof(CameraController).GetField("StairPlat" + i + "Down").SetValue(look, down);
        }
        GameObject entry = Thing("Top Landing", "Platform", new Vector3(2, 1.2f, 4));
        Rooms.Make("OverrideObjectPosition", entry, new Vector3(0, 3.6f, 0));
        GameObject[] stairs = Enumerable.Range(1, 4).Select(k =>
        {
            GameObject stair = Thing("Stair " + k, "Stairs", new Vector3(20, 5.6f - 1.25f * k, 3 * k - 1.5f));
            stair.AddComponent<Outlinable>();
            Rooms.Make("OverrideObjectPosition", stair, Vector3.zero);
            return stair;
        }).ToArray();
        GameObject art = Thing("Picture", "Art", new Vector3(21, 4, 6), 270);
        Host.Step();
        // Before the camera reaches the stairs, the stair colliders are off, so the stairs cannot
        // be clicked yet.
        Assert.False(stairs[0].GetComponent<BoxCollider>().enabled);

        Host.Click(entry);
        Settle();
        // StairPlat0 is at (20, 5, 0); the camera stands 1.2 above it and 0.1 back in z, at (20,
        // 6.2, -0.1).
        Assert.True(Vector3.Distance(At, new Vector3(20, 6.2f, -0.1f)) < 0.05f);
        Assert.True(look.IsOnStairs() && stairs[0].GetComponent<BoxCollider>().enabled);
        Host.Click(stairs[0]);
        Settle();
        // The first stair leads to StairPlat1 at (20, 3.75, 3): 3.75 + 1.2 = 4.95, and z 3 - 0.1 =
        // 2.9.
        Assert.True(Vector3.Distance(At, new Vector3(20, 4.95f, 2.9f)) < 0.05f);
        Host.Click(art);
        // While the camera is on the stairs, clicking the picture must not start a pan.
        Assert.False(look.IsPanning());
        Host.Click(stairs[1]);
        Settle();
        // StairPlat2 at (20, 2.5, 6) gives 2.5 + 1.2 = 3.7 and 6 - 0.1 = 5.9.
        Assert.True(Vector3.Distance(At, new Vector3(20, 3.7f, 5.9f)) < 0.05f);
        // Facing -z, the same stair now leads back up to StairPlat1, and the 0.1 offset flips side
        // to give z 3.1.
        rig.camera.transform.rotation = Quaternion.Euler(0, 180, 0);
        Host.Click(stairs[1]);
        Settle();
        Assert.True(Vector3.Distance(At, new Vector3(20, 4.95f, 3.1f)) < 0.05f);
    }

    [Fact]
    public void OrbitSwayBlendAndTimeScaleDoAsTheirCommentsSay()
    {
        GameObject pivot = Rooms.Make("Pivot", null, new Vector3(0, 10, 0));
        MouseOrbitImproved orbit = Rooms.Make("Orbit Camera", null, new Vector3(0, 10, -5)).AddComponent<MouseOrbitImproved>();
        orbit.target = pivot.transform;
        scr_camera sway = Rooms.Make("Swaying Camera", null, Vector3.zero).AddComponent<scr_camera>();
        sway.rotate_amount = 10f;
        sway.transform.localRotation = Quaternion.Euler(0, 30, 0);
        MatrixBlender blender = Rooms.Make("Blended Camera", null, Vector3.zero).AddComponent<MatrixBlender>();
        blender.gameObject.AddComponent<Camera>();
        AdjustTimeScale scale = Rooms.Make("Time Scale", null, Vector3.zero).AddComponent<AdjustTimeScale>();
        scale.gameObject.AddComponent<TMPro.TextMeshProUGUI>();
        Host.Step();

        Host.Axis("Mouse X", 1f);
        Host.Axis("Mouse ScrollWheel", 0.2f);
        Host.Step();
        // The orbit starts 5 from the pivot; after one frame with the wheel at 0.2 and Mouse X at
        // 1, it must sit 4 away at yaw 12.
        Assert.Equal(4f, Vector3.Distance(orbit.transform.position, pivot.transform.position), 3);
        Assert.Equal(12f, orbit.transform.eulerAngles.y, 2);
        Rooms.Solid(Rooms.Make("Obstacle", null, (orbit.transform.position + pivot.transform.position) / 2), Vector3.one);
        // The line is cast before the next steps, so the hit distance is measured from the pivot
        // to the obstacle's face; two frames later the camera must have been pulled in to that
        // distance.
        Physics.Linecast(pivot.transform.position, orbit.transform.position, out RaycastHit hit);
        Host.Step();
        Host.Step();
        Assert.Equal(hit.distance, Vector3.Distance(orbit.transform.position, pivot.transform.position), 3);

        Assert.Equal(30f + Mathf.Sin(Time.realtimeSinceStartup) * 10f, sway.transform.localEulerAngles.y, 3);

        Matrix4x4 target = new Matrix4x4();
        for (int i = 0; i < 16; i++)
            target[i] = i;
        // Element i of the target is i; halfway through the 1 s blend, element 7 must lie between
        // 3 and 4, and after 1.1 s the matrix must equal the target exactly.
        blender.BlendToMatrix(target, 1f);
        Host.Run(0.5f);
        Assert.InRange(blender.GetComponent<Camera>().projectionMatrix[7], 3f, 4f);
        Host.Run(0.6f);
        Assert.Equal(7f, blender.GetComponent<Camera>().projectionMatrix[7]);
        Assert.Equal(0f, blender.GetComponent<Camera>().projectionMatrix[0]);

        Host.Axis("Mouse ScrollWheel", -1f);
        Host.Step();
        // One frame of the wheel at -1 lowers the time scale to 0.9, and fixedDeltaTime follows
        // it: 0.02 × 0.9 = 0.018.
        Assert.Equal(0.9f, Time.timeScale, 4);
        Assert.Equal("Time Scale : 0.9", scale.GetComponent<TMPro.TMP_Text>().text);
        Assert.Equal(0.018f, Time.fixedDeltaTime, 4);
        // QuitGame must put both values back to 1 and 0.02.
        rig.scene.QuitGame();
        Assert.Equal(1f, Time.timeScale);
        Assert.Equal(0.02f, Time.fixedDeltaTime);
    }
}
