/*
 * Builds a 9 by 9 jigsaw in which each upright piece shows a 3 by 3 block of modules, with a
 * camera rig facing it from x = -1. Generation locks about half the pieces in place and lays the
 * rest out loose from topLeft. The tests drag pieces with the mouse through Build.Drag and check
 * the decoded picture, snapping by distance with the place and wrong sounds, and the Solver and
 * Perfection achievements. They also check that locked pieces and presses outside the area are
 * ignored and that the arrow button drops a held piece.
 */
using System.Linq;
using StandIn;
using UnityEngine;
using Xunit;

// Job 4: the jigsaw in area 5, pieces dragged with the mouse.
public class JigsawTests
{
    /// <summary>
    /// The index m of a module name is its place in reading order within a piece; the decoding test
    /// maps it to picture coordinates.
    /// </summary>
    static readonly string[] Modules = { "TopLeft", "TopMiddle", "TopRight", "MiddleLeft", "MiddleMiddle", "MiddleRight", "BottomLeft", "BottomMiddle", "BottomRight" };
    readonly Rooms.Rig rig;
    readonly GenerateJigsaw jigsaw;
    readonly JigsawController[] pieces = new JigsawController[81];

    // The board stands upright at x = 2 facing the camera, piece (row, column) at y = -1 + (5 - row) * 0.3
    // and z = (column - 5) * 0.3; loose pieces are laid out from topLeft.
    public JigsawTests()
    {
        Host.NewScene(seed: 4);
        rig = Rooms.CameraRig(new Vector3(-1, -1, 0));
        rig.camera.transform.rotation = Quaternion.Euler(0, 90, 0);
        Build.Cradle(new Vector3(0, -1, -3));
        Rooms.QRManager();
        GameObject frame = Rooms.Make("Jigsaw", null, Vector3.zero);
        Rooms.Sound(frame);
        jigsaw = frame.AddComponent<GenerateJigsaw>();
        jigsaw.select = Host.Clip("select");
        jigsaw.place = Host.Clip("place");
        jigsaw.wrong = Host.Clip("wrong");
        jigsaw.whiteModule = Host.Material("White");
        jigsaw.blackModule = Host.Material("Black");
        jigsaw.stretchX = 0.3f;
        jigsaw.stretchY = 0.3f;
        jigsaw.snapThreshold = 0.1f;
        jigsaw.liftDistance = 0.2f;
        // Half the pieces start completed, and the first test accepts 20 to 60 loose pieces out of
        // 81.
        jigsaw.percentPrecompleted = 0.5f;
        jigsaw.topLeft = Rooms.Make("Top Left", frame, new Vector3(2, -2.4f, -4f));
        jigsaw.Jigsaw9x9 = Rooms.Make("Jigsaw9x9", frame, Vector3.zero);
        for (int col = 1; col <= 9; col++)
        {
            GameObject column = Rooms.Make("Column " + col, jigsaw.Jigsaw9x9, Vector3.zero);
            for (int row = 1; row <= 9; row++)
            {
                GameObject piece = Rooms.Make("Piece " + row + "." + col, column, new Vector3(2, -1 + (5 - row) * 0.3f, (col - 5) * 0.3f), "Jigsaw");
                Rooms.Solid(piece, new Vector3(0.05f, 0.3f, 0.3f));
                // Pieces are stored row-major, at (row - 1) * 9 + column - 1.
                JigsawController controller = pieces[(row - 1) * 9 + col - 1] = piece.AddComponent<JigsawController>();
                controller.myRow = row;
                controller.myCol = col;
                GameObject layer = Rooms.Make("ModuleLayer", piece, Vector3.zero);
                foreach (string module in Modules)
                    Rooms.Paint(Rooms.Make(module, layer, Vector3.zero));
            }
        }
    }

    Vector3 Screen(Vector3 world) => Host.ScreenPoint(world);

    /// <summary>
    /// The drag target is the correct position moved liftDistance toward the camera.
    /// </summary>
    Vector3 Home(JigsawController piece) => piece.GetCorrectPos() + new Vector3(-jigsaw.liftDistance, 0, 0);

