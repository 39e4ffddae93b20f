/*
 * Checks which area the camera is in and what each area switches on or off. The camera rig is
 * moved and the scene stepped; then WhereAmI, the music sources, videos, panels, menu pause,
 * riding camera, label text, video paths, help text and the stored achievements and stats are read
 * back. Each test gets a fresh scene with the rig at (0, 1.2, 0), a disabled carousel far below
 * and a Newton cradle.
 */
using System.IO;
using StandIn;
using TMPro;
using UnityEngine;
using UnityEngine.Video;
using Xunit;

// Jobs 13 and 16: areas, music, videos, menus and panels, and the achievements and stats.
public class SceneTests
{
    readonly Rooms.Rig rig;
    readonly NewtonCradle cradle;

    public SceneTests()
    {
        Host.NewScene();
        rig = Rooms.CameraRig(new Vector3(0, 1.2f, 0));
        Rooms.Make("Carousel", null, new Vector3(0, -50, 0)).AddComponent<CarouselController>().enabled = false;
        cradle = Build.Cradle(new Vector3(0, -1, -3));
    }

    void GoTo(float x, float y, float z, float seconds = 2.5f)
    {
        // Running 2.5 s by default after the move gives area changes and music fades time to
        // finish before the checks.
        rig.camera.transform.position = new Vector3(x, y, z);
        Host.Run(seconds);
    }

