/*
 * Assembles the steam machine from plain parts in a scene seeded with 11 and runs it through
 * keypads, valves and hand-fed balls. The spiral TubeController holds a 625-module code, and its
 * balls wait at the queue point tagged Queuing. The QR tubes, shifted by the valves, receive balls
 * one at a time, and 25 columns of three indicator lamps show what each tube needs next. Feed
 * sends one spare ball up the return and waits for the spiral to start and finish processing it,
 * using Await, which steps up to 600 frames for a condition. Other tests open the indicator panel,
 * the cap and the exit door by keypad codes, and destroy a ball that falls below y -10.
 */
using System.Linq;
using EPOOutline;
using StandIn;
using UnityEngine;
using Xunit;

// Job 11: the steam machine. Balls rise up the return, fall onto the frame and stack in the tube in
// line; valves clicked through the camera shift the 25 tubes. The tube in line stands at z = -0.6
// above the drain, under the feeder.
public class SteamMachineTests
{
    readonly Rooms.Rig rig;
    readonly TubeController tube;
    readonly QRTubesController tubes;
    readonly GameObject leftValve, rightValve;
    readonly DangleController dangle;

    static GameObject Ball(string name)
    {
        // Each ball prefab gets a small solid body, a rigidbody and its movement rates, and
        // DestroyBelowY removes it once it drops below y -10.
        GameObject ball = Host.Prefab(name);
        Rooms.Solid(ball, new Vector3(0.05f, 0.05f, 0.05f));
        ball.AddComponent<Rigidbody>();
        BallController controller = ball.AddComponent<BallController>();
        controller.droprate = 0.05f;
        controller.drainrate = 0.05f;
        controller.returnRate = 0.02f;
        controller.initialTrayxSpeed = -0.02f;
        controller.trayxAcceleration = 1.1f;
        controller.trayzRetardation = 1f;
        ball.AddComponent<DestroyBelowY>().minY = -10f;
        return ball;
    }

    /// <summary>
    /// Points are unparented, untagged markers that the controllers are given as positions.
    /// </summary>
    static GameObject Point(string name, Vector3 position) => Rooms.Make(name, null, position);

