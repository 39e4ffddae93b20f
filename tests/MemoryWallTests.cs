/*
 * Checks the memory wall in a scene seeded with 5. The wall is a 27 by 27 grid of flashers whose
 * three column bands show the hidden code at different times. A click cycles a flasher's colour
 * while the click pitch rises, and the Memoriser award comes once the answers are right. xUnit
 * builds a new instance for each test, so the constructor gives every test its own scene with a
 * camera rig, a QR manager and the wall. The helpers find a flasher by row and column and read its
 * state from its material name.
 */
using System.Linq;
using StandIn;
using UnityEngine;
using Xunit;

// Job 5: the memory wall, flashers clicked through the camera.
public class MemoryWallTests
{
    readonly QRMemoryGame memory;

    public MemoryWallTests()
    {
        Host.NewScene(seed: 5);
        Rooms.CameraRig(new Vector3(0, 1.6f, 0));
        Rooms.QRManager();
        memory = Rooms.MemoryWall(new Vector3(0, 1.6f, 3), 0);
    }

    /// <summary>
    /// Child names count down from 27, so row 0, column 0 is "FlasherRow (27)/Flasher (27)" and row
    /// 26, column 26 is "FlasherRow (01)/Flasher (01)"; the "00" format keeps two digits.
    /// </summary>
    Flasher At(int row, int column) =>
        memory.transform.Find("Wall/FlasherRow (" + (27 - row).ToString("00") + ")/Flasher (" + (27 - column).ToString("00") + ")").GetComponent<Flasher>();

    string Shown(Flasher flasher) => flasher.GetComponent<MeshRenderer>().sharedMaterial.name;

    // Columns 18..26 are the first third (series 1..9), 9..17 the second, 0..8 the last.
    int[] Band(int third) => Enumerable.Range(27 - 9 * (third + 1), 9).ToArray();

    /// <summary>
    /// A flasher is right when its material is Black for a '1' at index row * 27 + column of
    /// GetChar, and White otherwise; row 2, column 20 checks character 74.
    /// </summary>
    bool BandShowsTruth(int third) => Enumerable.Range(0, 27).All(row => Band(third).All(column =>
        Shown(At(row, column)) == (memory.GetChar(row * 27 + column) == '1' ? "Black" : "White")));

    bool BandUndecided(int third) => Enumerable.Range(0, 27).All(row => Band(third).All(column => Shown(At(row, column)) == "Undecided"));

    [Fact]
    public void EachThirdShowsTheCodeInItsOwnPhase()
    {
        Host.Step();
        Assert.True(BandUndecided(0) && BandUndecided(1) && BandUndecided(2));
        // The run times add up: band 1 shows at 1.5 s, band 2 at 2.5 s, band 2 is blank again at
        // 3.5 s, and band 0 shows at 9.4 s with the left eye's animator in its ClownLeftEye state.
        Host.Run(1.5f);
        Assert.True(BandShowsTruth(1) && BandUndecided(0) && BandUndecided(2));
        Host.Run(1f);
        Assert.True(BandShowsTruth(2) && BandUndecided(1));
        Host.Run(1f);
        Assert.True(BandUndecided(2));
        Host.Run(5.9f);
        Assert.True(BandShowsTruth(0) && BandUndecided(1));
        Assert.Equal("ClownLeftEye", memory.leftEye.GetComponent<Animator>().state);

        char[] code = new char[27 * 27];
        for (int i = 0; i < code.Length; i++)
            code[i] = memory.GetChar(i);
        // The 729 characters from GetChar must decode as "RED DOOR: " followed by GetCode.
        Assert.Equal("RED DOOR: " + memory.GetCode(), QrReader.Read(new string(code)));
    }

    [Fact]
    public void AClickCyclesWhiteBlackUndecidedWithRisingClicks()
    {
        Host.Step();
        Flasher flasher = At(5, 5);
        AudioSource click = memory.GetComponent<AudioSource>();
        string[] shown = new string[3];
        float[] pitch = new float[3];
        for (int i = 0; i < 3; i++)
        {
            Host.Click(flasher.gameObject);
            shown[i] = Shown(flasher);
            pitch[i] = click.pitch;
        }
        Assert.Equal(new[] { "White", "Black", "Undecided" }, shown);
        // The pitch starts at 1 and rises by 0.1 with each click.
        Assert.Equal(new[] { 1f, 1.1f, 1.2f }, pitch);
        Assert.Equal(3, click.plays);
    }

    [Fact]
    public void EveryAnswerRightAtPhaseThreeGivesMemoriser()
    {
        memory.percentShowing = 100;
        Host.Step();
        Flasher flasher = At(3, 20);
        // Column 20 lies in band 0, the columns 18 to 26. One tap alone gives no award by 3.5 s,
        // while three taps in all give Memoriser within the next 10 s.
        flasher.TappedMe();
        Host.Run(3.5f);
        Assert.DoesNotContain("Memoriser", Steamworks.SteamUserStats.storedAchievements);
        flasher.TappedMe();
        flasher.TappedMe();
        Host.Run(10f);
        Assert.Contains("Memoriser", Steamworks.SteamUserStats.storedAchievements);
    }
}