    [Fact]
    public void EachAreaFadesInItsMusicAndSetsItsVideosAndPanels()
    {
        Host.Step();
        Assert.Equal(1, rig.scene.WhereAmI());
        Host.Run(0.9f);
        Assert.True(rig.music.ancientAS.isPlaying);
        // Area 1 music is still fading in at 0.9 s, so its volume lies between 0.85 and 0.95.
        Assert.InRange(rig.music.ancientAS.volume, 0.85f, 0.95f);
        Assert.False(rig.scene.chillVideo.isPlaying);

        GoTo(5, 1.2f, 15);
        Assert.Equal(3, rig.scene.WhereAmI());
        Assert.True(rig.music.videoRoomAS.isPlaying && !rig.music.ancientAS.isPlaying);
        Assert.Equal(1f, rig.music.videoRoomAS.volume);
        Assert.True(rig.scene.chillVideo.isPlaying);

        // The cradle is set going before the move. In area 5 its private amplitude, read by
        // reflection, must equal slowAmplitude.
        cradle.ActivateCradle();
        GoTo(0, -1, 0);
        Assert.Equal(5, rig.scene.WhereAmI());
        Assert.True(rig.music.corridorAS.isPlaying && rig.scene.securityCamera.activeSelf && rig.scene.jigsawVideo.isPlaying);
        Assert.False(rig.scene.chillVideo.isPlaying);
        Assert.Equal(cradle.slowAmplitude, (float)typeof(NewtonCradle).GetField("amplitude", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(cradle));

        GoTo(5, -1, 5);
        Assert.Equal(7, rig.scene.WhereAmI());
        Assert.True(rig.music.boilerRoomAS.isPlaying && rig.music.boilerAmbiance.isPlaying);
        Assert.False(rig.scene.securityCamera.activeSelf || rig.scene.jigsawVideo.isPlaying);

        GoTo(-11, 1.2f, 0);
        // Area 8 starts the lobby music, stops the boiler ambiance, shows the congratulations
        // panel and hides the menu button.
        Assert.Equal(8, rig.scene.WhereAmI());
        Assert.True(rig.music.lobbyAS.isPlaying && !rig.music.boilerAmbiance.isPlaying);
        Assert.True(rig.scene.CongratulationsPanel.activeSelf);
        Assert.False(rig.scene.menuButton.activeSelf);
    }

    /// <summary>
    /// Pairs of points straddle the area edges: x 1.49 and 1.5 at z 14 give areas 1 and 2, and z
    /// 14.01 gives 3. x -7.44 and -7.46 at z 1.49 give 5 and 6, and x 0.01 and 0 at z 1.5 give 7
    /// and 6.
    /// </summary>
    [Theory]
    [InlineData(14.01f, -5f, 0f, 4)]
    [InlineData(-10.01f, 0.01f, 20f, 8)]
    [InlineData(1.49f, 0.01f, 14f, 1)]
    [InlineData(1.5f, 0.01f, 14f, 2)]
    [InlineData(1.5f, 0.01f, 14.01f, 3)]
    [InlineData(-7.44f, 0f, 1.49f, 5)]
    [InlineData(-7.46f, 0f, 1.49f, 6)]
    [InlineData(0.01f, 0f, 1.5f, 7)]
    [InlineData(0f, 0f, 1.5f, 6)]
    public void TheAreaFollowsTheCameraPosition(float x, float y, float z, int area)
    {
        rig.camera.transform.position = new Vector3(x, y, z);
        Host.Step();
        Assert.Equal(area, rig.scene.WhereAmI());
    }

    [Fact]
    public void AnEndedTrackGivesWayToTheAreasNextClipButNotWhileTheMenuIsOpen()
    {
        // Both room 1 tracks last 2 s, so by 2.5 s the first has ended and the second is loaded.
        rig.music.room1Clip1 = Host.Clip("room1 track1", 2f);
        rig.music.room1Clip2 = Host.Clip("room1 track2", 2f);
        Host.Run(2.5f);
        Assert.Same(rig.music.room1Clip2, rig.music.ancientAS.clip);
        Host.Run(1.5f);
        Assert.True(rig.music.ancientAS.isPlaying);

        // The menu sets timeScale to 0 and stops the music, and 4 s later the clip has not moved
        // on.
        rig.scene.MenuButton();
        Assert.Equal(0f, Time.timeScale);
        Assert.True(rig.scene.MainMenu.activeSelf && !rig.scene.menuButton.activeSelf);
        Assert.False(rig.music.ancientAS.isPlaying);
        Host.Run(4f);
        Assert.Same(rig.music.room1Clip2, rig.music.ancientAS.clip);
        // SceneOnlyCamera(true) restores timeScale 1 and the music; 3.5 s on, the area has cycled
        // back to its first track.
        rig.scene.SceneOnlyCamera(true);
        Assert.Equal(1f, Time.timeScale);
        Assert.True(rig.music.ancientAS.isPlaying && !rig.scene.MainMenu.activeSelf);
        Host.Run(3.5f);
        Assert.Same(rig.music.room1Clip1, rig.music.ancientAS.clip);
    }

    [Fact]
    public void RInAreaTwoTogglesTheRidingCamera()
    {
        // The point (5, 1.2, 0) lies in area 2, where R swaps to the riding camera and turns the
        // rig camera and its controller off; a second R swaps back.
        GoTo(5, 1.2f, 0, 0.1f);
        Host.Press(KeyCode.R);
        Assert.True(rig.scene.ridingCamera.GetComponent<Camera>().enabled);
        Assert.False(rig.camera.GetComponent<Camera>().enabled || rig.cameraController.enabled);
        Host.Press(KeyCode.R);
        Assert.False(rig.scene.ridingCamera.GetComponent<Camera>().enabled);
        Assert.True(rig.camera.GetComponent<Camera>().enabled && rig.cameraController.enabled);
    }

    [Fact]
    public void WordsVideoFilesAndHelpLinesAreSet()
    {
        Material stone = Host.Material("Marble");
        GameObject key = Rooms.Make("Key", null, Vector3.zero);
        Rooms.Paint(key, stone);
        // The Words text sits two levels under the Key and must take the Key's material name.
        TMP_Text words = Rooms.Make("Words", Rooms.Make("Label", key, Vector3.zero), Vector3.zero, "Words").AddComponent<TextMeshProUGUI>();
        VideoController videos = Rooms.Make("Videos", null, Vector3.zero).AddComponent<VideoController>();
        videos.JigsawVideoPlayer = Rooms.Make("Jigsaw Player", null, Vector3.zero);
        videos.NightMareVideoPlayer = Rooms.Make("Nightmare Player", null, Vector3.zero);
        VideoPlayer jigsaw = videos.JigsawVideoPlayer.AddComponent<VideoPlayer>(), nightmare = videos.NightMareVideoPlayer.AddComponent<VideoPlayer>();
        HelpManager help = Rooms.Make("Help", null, Vector3.zero).AddComponent<HelpManager>();
        help.HelpPanel = Rooms.Make("Help Text", null, Vector3.zero).AddComponent<TextMeshProUGUI>();
        Host.Step();
        Assert.Equal("Marble", words.text);
        // Both video players get paths under the streaming assets folder.
        Assert.Equal(Path.Combine(Application.streamingAssetsPath, "Minimum - 88202.mp4"), jigsaw.url);
        Assert.Equal(Path.Combine(Application.streamingAssetsPath, "Nightmare.mp4"), nightmare.url);
        // Each '@' in the help string becomes a line break.
        help.PopulateHelpPanel("Slide@Fire");
        Assert.Equal("Slide\nFire", help.HelpPanel.text);
    }

    [Fact]
    public void AchievementsAndStatsAreStoredSummedAndResetInDebugMode()
    {
        // The log is redirected to capture the "Total Seen to date" lines, and it is put back to
        // the console before the key presses.
        StringWriter log = new StringWriter();
        Host.Log = log;
        Host.Step();
        rig.achievements.AddAchievement("ChillOut");
        rig.achievements.AddStat("Visits", 5);
        rig.achievements.AddStat("Visits", 5);
        Assert.Contains("ChillOut", Steamworks.SteamUserStats.storedAchievements);
        Assert.Equal(10, Steamworks.SteamUserStats.storedStats["Visits"]);
        rig.achievements.UpdatePlantStat();
        rig.achievements.UpdatePikeStat();
        rig.achievements.UpdatePikeStat();
        // After the plant update and two pike updates the log must hold a total of 2, and after
        // the bear update a total of 3.
        Assert.Contains("Total Seen to date = 2", log.ToString());
        rig.achievements.UpdateBearStat();
        Assert.Contains("Total Seen to date = 3", log.ToString());
        Host.Log = System.Console.Out;

        // Space alone keeps the stored data; with debugMode on, Space clears every achievement and
        // stat.
        Host.Press(KeyCode.Space);
        Assert.Contains("ChillOut", Steamworks.SteamUserStats.storedAchievements);
        rig.scene.debugMode = true;
        Host.Press(KeyCode.Space);
        Assert.Empty(Steamworks.SteamUserStats.storedAchievements);
        Assert.Empty(Steamworks.SteamUserStats.storedStats);
    }
}
