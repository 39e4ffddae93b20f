/*
 * Builds a scene with three parts: a mat generator that captures its source grid into three
 * carousel textures, a carousel assembled from pivot, rotating part, shutters, lever, bulbs and
 * pole around a CarouselController, and a camera rig. xUnit makes a new instance for each test, so
 * every test starts from a fresh scene seeded with 2. Tests advance time with Host.Step or
 * Host.Run and pull the lever by clicking it through the camera or by calling ActionLever
 * directly. They check the QR capture, spin-up and stop with the music swap, the pole's range, the
 * bell's flash, pulls during the ramp and the achievements scored by the stop angle.
 */
using System.Linq;
using EPOOutline;
using StandIn;
using UnityEngine;
using Xunit;

// Job 9: the carousel in area 2, its mats and its lever clicked through the camera.
public class CarouselTests
{
    readonly Rooms.Rig rig;
    readonly QRMatGenerator mats;
    readonly CarouselController carousel;
    readonly GameObject rotates;
    readonly GameObject lever;
    readonly PoleController pole;

    public CarouselTests()
    {
        Host.NewScene(seed: 2);
        Rooms.QRManager();
        GameObject source = Rooms.Make("Mat Generator", null, new Vector3(0, -30, 0));
        mats = source.AddComponent<QRMatGenerator>();
        // Each name must match a public instance field exactly, because GetField without binding
        // flags finds only public members; a misspelt name gives null and SetValue then throws.
        foreach (string name in new[] { "darkMat1", "lightMat1", "edgeMat1", "darkMat2", "lightMat2", "edgeMat2", "darkMat3", "lightMat3", "edgeMat3" })
            typeof(QRMatGenerator).GetField(name).SetValue(mats, Host.Material(name));
        mats.T1 = Host.RenderTexture("T1");
        mats.Carousel1 = Host.Texture("Carousel1");
        mats.Carousel2 = Host.Texture("Carousel2");
        mats.Carousel3 = Host.Texture("Carousel3");
        mats.GenerateQRCamera = Rooms.Make("Capture Camera", source, Vector3.zero);
        mats.GenerateQRCamera.AddComponent<Camera>();
        Build.SourceGrid(source, "QRSource");

        GameObject ride = Rooms.Make("Carousel", null, new Vector3(8, 0, 6));
        Rooms.Sound(ride, "carousel music").clip = Host.Clip("carousel music", 600f);
        carousel = ride.AddComponent<CarouselController>();
        // The tests lean on these numbers: one second of Run after a pull reaches maxSpeed, and
        // StopAt reads acceleration times minus stopThrust, here 1, as the speed below which the
        // stop finishes on the next step.
        carousel.maxSpeed = 90f;
        carousel.acceleration = 1f;
        carousel.startThrust = 1f;
        carousel.stopThrust = -1f;
        carousel.BellTrim = 100f;
        GameObject pivot = Rooms.Make("Pivot", ride, Vector3.zero);
        // The rotating part sits under this pivot, which is turned -90 degrees about x, and Angle
        // reads that part's local z angle.
        pivot.transform.localRotation = Quaternion.Euler(-90, 0, 0);
        rotates = Rooms.Make("Rotates", pivot, Vector3.zero);
        Rooms.Sound(rotates, "bell");
        carousel.shutter1 = Rooms.Make("Shutter 1", ride, Vector3.zero);
        carousel.shutter2 = Rooms.Make("Shutter 2", ride, Vector3.zero);
        GameObject stand = Rooms.Make("Lever Stand", ride, new Vector3(-2, 1.2f, -3));
        stand.AddComponent<Outlinable>();
        carousel.leverBase = Rooms.Make("Lever Base", stand, Vector3.zero);
        carousel.leverBase.AddComponent<Animator>();
        // The lever gets the CarouselLever tag and a solid body so Host.Click can hit it through
        // the camera; the Outlinable that shows its state sits on its parent stand.
        lever = carousel.lever = Rooms.Make("Lever", stand, new Vector3(0, 0.3f, 0), "CarouselLever");
        Rooms.Solid(lever, new Vector3(0.2f, 0.4f, 0.2f));
        Rooms.Sound(lever, "lever");
        carousel.greenGlassDull = Host.Material("Dull");
        carousel.greenGlassEmit = Host.Material("Emit");
        carousel.greenBulbs = Rooms.Make("Green Bulbs", ride, Vector3.zero);
        Rooms.Paint(carousel.greenBulbs);
        // The pole hangs under the rotating part with bounds 0 to 0.3 and starts at 0.1 going up;
        // the bobbing test expects its z to reach exactly both bounds.
        pole = Rooms.Make("Pole", rotates, Vector3.zero).AddComponent<PoleController>();
        pole.lowestPoint = 0f;
        pole.highestPoint = 0.3f;
        pole.startPoint = 0.1f;
        pole.rising = true;

        rig = Rooms.CameraRig(new Vector3(5, 1.2f, 0));
    }

