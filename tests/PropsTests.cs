/*
 * Drives single props in a fresh scene with the camera rig at height 1.2. Clicks and timed runs
 * open a door, a crate lid and a drawer, raise a bell striker and swing a Newton cradle. The
 * checks read hinge angles, positions, colliders, sound plays, outline colours, achievements and
 * materials. The helpers build a clickable box and fold a ball's tilt into a plain swing angle.
 */
using EPOOutline;
using StandIn;
using UnityEngine;
using Xunit;

// Job 14: doors, crate, drawer, bell, cradle, bulbs and the scrolling texture.
public class PropsTests
{
    readonly Rooms.Rig rig;

    public PropsTests()
    {
        Host.NewScene();
        rig = Rooms.CameraRig(new Vector3(0, 1.2f, 0));
    }

    /// <summary>
    /// The 0.6-unit solid box gives a camera click something to hit, and the sound named after the
    /// object lets the tests count plays.
    /// </summary>
    static GameObject Clickable(string name, string tag, Vector3 position)
    {
        GameObject thing = Rooms.Make(name, null, position, tag);
        Rooms.Solid(thing, new Vector3(0.6f, 0.6f, 0.6f));
        Rooms.Sound(thing, name);
        return thing;
    }

    [Fact]
    public void ALockedDoorRattlesAndAnAjarOneOpensOnce()
    {
        DoorController door = Rooms.Door("Door", new Vector3(-0.5f, 1.2f, 3));
        // The closed rotation is kept so the test can show that a click on the locked door moves
        // nothing.
        Quaternion shut = door.doorHinges.transform.rotation;
        Host.Click(door.gameObject);
        AudioSource sound = door.GetComponent<AudioSource>();
        Assert.Same(door.doorRattle, sound.clip);
        Assert.InRange(sound.pitch, 1f, 1.1f);
        Assert.True(door.doorHinges.transform.rotation == shut);

        // Starting the ajar state turns the outline green, and the hinge moves within a second
        // without any click.
        door.StartAdjaring();
        Assert.Equal(Color.green, door.GetComponent<Outlinable>().OutlineParameters.Color);
        Host.Run(1f);
        Assert.False(door.doorHinges.transform.rotation == shut);
        Host.Click(door.gameObject);
        Assert.Same(door.doorCreak, sound.clip);
        Host.Run(3f);
        Assert.False(door.GetComponent<BoxCollider>().enabled);
        float opened = door.doorHinges.transform.eulerAngles.y;
        // The open angle must lie between 180 + maxOpen - 2 * maxAdjar and 180 + maxOpen + 1
        // degrees, and by then the collider is off.
        Assert.InRange(opened, 180f + door.maxOpen - door.maxAdjar * 2f, 180f + door.maxOpen + 1f);
        // A further click after opening leaves the angle the same to three places, so the door
        // opens only once.
        Host.Click(door.gameObject);
        Host.Run(1f);
        Assert.Equal(opened, door.doorHinges.transform.eulerAngles.y, 3);
    }

    [Fact]
    public void CrateAndDrawerOpenOnce()
    {
        GameObject crate = Clickable("Crate", "Crate", new Vector3(-0.6f, 1.2f, 1.5f));
        CrateController lid = crate.AddComponent<CrateController>();
        lid.doorHinges = Rooms.Make("Lid Hinge", crate, new Vector3(0, 0.3f, 0));
        lid.openSpeed = 90f;
        lid.maxOpen = 100f;
        GameObject drawer = Clickable("Drawer", "Drawer", new Vector3(0.6f, 1.2f, 1.5f));
        DrawerController slide = drawer.AddComponent<DrawerController>();
        slide.openSpeed = 0.5f;
        slide.maxOpen = 0.4f;
        // The drawer's local position is set first and then kept by SetParent with
        // worldPositionStays false, so its local z starts at 0 under the cabinet.
        drawer.transform.localPosition = new Vector3(0.6f, 1.2f, 0);
        drawer.transform.SetParent(Rooms.Make("Cabinet", null, new Vector3(0, 0, 1.5f)).transform, false);

        Host.Click(crate);
        Host.Click(drawer);
        Host.Run(2f);
        // In 2 s the lid could turn 180 degrees at 90 per second, and the drawer could slide 1
        // unit at 0.5 per second. Yet each stops just past its maxOpen: 100 to 102 degrees, and
        // 0.4 to 0.41 units.
        Assert.InRange(Quaternion.Angle(Quaternion.identity, lid.doorHinges.transform.localRotation), lid.maxOpen, lid.maxOpen + 2f);
        Assert.InRange(drawer.transform.localPosition.z, slide.maxOpen, slide.maxOpen + 0.01f);
        Assert.False(crate.GetComponent<BoxCollider>().enabled || drawer.GetComponent<BoxCollider>().enabled);
        // Clicking the open crate again adds no sound play.
        int plays = crate.GetComponent<AudioSource>().plays;
        crate.GetComponent<CrateController>().ClickCrate();
        Assert.Equal(plays, crate.GetComponent<AudioSource>().plays);
    }