    public SteamMachineTests()
    {
        Host.NewScene(seed: 11);
        rig = Rooms.CameraRig(new Vector3(0, 1.2f, -4));
        Rooms.QRManager();

        // The indicator columns are found by their tag. Column c holds lamps Ind (1) to Ind (3)
        // and a ColumnSelect marker, and all lamps share one material.
        GameObject indicators = Rooms.Make("Indicator Columns", null, new Vector3(0, 3, 0), "IndicatorColumns");
        Material lamp = Host.Material("Lamp");
        for (int c = 1; c <= 25; c++)
        {
            GameObject column = Rooms.Make("Column (" + c + ")", indicators, Vector3.zero);
            for (int i = 1; i <= 3; i++)
                Rooms.Paint(Rooms.Make("Ind (" + i + ")", column, Vector3.zero), lamp);
            Rooms.Make("ColumnSelect", column, Vector3.zero);
        }
        // The queued balls must all stand at this point, (3, 0, 0).
        Rooms.Make("Queue", null, new Vector3(3, 0, 0), "Queue");

        GameObject machine = Rooms.Make("QR Tubes", null, Vector3.zero);
        tubes = machine.AddComponent<QRTubesController>();
        Rooms.Sound(machine, "shift");
        // The tubes found later as "Tube N" come from this prefab. ballLimit 25 matches the 25
        // modules in a column, and the full-tube test lowers it to 1.
        tubes.QRTubePrefab = Host.Prefab("QR Tube");
        tubes.QRTubePrefab.tag = "QRTube";
        tubes.QRTubePrefab.AddComponent<QRTubeController>().ballSize = 0.05f;
        tubes.QRTubePrefab.GetComponent<QRTubeController>().ballLimit = 25;
        Rooms.Sound(tubes.QRTubePrefab, "clunk");
        // A right turn moves the machine by shiftDistance, so its z drops by 0.1 per column.
        tubes.tubeSpacing = 0.1f;
        tubes.shiftDistance = -0.1f;
        tubes.shiftSpeed = 1f;
        tubes.gearTurnSpeed = 90f;
        tubes.GearWheel = Point("Gear Wheel", new Vector3(0, 3, 2));
        tubes.steam = Point("Steam", new Vector3(0, 3, 2));
        tubes.steam.AddComponent<ParticleSystem>();
        Rooms.Sound(tubes.steam, "steam");
        tubes.guage = Point("Guage", new Vector3(0, 3, 2));
        tubes.guage.AddComponent<GuageController>().gain = 0.5f;
        // The drain and the feeder return share z -0.6 with the feeder, the line where the tube in
        // line stands.
        tubes.drainPosition = Point("Drain", new Vector3(0, 0.15f, -0.6f));
        tubes.trayHolePosition = Point("Tray Hole", new Vector3(1, 0.15f, -0.6f));
        tubes.returnProcessor = Point("Return Processor", new Vector3(2, 2.3f, 0));
        tubes.leftHolePosition = Point("Left Hole", new Vector3(2, 1f, 0));
        tubes.feederReturn = Point("Feeder Return", new Vector3(0, 2.5f, -0.6f));
        tubes.returnStart = Point("Return Start", new Vector3(2, 0, 0));
        foreach (string side in new[] { "LeftValve", "RightValve" })
        {
            GameObject valve = Rooms.Make(side, null, new Vector3(side == "LeftValve" ? -1 : 1, 1.2f, -2), "Valve");
            Rooms.Solid(valve, new Vector3(0.3f, 0.3f, 0.3f));
            valve.AddComponent<Outlinable>();
            Rooms.Sound(valve);
            ValveController controller = valve.AddComponent<ValveController>();
            controller.rotateSpeed = 90f;
            // All three squeak slots share one clip.
            controller.squeek1 = controller.squeek2 = controller.squeek3 = Host.Clip("squeek");
        }
        // The valves are looked up by name after they are made, so the tests can click them and
        // read their outlines.
        tubes.LeftValve = leftValve = Build.Named("LeftValve");
        tubes.RightValve = rightValve = Build.Named("RightValve");

        GameObject feeder = Point("Feeder", new Vector3(0, 2f, -0.6f));
        FrameController frame = feeder.AddComponent<FrameController>();
        frame.leftDrainTube = Point("Left Drain Tube", new Vector3(0, 0, -0.6f));
        frame.rightDrainTube = Point("Right Drain Tube", new Vector3(0, 0, -0.6f));
        Rooms.Solid(Rooms.Make("FrameCollider", feeder, Vector3.zero), new Vector3(0.2f, 0.05f, 0.2f));

        GameObject spiral = Rooms.Make("Tube", null, new Vector3(6, 0, 0));
        tube = spiral.AddComponent<TubeController>();
        // The 625 points give one point per module of a 25 by 25 code.
        tube.pointCount = 625;
        tube.theta = 0.1f;
        tube.alpha = 0.05f;
        tube.spiralRadius = 1f;
        tube.tubeRadius = 0.05f;
        tube.whiteBallPrefab = Ball("WhiteBall");
        tube.blackBallPrefab = Ball("BlackBall");
        tube.collarPrefab = Host.Prefab("Collar");
        tube.LastCollarPrefab = Host.Prefab("Last Collar");
        Rooms.Solid(tube.LastCollarPrefab, new Vector3(0.3f, 0.3f, 0.3f));
        // The cap hinge inside the last collar is tagged so it can be found, and after the cap
        // opens its z angle reads 55.
        Host.Child(tube.LastCollarPrefab, "Cap Hinge").tag = "CapHinge";
        tube.LastCollarPosition = Point("Last Collar Position", new Vector3(0.5f, 1.2f, -2));
        tube.BallStackBottomPosition = Point("Ball Stack Bottom", Vector3.zero);
        GameObject panels = Point("Indicator Panels", new Vector3(0, 4, 0));
        tube.indicatorPanel = Rooms.Make("Indicator Panel", panels, Vector3.zero);
        // The panel origin at (0, 1, 1) under the panels at (0, 4, 0) gives the world spot (0, 5,
        // 1), where the indicator panel goes on keypad 3.
        Rooms.Make("IndicatorOrigin", panels, new Vector3(0, 1, 1));

        foreach (string name in new[] { "Cap", "Lever" })
        {
            GameObject part = Point(name, new Vector3(0, 5, 0));
            part.AddComponent<Outlinable>();
            if (name == "Cap")
                part.AddComponent<CapController>();
            else
                part.AddComponent<LeverController>();
        }

        GameObject art = Point("Dangle", new Vector3(0, 10, 0));
        dangle = art.AddComponent<DangleController>();
        dangle.whiteDangle = Host.Prefab("White Berry");
        dangle.blackDangle = Host.Prefab("Black Berry");
        Host.Child(dangle.whiteDangle, "DangleBerryObject").AddComponent<Animator>();
        Host.Child(dangle.blackDangle, "DangleBerryObject").AddComponent<Animator>();
        dangle.dangleEyePrefab = Host.Prefab("Eye");
        // One Art object fills all four dangle references.
        dangle.relativePoint = dangle.viewing = dangle.dangleCentre = dangle.DangleArt = Rooms.Make("Art", art, Vector3.zero);
        dangle.cubebase = 1f;
    }