    /// <summary>
    /// Reads the stand's outline because the Outlinable was added to the lever's parent, not to the
    /// lever.
    /// </summary>
    Color LeverOutline => lever.transform.parent.GetComponent<Outlinable>().OutlineParameters.Color;

    float Angle => rotates.transform.localEulerAngles.z;

    [Fact]
    public void TheMatsAreCapturedAndTheLeverSpinsTheCarouselUpAndDown()
    {
        // One step runs the generator's start-up. The QRSource grid, read by its darkMat1 and
        // edgeMat1 materials, must then decode to the green door text followed by the generator's
        // code.
        Host.Step();
        Assert.Equal("GREEN DOOR: " + mats.GetCode(), QrReader.Read(Build.ReadGrid(mats.transform.Find("QRSource"), mats.darkMat1, mats.edgeMat1)));
        // Each carousel texture must have been read from render texture T1 and applied, after
        // which the capture camera is switched off.
        Assert.All(new[] { mats.Carousel1, mats.Carousel2, mats.Carousel3 }, t => Assert.True(t.readFrom == mats.T1 && t.applied));
        Assert.False(mats.GenerateQRCamera.activeSelf);

        Host.Run(0.5f);
        // room is the rig's circus music and music is the carousel's own source; a pull swaps
        // which of the two plays.
        AudioSource room = rig.music.circusAS, music = carousel.GetComponent<AudioSource>();
        Assert.True(room.isPlaying);
        float poleStart = pole.transform.localPosition.z;
        Host.Click(lever);
        Assert.True(music.isPlaying && !room.isPlaying);
        Assert.True(carousel.IsCarouselRotating());
        // The outline is red while the carousel ramps up and turns green once it reaches maxSpeed
        // one second later.
        Assert.Equal(Color.red, LeverOutline);
        Host.Run(1f);
        Assert.Equal(carousel.maxSpeed, carousel.GetCurrentSpeed());
        Assert.Equal(Color.green, LeverOutline);
        Assert.NotEqual(poleStart, pole.transform.localPosition.z);
        // plays counts how many times the bell has been started, so the difference over eight
        // seconds at full speed must be one to three rings.
        int rings = rotates.GetComponent<AudioSource>().plays;
        Host.Run(8f);
        Assert.InRange(rotates.GetComponent<AudioSource>().plays - rings, 1, 3);

        // The second pull must bring the speed to zero within two seconds, give the room its music
        // back and leave shutter1 at x = -0.264.
        Host.Click(lever);
        Host.Run(2f);
        Assert.False(carousel.IsCarouselRotating());
        Assert.Equal(0f, carousel.GetCurrentSpeed());
        Assert.True(room.isPlaying && !music.isPlaying);
        Assert.Equal(Color.green, LeverOutline);
        Assert.Equal(-0.264f, carousel.shutter1.transform.localPosition.x);
        // A further second after the stop must change neither the angle nor the pole height, which
        // shows nothing is still being driven.
        float stopped = Angle, poleStopped = pole.transform.localPosition.z;
        Host.Run(1f);
        Assert.Equal(stopped, Angle);
        Assert.Equal(poleStopped, pole.transform.localPosition.z);
    }

