/*
 * Builds a cube generator whose source grid is captured through a camera into eighteen named
 * textures. It also builds a toggle button and a 3 by 3 by 3 cube under a CubeController, with a
 * FaceController on the top layer. The tests check four things: that the capture decodes and fills
 * every texture, that the cube turns until the toggle stops it and resumes when toggled again,
 * that every cubelet is back in its own Home slot after a turn, and that stopping at the right
 * point of the turn count earns the Patience achievement.
 */
using System.Linq;
using System.Reflection;
using StandIn;
using UnityEngine;
using Xunit;

// Job 8: the code cube, its source cubes captured into textures, and the turning cube.
public class CodeCubeTests
{
    /// <summary>
    /// Each name is a public Texture2D field on CubeGenerator filled by reflection; the capture
    /// camera is expected to render once per name, 18 times.
    /// </summary>
    static readonly string[] Textures = { "YBL", "YBM", "YBR", "YML", "YMM", "YMR", "YTL", "YTM", "YTR", "OBL", "OBM", "OBR", "OML", "OMM", "OMR", "OTL", "OTM", "OTR" };
    readonly CubeGenerator generator;
    readonly CubeController cube;
    readonly FaceController face;
    readonly GameObject toggle;
    readonly GameObject[] cubelets = new GameObject[27];

    // A 3 by 3 by 3 cube of cubelets, each in a Home slot; the top layer's slots sit on the face.
    public CodeCubeTests()
    {
        Host.NewScene(seed: 8);
        Rooms.CameraRig(new Vector3(0, 1.2f, -3));
        Rooms.QRManager();
        GameObject source = Rooms.Make("Cube Generator", null, new Vector3(0, -20, 0));
        generator = source.AddComponent<CubeGenerator>();
        generator.darkModMat = Host.Material("Dark");
        generator.otherMat = Host.Material("Yellow");
        generator.overlapMat = Host.Material("Overlap");
        generator.T1 = Host.RenderTexture("T1");
        foreach (string name in Textures)
            typeof(CubeGenerator).GetField(name).SetValue(generator, Host.Texture(name));
        generator.GenerateCubeCamera = Rooms.Make("Capture Camera", source, Vector3.zero);
        generator.GenerateCubeCamera.AddComponent<Camera>();
        Build.SourceGrid(source, "CubeSource");

        toggle = Rooms.Make("ToggleCube", null, new Vector3(1, 1.2f, 0), "ToggleCube");
        Rooms.Solid(toggle, new Vector3(0.2f, 0.2f, 0.2f));
        toggle.AddComponent<Animator>();
        GameObject body = Rooms.Make("Cube", null, new Vector3(0, 1.2f, 2));
        body.transform.localScale = new Vector3(0.2f, 0.2f, 0.2f);
        cube = body.AddComponent<CubeController>();
        GameObject top = Rooms.Make("Face", body, new Vector3(0, 1, 0));
        face = top.AddComponent<FaceController>();
        for (int i = 0; i < 27; i++)
        {
            // Unpacks i into x = i % 3 - 1, y = i / 9 - 1 and z = i / 3 % 3 - 1, each in -1 to 1;
            // for example, i = 21 gives (-1, 1, 0), a top-layer slot.
            Vector3 at = new Vector3(i % 3 - 1, i / 9 - 1, i / 3 % 3 - 1);
            // The nine slots with y = 1 go under the face at local height 0, since the face itself
            // sits at y = 1; the other eighteen stay under the body.
            GameObject home = at.y == 1 ? Rooms.Make("Home " + i, top, new Vector3(at.x, 0, at.z), "Home") : Rooms.Make("Home " + i, body, at, "Home");
            Rooms.Solid(home, new Vector3(0.1f, 0.1f, 0.1f));
            cubelets[i] = Rooms.Make("Cubelet " + i, home, Vector3.zero, "Cubelet");
            Rooms.Solid(cubelets[i], new Vector3(0.9f, 0.9f, 0.9f));
        }
    }

    /// <summary>
    /// Reads the private rotCount field by reflection, so renaming that field makes every use of
    /// Turns throw.
    /// </summary>
    int Turns => (int)typeof(CubeController).GetField("rotCount", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(cube);

    [Fact]
    public void TheSourceIsCapturedAndTheCubeTurnsUntilToggled()
    {
        Host.Step();
        Assert.Equal("TRY THE YELLOW SIDE", QrReader.Read(Build.ReadGrid(generator.transform.Find("CubeSource"), generator.darkModMat, generator.overlapMat)));
        Assert.InRange(generator.GetCode(), 100000, 999999);
        Assert.All(Textures, name =>
        {
            Texture2D texture = (Texture2D)typeof(CubeGenerator).GetField(name).GetValue(generator);
            Assert.True(texture.readFrom == generator.T1 && texture.applied);
        });
        Assert.Equal(18, generator.GenerateCubeCamera.GetComponent<Camera>().renders);
        Assert.False(generator.GenerateCubeCamera.activeSelf);

        Host.Run(0.5f);
        // Half a second of running must give 20 to 31 turns. The first toggle click sets Button2
        // and freezes the count, and the second sets Button1 and resumes turning.
        Assert.InRange(Turns, 20, 31);
        Host.Click(toggle);
        int stoppedAt = Turns;
        Assert.Equal("Button2", toggle.GetComponent<Animator>().state);
        Host.Run(0.5f);
        Assert.Equal(stoppedAt, Turns);
        Host.Click(toggle);
        Assert.Equal("Button1", toggle.GetComponent<Animator>().state);
        Host.Run(0.5f);
        Assert.True(Turns > stoppedAt + 20);
    }

    [Fact]
    public void AfterATurnEachCubeletSitsInTheHomeSlotAtItsPlace()
    {
        // Positions are taken just before one more step, so the comparison spans a single turn.
        Host.Run(0.2f);
        Vector3[] before = cubelets.Select(c => c.transform.position).ToArray();
        Host.Step();
        Assert.All(cubelets, c =>
        {
            Assert.Equal("Home", c.transform.parent.gameObject.tag);
            Assert.True(c.transform.position == c.transform.parent.position);
        });
        // All 27 parents must be distinct and nine of them must sit under the face, so no two
        // cubelets share a slot and none leaves the top layer.
        Assert.Equal(27, cubelets.Select(c => c.transform.parent).Distinct().Count());
        Assert.Equal(9, cubelets.Count(c => c.transform.parent.parent == face.transform));
        // The cube turns without its cubelets; only the face's eight outer cubelets move.
        Assert.Equal(19, Enumerable.Range(0, 27).Count(i => cubelets[i].transform.position == before[i]));
    }

    [Fact]
    public void StoppingAtTheEndOfASixtyTurnCycleGivesPatience()
    {
        // Stopping at 30 turns must give no achievement. After restarting, the count is stepped to
        // 59 modulo 60, such as 59 or 119, and a click on the toggle then gives PatienceReward.
        while (Turns < 30)
            Host.Step();
        cube.ToggleRotation();
        Assert.Empty(Steamworks.SteamUserStats.storedAchievements);
        cube.ToggleRotation();
        while (Turns % 60 != 59)
            Host.Step();
        Host.Click(toggle);
        Assert.Contains("PatienceReward", Steamworks.SteamUserStats.storedAchievements);
    }
}
