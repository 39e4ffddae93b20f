/*
 * Builds a camera rig with a berry-highlight material and viewing position, and a DangleController
 * with white and black berry prefabs, an eye prefab that sweeps, and the viewing, centre and art
 * anchors. It also adds a QR stand. After one step the art holds 625 berries and one eye. The
 * tests check that this grid decodes, test each berry's move, scale and facing against values
 * derived from its index, and cover hover highlighting, the camera trips set off by the stand and
 * the eye, and the eye's sweep.
 */
using System.Linq;
using StandIn;
using UnityEngine;
using Xunit;

// Job 10: the dangle berries hung from prefabs, hovered and clicked through the camera, and the eye.
public class DangleTests
{
    readonly Rooms.Rig rig;
    readonly DangleController dangle;
    readonly Material white, black, selected;

    /// <summary>
    /// The controller, tag, material and solid body go on the DangleBerryObject child rather than
    /// the prefab root, and that child is what hovering, clicks and the stand's camera trip find.
    /// </summary>
    static GameObject Berry(string name, Material material)
    {
        GameObject berry = Host.Prefab(name);
        GameObject body = Host.Child(berry, "DangleBerryObject");
        body.tag = "DangleBerry";
        body.AddComponent<Animator>();
        Rooms.Paint(body, material);
        Rooms.Solid(body, Vector3.one);
        body.AddComponent<DangleBerryController>();
        return berry;
    }

    public DangleTests()
    {
        Host.NewScene(seed: 10);
        rig = Rooms.CameraRig(new Vector3(-4.5f, 1.2f, -1));
        rig.cameraController.selectedDangleBerryMat = selected = Host.Material("Selected");
        rig.cameraController.dangleViewingPosition = Rooms.Make("Dangle Viewing Position", null, new Vector3(-4.5f, 1.2f, -0.5f));
        Rooms.QRManager();
        GameObject art = Rooms.Make("Dangle", null, Vector3.zero);
        dangle = art.AddComponent<DangleController>();
        dangle.whiteDangle = Berry("WhiteBerry", white = Host.Material("White"));
        dangle.blackDangle = Berry("BlackBerry", black = Host.Material("Black"));
        GameObject eye = Host.Prefab("Eye");
        eye.transform.position = new Vector3(-3.6f, 1.2f, 2.4f);
        Rooms.Solid(eye, new Vector3(0.2f, 0.2f, 0.2f));
        eye.tag = "QREye";
        EyeBallController eyeBall = eye.AddComponent<EyeBallController>();
        // A search chance of 1 with bounds of ±30 degrees is what the sweep test expects the eye
        // to reach exactly.
        eyeBall.searchChance = 1f;
        eyeBall.rightMax = 30f;
        eyeBall.leftMax = -30f;
        eyeBall.searchSpeed = 5f;
        dangle.dangleEyePrefab = eye;
        dangle.relativePoint = Rooms.Make("Relative Point", art, Vector3.zero);
        dangle.viewing = Rooms.Make("Viewing", art, new Vector3(-4.5f, 1.2f, 0.3f));
        dangle.dangleCentre = Rooms.Make("Dangle Centre", art, new Vector3(-4.5f, 1.2f, 2.3f));
        dangle.DangleArt = Rooms.Make("DangleArt", art, Vector3.zero);
        dangle.headHeight = 1.2f;
        dangle.cubebase = 0.025f;
        dangle.maxMoveTowards = 0.5f;
        dangle.distort = 0.02f;
        GameObject stand = Rooms.Make("QR Stand", null, new Vector3(-4f, 1f, 0.5f), "QRStand");
        Rooms.Solid(stand, new Vector3(0.3f, 0.3f, 0.3f));
    }

    /// <summary>
    /// Keeps the art's children in spawn order without the eye's clone; the per-berry test indexes
    /// this array by module number.
    /// </summary>
    Transform[] Berries => dangle.DangleArt.transform.children.Where(t => t.name != "Eye(Clone)").ToArray();