    [Fact]
    public void ThePoleBobsBetweenItsPointsAtTheCarouselsPace()
    {
        Host.Step();
        carousel.ActionLever();
        // Clamp(z, highest, 1) returns the larger of z and highest, so highest keeps a running
        // maximum; for example, highest 0.2 with z 0.25 gives 0.25, and then z 0.1 leaves it at
        // 0.25. lowest keeps a running minimum the same way.
        float highest = 0f, lowest = 1f;
        for (int frame = 0; frame < 60 * 60; frame++)
        {
            Host.Step();
            highest = Mathf.Clamp(pole.transform.localPosition.z, highest, 1f);
            lowest = Mathf.Clamp(pole.transform.localPosition.z, 0f, lowest);
        }
        // Both extremes are compared to four decimal places against the pole's highestPoint and
        // lowestPoint.
        Assert.Equal(0.3f, highest, 4);
        Assert.Equal(0f, lowest, 4);
    }

    [Fact]
    public void TheGreenBulbsFlashForHalfASecondWhenTheBellRings()
    {
        Host.Step();
        carousel.ActionLever();
        // Steps until the bell's first ring; this loop never ends if the bell never rings.
        while (rotates.GetComponent<AudioSource>().plays == 0)
            Host.Step();
        Assert.Same(carousel.greenGlassEmit, carousel.greenBulbs.GetComponent<MeshRenderer>().sharedMaterial);
        // At 0.4 s the emissive glass must still show and by 0.6 s the dull glass must be back,
        // which brackets a half-second flash.
        Host.Run(0.4f);
        Assert.Same(carousel.greenGlassEmit, carousel.greenBulbs.GetComponent<MeshRenderer>().sharedMaterial);
        Host.Run(0.2f);
        Assert.Same(carousel.greenGlassDull, carousel.greenBulbs.GetComponent<MeshRenderer>().sharedMaterial);
    }

    [Fact]
    public void ThePullIsIgnoredWhileRamping()
    {
        Host.Step();
        carousel.ActionLever();
        // The second pull lands 0.2 s into the ramp; if it were obeyed the speed could not reach
        // maxSpeed a second later.
        Host.Run(0.2f);
        carousel.ActionLever();
        Host.Run(1f);
        Assert.Equal(carousel.maxSpeed, carousel.GetCurrentSpeed());
    }

    // Runs a stop that lands at the given angle.
    void StopAt(float angle)
    {
        carousel.ActionLever();
        Host.Run(1f);
        carousel.ActionLever();
        // Steps until the speed is at or below acceleration times minus stopThrust (1 here), so
        // the next step ends the stop.
        while (carousel.GetCurrentSpeed() > carousel.acceleration * -carousel.stopThrust)
            Host.Step();
        // The angle is forced before that last step, so the stop settles at exactly the requested
        // angle.
        rotates.transform.localRotation = Quaternion.Euler(0, 0, angle);
        Host.Step();
        Assert.False(carousel.IsCarouselRotating());
    }

    [Fact]
    public void TheStopAngleScoresMinimalistOnTheFirstStopAndPerfectionInItsBand()
    {
        // A stop at 138 gives Minimalist without Perfection. After the stored achievements are
        // cleared, 135 gives only Perfection, and 129 gives nothing.
        Host.Step();
        StopAt(138f);
        Assert.Contains("CarouselMinimalist", Steamworks.SteamUserStats.storedAchievements);
        Assert.DoesNotContain("CarouselPerfection", Steamworks.SteamUserStats.storedAchievements);
        Steamworks.SteamUserStats.ResetAllStats(true);
        StopAt(135f);
        Assert.Equal(new[] { "CarouselPerfection" }, Steamworks.SteamUserStats.storedAchievements.ToArray());
        Steamworks.SteamUserStats.ResetAllStats(true);
        StopAt(129f);
        Assert.Empty(Steamworks.SteamUserStats.storedAchievements);
    }
}