    [Fact]
    public void PiecesDraggedHomeSnapAndTheWholePictureGivesSolverAndPerfection()
    {
        Host.Step();
        char[] picture = new char[27 * 27];
        foreach (JigsawController piece in pieces)
            for (int m = 0; m < 9; m++)
            {
                // A piece's module m lands at picture row (myRow - 1) * 3 + 2 - m / 3 and column
                // (myCol - 1) * 3 + m % 3. For example, TopLeft of the piece at row 1, column 2
                // goes to row 2, column 3.
                int row = (piece.myRow - 1) * 3 + 2 - m / 3, column = (piece.myCol - 1) * 3 + m % 3;
                bool black = piece.transform.Find("ModuleLayer/" + Modules[m]).GetComponent<MeshRenderer>().sharedMaterial == jigsaw.blackModule;
                picture[row * 27 + column] = black ? '1' : '0';
            }
        Assert.Equal("BLUE DOOR: " + jigsaw.GetCode(), QrReader.Read(new string(picture)));
        JigsawController[] loose = pieces.Where(p => !p.IsLocked()).ToArray();
        Assert.InRange(loose.Length, 20, 60);
        // No two loose pieces may start at the same position.
        Assert.Equal(loose.Length, loose.Select(p => p.transform.position).Distinct().Count());
        Assert.All(pieces.Where(p => p.IsLocked()), p => Assert.True(p.transform.position == p.GetCorrectPos()));

        foreach (JigsawController piece in loose)
        {
            // Every loose piece dropped at its target must lock at exactly its correct position
            // and play the place clip. Once all are placed, with no misses, both achievements are
            // stored.
            Build.Drag(Screen(piece.transform.position), Screen(Home(piece)));
            Assert.True(piece.IsLocked() && piece.transform.position == piece.GetCorrectPos());
            Assert.Same(jigsaw.place, jigsaw.GetComponent<AudioSource>().clip);
        }
        Assert.Contains("JigsawSolver", Steamworks.SteamUserStats.storedAchievements);
        Assert.Contains("JigsawPerfection", Steamworks.SteamUserStats.storedAchievements);
    }

    [Fact]
    public void APieceDroppedBeyondTheSnapDistanceGoesBackAndPerfectionIsLost()
    {
        Host.Step();
        JigsawController[] loose = pieces.Where(p => !p.IsLocked()).ToArray();
        JigsawController first = loose[0];
        Vector3 start = first.transform.position;
        // An offset of 0.12 is beyond the 0.1 snap threshold, so the piece returns to its start
        // unlocked and the wrong clip plays.
        Build.Drag(Screen(start), Screen(Home(first) + new Vector3(0, 0.12f, 0)));
        Assert.True(first.transform.position == start);
        Assert.False(first.IsLocked());
        Assert.Same(jigsaw.wrong, jigsaw.GetComponent<AudioSource>().clip);

        // An offset of 0.08 is within the threshold, so every piece locks; Solver is still given,
        // but the earlier miss withholds Perfection.
        foreach (JigsawController piece in loose)
            Build.Drag(Screen(piece.transform.position), Screen(Home(piece) + new Vector3(0, 0.08f, 0)));
        Assert.All(pieces, p => Assert.True(p.IsLocked()));
        Assert.Contains("JigsawSolver", Steamworks.SteamUserStats.storedAchievements);
        Assert.DoesNotContain("JigsawPerfection", Steamworks.SteamUserStats.storedAchievements);
    }

    [Fact]
    public void LockedPiecesStayAndPressesOutsideAreaFiveDoNothing()
    {
        Host.Step();
        JigsawController locked = pieces.First(p => p.IsLocked()), free = pieces.First(p => !p.IsLocked());
        // Dragging a locked piece 0.6 up must leave it at its correct position.
        Build.Drag(Screen(locked.transform.position), Screen(locked.transform.position + new Vector3(0, 0.6f, 0)));
        Assert.True(locked.transform.position == locked.GetCorrectPos());

        // With the camera moved to y = 1, outside the jigsaw's area, a press over a loose piece
        // must not pick it up.
        rig.camera.transform.position = new Vector3(-1, 1, 0);
        Host.Step();
        Vector3 start = free.transform.position;
        Host.Mouse = Screen(start);
        Host.Button(0, true);
        Host.Step();
        Assert.False(free.IsMoving());
        Host.Button(0, false);
        Host.Step();
    }

    [Fact]
    public void TheArrowButtonsDropAHeldPiece()
    {
        Host.Step();
        JigsawController free = pieces.First(p => !p.IsLocked());
        Vector3 start = free.transform.position;
        Host.Mouse = Screen(start);
        Host.Button(0, true);
        Host.Step();
        Assert.True(free.IsMoving());
        // Pressing the left arrow while holding a piece must drop it back at its start.
        rig.cameraController.StartLeftButton();
        Assert.False(free.IsMoving());
        Assert.True(free.transform.position == start);
    }
}