    GameObject EndCollar => Build.Named("EndCollar");

    QRTubeController Tube(int column) => tubes.transform.Find("Tube " + column).GetComponent<QRTubeController>();

    /// <summary>
    /// Columns are counted from 0 here but from 1 in the names, so column 0 reads "Column (1)".
    /// </summary>
    Color Indicator(int column, int i) => GameObject.FindGameObjectWithTag("IndicatorColumns").transform.Find("Column (" + (column + 1) + ")/Ind (" + i + ")").GetComponent<MeshRenderer>().materials[0].color;

    /// <summary>
    /// Column 0, sequence 0 checks module 624, and sequence 1 checks module 623. A sequence of 25
    /// or more means the tube is full, which shows green.
    /// </summary>
    Color Expected(int column, int sequence) => sequence >= 25 ? Color.green : tube.IsQRModuleBlack((24 - column) * 25 + 24 - sequence) ? Color.black : Color.white;

    void Enter(KeyPadController keypad, string code)
    {
        foreach (char key in code + "E")
            Host.Click(keypad.transform.Find("Button " + key).gameObject);
    }

    static bool Await(System.Func<bool> done)
    {
        // Stepping stops at the first frame where the condition holds, or after 600 frames, and
        // the last check is returned.
        for (int frame = 0; frame < 600 && !done(); frame++)
            Host.Step();
        return done();
    }

    // Leaves the queue empty, so that each ball fed in by hand comes alone.
    static void Park()
    {
        foreach (GameObject ball in GameObject.FindGameObjectsWithTag("Queuing"))
            ball.tag = "Spare";
    }

    // Sends a spare ball of the wanted colour up the return and waits until the machine has dealt with it.
    void Feed(bool white)
    {
        // The first spare ball of the wanted colour is sent up the return. The test fails if
        // processing does not start within 600 frames, or does not end within a further 600.
        GameObject.FindGameObjectsWithTag("Spare").First(b => b.GetComponent<BallController>().GetIsWhite() == white).GetComponent<BallController>().DisplaceForRising();
        Assert.True(Await(() => tube.GetIsProcessingBall()));
        Assert.True(Await(() => !tube.GetIsProcessingBall()));
    }