    [Fact]
    public void EachModuleHangsABerryMovedTurnedAndScaledTowardTheViewer()
    {
        Host.Step();
        Transform[] berries = Berries;
        Assert.Equal(625, berries.Length);
        Assert.Single(dangle.DangleArt.transform.children, t => t.name == "Eye(Clone)");
        // Each black berry becomes '1' and each white one '0', and the 625 characters are read as
        // a 25-wide QR grid.
        string picture = string.Concat(berries.Select(b => b.name == "BlackBerry(Clone)" ? '1' : '0'));
        Assert.Equal("PINK STAND: " + dangle.GetCode(), QrReader.Read(picture, 25));
        for (int k = 0; k < 625; k++)
        {
            // Module k at row k / 25 and column k % 25 gives i = 1 + row * 26 + column. Its
            // unmoved spot is x = (i / 26) * 0.03 and y = -(i % 26) * 0.03 from (-4.85, 1.5, 2.3).
            // For example, k = 26 gives i = 28 and an offset of (0.03, -0.06).
            int i = 1 + k / 25 * 26 + k % 25;
            Vector3 hung = new Vector3(i / 26 * 0.03f, -i % 26 * 0.03f, 0) + new Vector3(-4.85f, 1.5f, 2.3f);
            Transform berry = berries[k];
            float moved = Vector3.Distance(hung, berry.position);
            // A berry may move up to maxMoveTowards, shrinks by distort per unit moved, and must
            // have moved straight at the viewer, since its distance to viewing drops by exactly
            // the distance it moved.
            Assert.InRange(moved, 0f, dangle.maxMoveTowards + 1e-4f);
            Assert.Equal(dangle.cubebase - dangle.distort * moved, berry.localScale.x, 4);
            Assert.True(Mathf.Abs(Vector3.Distance(berry.position, dangle.viewing.transform.position) - (Vector3.Distance(hung, dangle.viewing.transform.position) - moved)) < 1e-4f);
            Vector3 away = berry.position - dangle.dangleCentre.transform.position;
            // Each berry must face away from the dangle centre, measured on the horizontal plane
            // only.
            Assert.True(Quaternion.Angle(berry.rotation, Quaternion.LookRotation(new Vector3(away.x, 0, away.z))) < 0.1f);
            Assert.Same(berry.name == "BlackBerry(Clone)" ? black : white, berry.Find("DangleBerryObject").GetComponent<MeshRenderer>().sharedMaterial);
        }
    }

    [Fact]
    public void HoverSwapsABerrysMaterialAndMovingOffRestoresIt()
    {
        Host.Step();
        // Hovering berry 300 must light exactly one berry with the selected material. Moving the
        // mouse onto the stand must restore that berry's white or black material.
        Host.Mouse = Host.ScreenPoint(Berries[300].Find("DangleBerryObject").position);
        Host.Step();
        MeshRenderer[] lit = Object.FindObjectsOfType<DangleBerryController>().Select(b => b.GetComponent<MeshRenderer>()).Where(r => r.sharedMaterial == selected).ToArray();
        Assert.Single(lit);
        Host.Mouse = Host.ScreenPoint(GameObject.FindGameObjectWithTag("QRStand").transform.position);
        Host.Step();
        Assert.NotSame(selected, lit[0].sharedMaterial);
        Assert.Contains(lit[0].sharedMaterial, new[] { white, black });
    }

    [Fact]
    public void TheStandAndTheEyeTakeTheCameraToTheBerriesAndBack()
    {
        Host.Step();
        // Clicking the stand pans the camera to head height, one unit in front of the first berry
        // along its forward. Clicking the eye pans it back to dangleViewingPosition and gives
        // Beholder; each loop waits for IsPanning to end.
        Host.Click(GameObject.FindGameObjectWithTag("QRStand"));
        while (rig.cameraController.IsPanning())
            Host.Step();
        Transform first = GameObject.FindGameObjectWithTag("DangleBerry").transform;
        Vector3 berryView = new Vector3(first.position.x, 1.2f, first.position.z) + first.forward;
        Assert.True(Vector3.Distance(rig.camera.transform.position, berryView) < 0.05f);
        Host.Click(Object.FindObjectOfType<EyeBallController>().gameObject);
        while (rig.cameraController.IsPanning())
            Host.Step();
        Assert.True(Vector3.Distance(rig.camera.transform.position, rig.cameraController.dangleViewingPosition.transform.position) < 0.001f);
        Assert.Contains("Beholder", Steamworks.SteamUserStats.storedAchievements);
    }

    [Fact]
    public void TheEyeWatchesTheCameraAndSweepsRightLeftAndBack()
    {
        Host.Step();
        EyeBallController eye = Object.FindObjectOfType<EyeBallController>();
        float right = 0f, left = 0f;
        bool backAtCentre = false;
        for (int frame = 0; frame < 30; frame++)
        {
            Host.Step();
            Quaternion look = Quaternion.LookRotation(rig.camera.transform.position - eye.transform.position);
            // sweep is the eye's yaw minus the yaw that would look straight at the camera, clamped
            // to ±180, and right and left keep its running maximum and minimum by the same Clamp
            // trick as above.
            float sweep = Mathf.Clamp(eye.transform.eulerAngles.y - look.eulerAngles.y, -180f, 180f);
            right = Mathf.Clamp(sweep, right, 90f);
            left = Mathf.Clamp(sweep, -90f, left);
            // Set once the sweep returns to within 0.001 of centre after it has gone left.
            backAtCentre |= left < 0f && Mathf.Abs(sweep) < 1e-3f;
        }
        Assert.Equal(30f, right, 3);
        Assert.Equal(-30f, left, 3);
        Assert.True(backAtCentre);
    }
}
