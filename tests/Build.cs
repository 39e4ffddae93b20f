using System.Linq;
using StandIn;
using UnityEngine;
using Xunit;

// Scene parts that several tests share, built as the scenes hold them.
static class Build
{
    // A cradle of five balls tagged Newton; the end balls swing.
    public static NewtonCradle Cradle(Vector3 position)
    {
        GameObject frame = Rooms.Make("Newtons Cradle", null, position);
        NewtonCradle cradle = frame.AddComponent<NewtonCradle>();
        for (int i = 0; i < 5; i++)
            Rooms.Solid(Rooms.Make("Ball " + i, frame, new Vector3((i - 2) * 0.1f, 0, 0), "Newton"), new Vector3(0.1f, 0.1f, 0.1f));
        cradle.leftBall = frame.transform.GetChild(0).gameObject;
        cradle.rightBall = frame.transform.GetChild(4).gameObject;
        cradle.swingAmplitude = 30f;
        cradle.slowAmplitude = 10f;
        cradle.swingSpeed = 1f;
        return cradle;
    }

    public static GameObject Named(string name) => Object.FindObjectsOfType<Transform>().First(t => t.name == name).gameObject;

    // Holds the mouse button down on a screen point for a frame, moves to another and releases.
    public static void Drag(Vector3 from, Vector3 to)
    {
        Host.Mouse = from;
        Host.Button(0, true);
        Host.Step();
        Host.Mouse = to;
        Host.Step();
        Host.Button(0, false);
        Host.Step();
    }

    // The puzzle box, a tenth of full size: fixed rows "Row (r)" of "Cell (c)" and sliding rows
    // "PuzzleBoxRow (9..14)" of "Cells/Cube Cell (0..30)" starting three cells left, each between a
    // left and a right handle. The slide sound sits two levels above the rows.
    public static GeneratePuzzleBox PuzzleBox(Vector3 position)
    {
        GameObject box = Rooms.Make("Puzzle Box", null, position);
        box.transform.localScale = new Vector3(0.1f, 0.1f, 0.1f);
        Rooms.Sound(box, "slide");
        GeneratePuzzleBox generator = box.AddComponent<GeneratePuzzleBox>();
        generator.darkModule = Host.Material("Dark");
        generator.lightModule = Host.Material("Light");
        generator.boilerPlate = Rooms.Make("Boiler Plate", box, Vector3.zero);
        generator.sliderRows = Rooms.Make("Slider Rows", box, Vector3.zero);
        for (int r = 0; r < 25; r++)
        {
            if (r < 9 || r > 14)
            {
                GameObject row = Rooms.Make("Row (" + r + ")", generator.boilerPlate, new Vector3(0, -r, 0));
                for (int c = 0; c < 25; c++)
                    Rooms.Paint(Rooms.Make("Cell (" + c + ")", row, new Vector3(c, 0, 0)));
                continue;
            }
            GameObject sliding = Rooms.Make("PuzzleBoxRow (" + r + ")", generator.sliderRows, new Vector3(-3, -r, 0));
            sliding.AddComponent<PBRowController>().movementSpeed = 4f;
            GameObject cells = Rooms.Make("Cells", sliding, Vector3.zero);
            for (int c = 0; c <= 30; c++)
                Rooms.Paint(Rooms.Make("Cube Cell (" + c + ")", cells, new Vector3(c, 0, 0)));
            foreach (bool left in new[] { true, false })
            {
                GameObject handle = Rooms.Make((left ? "Left" : "Right") + " Handle " + r, box, new Vector3(left ? -6 : 30, -r, 0), "Cabriole");
                Rooms.Solid(handle, new Vector3(1, 0.8f, 1));
                CabrioleHandler cabriole = handle.AddComponent<CabrioleHandler>();
                cabriole.leftHandle = left;
                cabriole.puzzleRowBox = sliding;
            }
        }
        return generator;
    }

    // The tilt table: "QR1/Row (1..27)/Column (1..27)" tiles, each with "BallBox/Flags/Flag (1..3)",
    // and the TiltLeft and TiltRight buttons beside it. Created after the puzzle box, whose Start
    // hands the table its second layer.
    public static TiltGameController TiltTable(Vector3 position, string layer1, string layer3)
    {
        GameObject table = Rooms.Make("Tilt Table", null, position);
        TiltGameController tilt = table.AddComponent<TiltGameController>();
        tilt.String1 = layer1;
        tilt.String3 = layer3;
        tilt.darkModMat = Host.Material("Dark");
        tilt.lightModMat = Host.Material("Light");
        tilt.woodMat = Host.Material("Wood");
        tilt.tiltStep = 1f;
        tilt.maxTilt = 5f;
        tilt.QR1 = Rooms.Make("QR1", table, Vector3.zero);
        for (int row = 1; row <= 27; row++)
        {
            GameObject line = Rooms.Make("Row (" + row + ")", tilt.QR1, new Vector3(0, 0, (14 - row) * 0.05f));
            for (int column = 1; column <= 27; column++)
            {
                GameObject cell = Rooms.Make("Column (" + column + ")", line, new Vector3((column - 14) * 0.05f, 0, 0));
                Rooms.Paint(cell);
                GameObject flags = Rooms.Make("Flags", Rooms.Make("BallBox", cell, Vector3.zero), Vector3.zero);
                for (int flag = 1; flag <= 3; flag++)
                    Rooms.Paint(Rooms.Make("Flag (" + flag + ")", flags, Vector3.zero));
            }
        }
        foreach (string side in new[] { "TiltLeft", "TiltRight" })
            Rooms.Solid(Rooms.Make(side, null, position + new Vector3(side == "TiltLeft" ? -1 : 1, 0, -1)), new Vector3(0.3f, 0.3f, 0.3f));
        return tilt;
    }

    // A 27 by 27 source of cubes "Row (1..27)/Column (1..27)", as the capture cameras film.
    public static void SourceGrid(GameObject parent, string name)
    {
        GameObject rows = Rooms.Make(name, parent, Vector3.zero);
        for (int i = 1; i <= 27; i++)
        {
            GameObject row = Rooms.Make("Row (" + i + ")", rows, Vector3.zero);
            for (int j = 1; j <= 27; j++)
                Rooms.Paint(Rooms.Make("Column (" + j + ")", row, Vector3.zero));
        }
    }

    // Reads a source grid back, row 27 column 27 first, as the painters index it; the outer ring
    // must show the edge material.
    public static string ReadGrid(Transform grid, Material dark, Material edge)
    {
        char[] picture = new char[27 * 27];
        for (int i = 1; i <= 27; i++)
            for (int j = 1; j <= 27; j++)
            {
                Material shown = grid.Find("Row (" + i + ")/Column (" + j + ")").GetComponent<MeshRenderer>().sharedMaterial;
                Assert.True(i % 26 != 1 && j % 26 != 1 || shown == edge);
                picture[(27 - i) * 27 + 27 - j] = shown == dark ? '1' : '0';
            }
        return new string(picture);
    }

    // The layer that the puzzle box handed to the tilt table, read back.
    public static string HandedOver(TiltGameController tilt) =>
        QrReader.Read((string)typeof(TiltGameController).GetField("QRString2", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(tilt));
}