    [Fact]
    public void KeypadOneReleasesTheCodedBallsIntoTheTubeInLine()
    {
        KeyPadController keypad = Rooms.KeyPad(1, null, new Vector3(-2, 1.2f, -2));
        Host.Step();
        GameObject[] balls = GameObject.FindGameObjectsWithTag("Queuing");
        // All 625 balls wait at the queue point before any code is entered.
        Assert.Equal(625, balls.Length);
        Assert.All(balls, b => Assert.True(b.transform.position == new Vector3(3, 0, 0)));
        // Each module's ball must exist under the spiral as "BlackBall i" or "WhiteBall i" in the
        // module's colour; a missing one puts '?' in the picture.
        string picture = string.Concat(Enumerable.Range(0, 625).Select(i => tube.transform.Find((tube.IsQRModuleBlack(i) ? "BlackBall " : "WhiteBall ") + i) != null ? (tube.IsQRModuleBlack(i) ? '1' : '0') : '?'));
        Assert.Equal("GALLERY EXIT: " + tube.GetCode(), QrReader.Read(picture, 25));
        // Before any ball arrives, lamp i of column 0 shows sequence i - 1, so lamps 1 to 3 show
        // modules 624, 623 and 622.
        for (int i = 1; i <= 3; i++)
            Assert.Equal(Expected(0, i - 1), Indicator(0, i));

        // The dangle's code opens keypad 1. The green glow and red off lamps light, while the red
        // glow and green off lamps stay dark.
        Enter(keypad, dangle.GetCode().ToString());
        Assert.Same(keypad.success, keypad.GetComponent<AudioSource>().clip);
        bool[] lit = new[] { "GreenGlow", "RedGlow", "GreenOff", "RedOff" }.Select(l => keypad.transform.parent.Find(l).GetComponent<MeshRenderer>().enabled).ToArray();
        Assert.Equal(new[] { true, false, false, true }, lit);
        GameObject first = balls[0];
        Assert.Equal("Ball", first.tag);
        Assert.True(Await(() => tube.GetIsProcessingBall()));
        // While it is processed, the first ball hangs under tube 0, and the next queued ball is
        // already tagged Ball.
        Assert.Same(Tube(0).transform, first.transform.parent);
        Assert.Equal("Ball", balls[1].tag);
        // The queue order decides the colour, so whether the first ball counts depends on module
        // 624.
        bool right = first.GetComponent<BallController>().GetIsWhite() == !tube.IsQRModuleBlack(624);
        Assert.True(Await(() => !tube.GetIsProcessingBall()));
        // Counted or not, lamp 1 then shows the next sequence still needed, 1 or 0, and the tube
        // has played a sound.
        Assert.Equal(right ? 1 : 0, Tube(0).GetBallsInPlace());
        Assert.Equal(Expected(0, right ? 1 : 0), Indicator(0, 1));
        Assert.True(Tube(0).GetComponent<AudioSource>().plays > 0);
    }

    [Fact]
    public void ARightBallCountsAndAWrongOneEmptiesTheTubeBackToTheQueue()
    {
        Host.Step();
        Park();
        // Column 0's first slot is module 624, so the right ball is white when that module is not
        // black.
        bool white = !tube.IsQRModuleBlack(624);
        Feed(white);
        Assert.Equal(1, Tube(0).GetBallsInPlace());
        // The lone ball stands at y 0.245, which is 4.9 ball sizes of 0.05.
        Assert.Equal(0.05f * 4.9f, Tube(0).transform.children.Single().position.y, 3);
        // With one ball in place the lamps move on by one, so lamp i shows sequence i.
        for (int i = 1; i <= 3; i++)
            Assert.Equal(Expected(0, i), Indicator(0, i));

        // The second slot is module 623, and passing its black flag as the white flag gives the
        // opposite colour.
        bool wrong = tube.IsQRModuleBlack(623);
        Feed(wrong);
        // The wrong ball resets the count to 0, clears the tube of balls and returns lamp 1 to
        // sequence 0. Within 600 frames exactly one ball is queuing again.
        Assert.Equal(0, Tube(0).GetBallsInPlace());
        Assert.False(Tube(0).WrongBall());
        Assert.False(tube.GetIsProcessingBall());
        Assert.Equal(Expected(0, 0), Indicator(0, 1));
        Assert.Empty(Tube(0).transform.children.Where(t => t.name.Contains("Ball")));
        Assert.True(Await(() => GameObject.FindGameObjectsWithTag("Queuing").Length == 1));
    }

