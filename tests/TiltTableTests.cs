/*
 * Checks a seeded tilt-table scene against the QR layers it is built from. The constructor builds
 * the camera rig, QR manager, puzzle box and tilt table. The tests then check cell materials and
 * balls against three binary layer strings, tilt angles while the mouse button is held over the
 * tilt buttons, and the poses of the followers and flags of a lead ball.
 */
using System.Linq;
using StandIn;
using UnityEngine;
using Xunit;

// Job 7: the tilt table, its three layers, tilt buttons held through the camera, balls and flags.
public class TiltTableTests
{
    readonly Rooms.Rig rig;
    readonly GeneratePuzzleBox box;
    readonly TiltGameController tilt;

    /// <summary>
    /// xUnit builds a new instance for each fact, so every test starts from this same seeded scene.
    /// </summary>
    public TiltTableTests()
    {
        Host.NewScene(seed: 7);
        rig = Rooms.CameraRig(new Vector3(0, 1.2f, 3));
        Rooms.QRManager();
        box = Build.PuzzleBox(new Vector3(0, 2.5f, 20));
        // Only layers one and three are given as text; the middle layer is read back through
        // Build.HandedOver.
        tilt = Build.TiltTable(new Vector3(0, 1.2f, 6), "LAYER ONE", "LAYER THREE");
    }

    /// <summary>
    /// Encodes text with the scene's PopulateQR into a string of '0' and '1' characters, indexed by
    /// cell.
    /// </summary>
    static string Layer(string text)
    {
        PopulateQR qr = Object.FindObjectOfType<PopulateQR>();
        return qr.ReturnQRBinaryString(text, false, true);
    }

    [Fact]
    public void CellsWhereTheLayersDifferShowABallWithTheLayersFlags()
    {
        Host.Step();
        string one = Layer("LAYER ONE"), two = Layer(Build.HandedOver(tilt)), three = Layer("LAYER THREE");
        int balls = 0;
        for (int row = 1; row <= 27; row++)
            for (int column = 1; column <= 27; column++)
            {
                // Rows and columns are counted from the far end: row 1, column 1 gives 26*27+26 =
                // 728, and row 27, column 27 gives 0.
                int i = (27 - row) * 27 + (27 - column);
                Transform cell = tilt.QR1.transform.Find("Row (" + row + ")/Column (" + column + ")");
                // The cell at row 2, column 2 is expected to hold a ball whatever the three layers
                // say.
                bool differ = !(one[i] == two[i] && two[i] == three[i]) || (row == 2 && column == 2);
                Assert.Equal(!differ, cell.GetComponent<MeshRenderer>().enabled);
                if (differ)
                {
                    balls++;
                    Transform flags = cell.Find("Ball Box " + i + "/Flags");
                    string layers = one[i] + "" + two[i] + three[i];
                    // Flag n shows layer n: dark material for '1', light otherwise.
                    for (int flag = 1; flag <= 3; flag++)
                        Assert.Same(layers[flag - 1] == '1' ? tilt.darkModMat : tilt.lightModMat, flags.Find("Flag (" + flag + ")").GetComponent<MeshRenderer>().sharedMaterial);
                }
                else
                {
                    Assert.False(cell.Find("BallBox").gameObject.activeSelf);
                    // Border rows and columns are wood; inner agreeing cells take their material
                    // from layer one.
                    Material expected = row == 1 || row == 27 || column == 1 || column == 27 ? tilt.woodMat : one[i] == '1' ? tilt.darkModMat : tilt.lightModMat;
                    Assert.Same(expected, cell.GetComponent<MeshRenderer>().sharedMaterial);
                }
            }
        Assert.InRange(balls, 100, 600);
    }

    [Fact]
    public void HoldingATiltButtonTiltsByStepsShortOfTheLimit()
    {
        Host.Step();
        Host.Mouse = Host.ScreenPoint(Build.Named("TiltRight").transform.position);
        Host.Button(0, true);
        Host.Step();
        // One step with the button held tilts exactly 1 degree.
        Assert.Equal(1f, tilt.transform.localEulerAngles.x, 3);
        Host.Run(0.5f);
        float x = tilt.transform.localEulerAngles.x;
        // After half a second the angle stays in [4, 5), so it stops short of 5.
        Assert.InRange(x, 4f - 1e-3f, 5f - 1e-6f);
        Host.Mouse = Host.ScreenPoint(Build.Named("TiltLeft").transform.position);
        Host.Run(0.5f);
        // Sliding the held pointer onto TiltLeft wraps the angle below zero, to between 355 and
        // 356, which is about -5 to -4.
        Assert.InRange(tilt.transform.localEulerAngles.x, 355f - 1e-6f, 356f + 1e-3f);
        Host.Button(0, false);
    }

    [Fact]
    public void FollowersTrailTheLeadBallAndFlagsTipByTheirBands()
    {
        GameObject balls = Rooms.Make("Balls", tilt.gameObject, Vector3.zero);
        GameObject lead = Rooms.Make("Lead Ball", balls, Vector3.zero, "LeadBall");
        TiltBallController[] followers = Enumerable.Range(0, 3).Select(i => Rooms.Make("Ball " + i, balls, new Vector3(i, 0, 0)).AddComponent<TiltBallController>()).ToArray();
        FlagController[] flags = Enumerable.Range(1, 3).Select(type =>
        {
            FlagController flag = Rooms.Make("Flag " + type, balls, Vector3.zero).AddComponent<FlagController>();
            flag.flagType = type;
            flag.myBall = lead;
            flag.transform.localRotation = Quaternion.Euler(0, 180, 0);
            return flag;
        }).ToArray();
        Host.Step();
        // With the lead at the origin, flag 2 keeps its 180 yaw and flag 3 stands at 90 pitch.
        Assert.Equal(180f, flags[1].transform.localEulerAngles.y, 2);
        Assert.Equal(90f, flags[2].transform.localEulerAngles.x, 2);

        lead.transform.localPosition = new Vector3(0, 0, -0.75f);
        Host.Step();
        // A lead at z = -0.75 pitches flag 1 to 315 and turns flag 2 to 165.
        Assert.Equal(315f, flags[0].transform.localEulerAngles.x, 2);
        Assert.Equal(165f, flags[1].transform.localEulerAngles.y, 2);
        lead.transform.localPosition = new Vector3(0, 0, -5f);
        Host.Run(0.5f);
        Assert.Equal(270f, flags[0].transform.localEulerAngles.x, 2);
        Assert.Equal(30f, flags[1].transform.localEulerAngles.y, 2);
        Assert.Equal(60f, flags[2].transform.localEulerAngles.x, 2);

        // Followers are measured by how far they have moved along -z after half a second: each
        // lies between 0.5 and 2, and no two are equal.
        float[] moved = followers.Select(f => -f.transform.localPosition.z).ToArray();
        Assert.All(moved, m => Assert.InRange(m, 0.5f - 0.02f, 2f + 0.02f));
        Assert.Equal(3, moved.Distinct().Count());
        Host.Run(5f);
        // After five more seconds every follower has reached the lead's z of -5.
        Assert.All(followers, f => Assert.Equal(-5f, f.transform.localPosition.z, 4));
    }
}