    [Fact]
    public void TheBellStrikerRisesRingsOnceAndFallsBack()
    {
        GameObject bell = Clickable("Bell", "HammerBell", new Vector3(0, 1.2f, 2.5f));
        HammerBellController hammer = bell.AddComponent<HammerBellController>();
        // The striker starts one unit below the bell, at world y 0.2, which is where it must come
        // back to.
        hammer.striker = Rooms.Make("Striker", bell, new Vector3(0, -1f, 0));
        hammer.strikingTop = 3f;
        hammer.strikerRiseSpeed = 4f;
        hammer.strikerDropSpeed = 2f;
        Host.Click(bell);
        float highest = 0f;
        for (int frame = 0; frame < 180; frame++)
        {
            Host.Step();
            // Clamp with the running highest as its floor keeps the larger value, so highest ends
            // as the peak over 180 frames.
            highest = Mathf.Clamp(hammer.striker.transform.position.y, highest, 100f);
        }
        Assert.Equal(3f, highest, 4);
        Assert.Equal(1, bell.GetComponent<AudioSource>().plays);
        Assert.Equal(0.2f, hammer.striker.transform.position.y, 4);
    }

    [Fact]
    public void ACradleClickedSwingsItsEndBallsInTurnAndCalmsWhenSlowed()
    {
        NewtonCradle cradle = Build.Cradle(new Vector3(0, 1.2f, 2));
        // Index 2 is the middle child, and clicking it gives the Newton achievement.
        GameObject[] balls = { cradle.leftBall, cradle.transform.GetChild(2).gameObject, cradle.rightBall };

        Host.Click(balls[1]);
        Assert.Contains("Newton", Steamworks.SteamUserStats.storedAchievements);
        float left = 0f, right = 0f;
        for (int step = 0; step < 60; step++)
        {
            Host.Step();
            float l = Swing(balls[0]), r = Swing(balls[2]);
            // At no step may both end balls be out at once, and each must peak between 25 and 30
            // degrees.
            Assert.True(l == 0f || r == 0f);
            left = Mathf.Clamp(l, left, 90f);
            right = Mathf.Clamp(r, right, 90f);
        }
        Assert.InRange(left, 25f, 30.01f);
        Assert.InRange(right, 25f, 30.01f);

        cradle.SlowBalls();
        for (int step = 0; step < 60; step++)
        {
            Host.Step();
            // After SlowBalls, the two swings together stay at or under about 10 degrees.
            Assert.InRange(Swing(balls[0]) + Swing(balls[2]), 0f, 10.01f);
        }
    }

    static float Swing(GameObject ball)
    {
        // Local z runs from 0 to 360, so 350 folds to 10 while 20 stays 20.
        float z = ball.transform.localEulerAngles.z;
        return z > 180f ? 360f - z : z;
    }

    [Fact]
    public void BulbsTakeTheirColourFromTheIndexInTheirName()
    {
        Material white = Host.Material("White"), blue = Host.Material("Blue"), red = Host.Material("Red"), plain = Host.Material("Plain");
        MeshRenderer[] bulbs = new MeshRenderer[4];
        // The number in brackets picks the colour: 12 gives white, 13 blue and 14 red. A name
        // without a number keeps its plain material.
        string[] names = { "Light (12)", "Light (13)", "Light (14)", "Light Top" };
        for (int i = 0; i < 4; i++)
        {
            GameObject bulb = Rooms.Make(names[i], null, Vector3.zero);
            bulbs[i] = Rooms.Paint(bulb, plain);
            BulbController controller = bulb.AddComponent<BulbController>();
            controller.whiteBulb = white;
            controller.blueBulb = blue;
            controller.redBulb = red;
        }
        Host.Step();
        Assert.Equal(new[] { white, blue, red, plain }, System.Array.ConvertAll(bulbs, b => b.sharedMaterial));
    }

    [Fact]
    public void UWScrollsTheTextureWithTime()
    {
        Material water = Host.Material("Water");
        GameObject surface = Rooms.Make("Water", null, Vector3.zero);
        MeshRenderer renderer = Rooms.Paint(surface, water);
        surface.AddComponent<UW>();
        Host.Run(2f, 0.25f);
        // After two seconds, both texture offsets read 1 to four places.
        Assert.Equal(1f, renderer.sharedMaterial.mainTextureOffset.x, 4);
        Assert.Equal(1f, renderer.sharedMaterial.mainTextureOffset.y, 4);
    }
}