    [Fact]
    public void ValvesShiftTheTubesAndLockAtTheEndsAndWhileBusy()
    {
        Host.Step();
        // At the start the right valve shows green. While the machine moves, the left valve shows
        // red and steam is emitted.
        Assert.Equal(Color.green, rightValve.GetComponent<Outlinable>().OutlineParameters.Color);
        float z = tubes.transform.position.z;
        Host.Click(rightValve);
        Assert.True(tubes.GetMachineMoving());
        Assert.True(tubes.steam.GetComponent<ParticleSystem>().emission.enabled);
        Assert.Equal(Color.red, leftValve.GetComponent<Outlinable>().OutlineParameters.Color);
        Host.Run(0.5f);
        Assert.False(tubes.GetMachineMoving());
        Assert.False(tubes.steam.GetComponent<ParticleSystem>().emission.enabled);
        // Half a second finishes the shift: the machine is at column 1 with its z lowered by 0.1.
        Assert.Equal(1, tubes.GetColumnPosition());
        Assert.Equal(z - 0.1f, tubes.transform.position.z, 5);
        Assert.Equal(Color.green, leftValve.GetComponent<Outlinable>().OutlineParameters.Color);

        // Column -1 is the left end. From column 1 two clicks reach it, and the third and fourth
        // leave it there, with the left outline red.
        for (int i = 0; i < 3; i++)
        {
            Host.Click(leftValve);
            Host.Run(0.5f);
        }
        Assert.Equal(-1, tubes.GetColumnPosition());
        Assert.Equal(Color.red, leftValve.GetComponent<Outlinable>().OutlineParameters.Color);
        Host.Click(leftValve);
        Host.Run(0.5f);
        Assert.Equal(-1, tubes.GetColumnPosition());

        // While the spiral reports a ball in process, the right valve turns red and a click on it
        // does not start a shift.
        tube.SetIsProcessingBall(true);
        Host.Step();
        Assert.Equal(Color.red, rightValve.GetComponent<Outlinable>().OutlineParameters.Color);
        Host.Click(rightValve);
        Assert.False(tubes.GetMachineMoving());
    }

    [Fact]
    public void AFullTubeTurnsTheRightValve()
    {
        // The limit is lowered on the prefab before the first step. The tubes made from it then
        // hold one ball, so the first right ball fills tube 0 and the machine moves to column 1.
        foreach (QRTubeController prefab in new[] { tubes.QRTubePrefab.GetComponent<QRTubeController>() })
            prefab.ballLimit = 1;
        Host.Step();
        Park();
        Feed(!tube.IsQRModuleBlack(624));
        Host.Run(0.5f);
        Assert.Equal(1, tubes.GetColumnPosition());
    }

    [Fact]
    public void KeypadsThreeFourAndTenOpenThePanelTheCapAndTheDoor()
    {
        // The cube generator and the sliding puzzle serve only as code sources here, so both are
        // disabled.
        CubeGenerator cube = Point("Cube Generator", Vector3.zero).AddComponent<CubeGenerator>();
        SlidingPuzzle tiles = Point("Sliding Puzzle", Vector3.zero).AddComponent<SlidingPuzzle>();
        cube.enabled = tiles.enabled = false;
        DoorController door = Rooms.Door("Exit Door", new Vector3(-3, 1.2f, 5));
        KeyPadController three = Rooms.KeyPad(3, null, new Vector3(-2, 1.2f, -2));
        KeyPadController four = Rooms.KeyPad(4, null, new Vector3(-2.5f, 1.2f, -2));
        KeyPadController ten = Rooms.KeyPad(10, door.gameObject, new Vector3(-3, 1.2f, -2));
        Host.Step();
        // The indicator panel waits at (-100, 100, -100) until keypad 3 takes the cube code.
        Assert.True(tube.indicatorPanel.transform.position == new Vector3(-100, 100, -100));
        Enter(three, cube.GetCode().ToString());
        Assert.True(tube.indicatorPanel.transform.position == new Vector3(0, 5, 1));

        // Before keypad 4, a click on the end collar leaves the cap on. After the sliding puzzle's
        // code and one step, a click opens it.
        Host.Click(EndCollar);
        Assert.True(tube.getCapIsOnState());
        Enter(four, tiles.GetCode().ToString());
        Host.Step();
        Host.Click(EndCollar);
        Assert.False(tube.getCapIsOnState());
        Assert.Equal(55f, Build.Named("Cap Hinge").transform.localEulerAngles.z, 3);

        // Keypad 10 takes the spiral's code and unlocks the exit door.
        Enter(ten, tube.GetCode().ToString());
        Assert.True(door.IsUnlocked());
    }

    [Fact]
    public void ABallLostBelowTheFloorIsDestroyed()
    {
        Host.Step();
        GameObject ball = GameObject.FindGameObjectsWithTag("Queuing")[0];
        // The point y -11 is below the ball's minY of -10. Once the ball is destroyed, it compares
        // equal to null.
        ball.transform.position = new Vector3(3, -11, 0);
        Host.Run(5.5f);
        Assert.True(ball == null);
    }
}
