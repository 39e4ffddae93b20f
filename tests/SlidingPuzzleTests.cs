/*
 * Builds the 3 by 3 sliding puzzle by hand and plays it through the camera. Each tile carries a 9
 * by 9 grid of modules and is wired into SlidingPuzzle's fields by its name. The tests decode the
 * picture the tiles carry and slide a tile next to the gap. They also check that a far tile, or a
 * second tap during a slide, is refused, that the hover outline is coloured, and that
 * TilePuzzleSolver is awarded when the board is back in order. Gap and Next find tiles by their
 * world distance to the puzzle's gap.
 */
using System.Linq;
using EPOOutline;
using StandIn;
using UnityEngine;
using Xunit;

// Job 3: the sliding tiles on the grey stand, clicked through the camera.
public class SlidingPuzzleTests
{
    /// <summary>
    /// Tile i is named Columns[i / 3] + Rows[i % 3], so tile 0 is "TL", tile 4 "MM" and tile 6
    /// "BL".
    /// </summary>
    const string Columns = "TMB", Rows = "LMR";
    readonly SlidingPuzzle puzzle;
    readonly GameObject[] tiles = new GameObject[9];
    readonly Vector3[] starts = new Vector3[9];

    // A board lying flat, scaled so that tiles a third of a unit apart stand 0.15 apart; the gap
    // starts beside tile BL.
    public SlidingPuzzleTests()
    {
        Host.NewScene();
        Rooms.CameraRig(new Vector3(0, 1.6f, -0.6f)).camera.transform.rotation = Quaternion.Euler(40, 0, 0);
        Rooms.QRManager();
        GameObject board = Rooms.Make("Sliding Puzzle", null, new Vector3(0, 1, 0));
        board.transform.localScale = new Vector3(0.45f, 0.45f, 0.45f);
        puzzle = board.AddComponent<SlidingPuzzle>();
        Rooms.Sound(board);
        puzzle.slide = Host.Clip("slide");
        puzzle.fail = Host.Clip("fail");
        puzzle.DarkModule = Host.Material("Dark");
        puzzle.LightModule = Host.Material("Light");
        puzzle.edgeModule = Host.Material("Edge");
        // The start gap at local (2/3, 0, -1/3) lies one step past BL, whose start is (1/3, 0,
        // -1/3).
        puzzle.startGap = Rooms.Make("Start Gap", board, new Vector3(2f / 3, 0, -1f / 3));
        for (int i = 0; i < 9; i++)
        {
            string name = "" + Columns[i / 3] + Rows[i % 3];
            // Starts span -1/3 to 1/3, on x by i / 3 and on z by i % 3; tile 5 starts at (0, 0,
            // 1/3).
            starts[i] = new Vector3((i / 3 - 1) / 3f, 0, (i % 3 - 1) / 3f);
            GameObject tile = tiles[i] = Rooms.Make(name, board, starts[i], "SlideTile");
            Rooms.Solid(tile, new Vector3(0.3f, 0.05f, 0.3f));
            tile.AddComponent<Outlinable>();
            tile.AddComponent<SliderTile>().SliderPuzzle = board;
            tile.GetComponent<SliderTile>().targetThreshold = 0.01f;
            tile.AddComponent<SliderTileQR>();
            for (int r = 1; r <= 9; r++)
            {
                GameObject row = Rooms.Make("Row (" + r + ")", tile, Vector3.zero);
                for (int c = 1; c <= 9; c++)
                    Rooms.Paint(Rooms.Make("Col (" + c + ")", row, Vector3.zero));
            }
            // Reflection sets the public field that has the tile's name, so "BL" goes to the BL
            // field.
            typeof(SlidingPuzzle).GetField(name).SetValue(puzzle, tile);
        }
    }

    float Gap(GameObject tile) => Vector3.Distance(puzzle.GetGapPosition(), tile.transform.position);

    /// <summary>
    /// A neighbour of the gap stands 0.15 away in world space, so the first tile between 0.1 and
    /// 0.2 away is one that can slide.
    /// </summary>
    GameObject Next => tiles.First(t => Gap(t) > 0.1f && Gap(t) < 0.2f);

    // The 27 by 27 picture read off the tiles as first placed: dark modules are '1'.
    string Picture()
    {
        char[] picture = new char[27 * 27];
        for (int i = 0; i < picture.Length; i++)
        {
            int row = i / 27, column = i % 27;
            // Tiles are taken by array index, not by where they now stand. Row 10, column 20 comes
            // from tile 2 * 3 + 1 = 7 ("BM"), module Row (2)/Col (3).
            Transform module = tiles[column / 9 * 3 + row / 9].transform.Find("Row (" + (row % 9 + 1) + ")/Col (" + (column % 9 + 1) + ")");
            picture[i] = module.GetComponent<MeshRenderer>().sharedMaterial == puzzle.DarkModule ? '1' : '0';
        }
        return new string(picture);
    }

    [Fact]
    public void ATileBesideTheGapSlidesIntoItAndAFarOnePlaysFail()
    {
        Host.Step();
        Assert.Equal("GREY STAND: " + puzzle.GetCode(), QrReader.Read(Picture()));
        // Module Row (1)/Col (5) of tile 0 shows the edge material rather than a dark or light
        // one.
        Assert.Same(puzzle.edgeModule, tiles[0].transform.Find("Row (1)/Col (5)").GetComponent<MeshRenderer>().sharedMaterial);
        // After the first step the tiles are no longer all at their starts, so the board has been
        // shuffled.
        Assert.NotEqual(Enumerable.Range(0, 9).Select(i => starts[i]), tiles.Select(t => t.transform.localPosition));

        // The far tile is over 0.25 from both the gap and the near tile, so a diagonal neighbour
        // at about 0.21 does not qualify.
        GameObject near = Next, far = tiles.First(t => Gap(t) > 0.25f && Vector3.Distance(t.transform.position, near.transform.position) > 0.25f);
        Vector3 gap = puzzle.GetGapPosition(), from = near.transform.position, farFrom = far.transform.position;
        Host.Click(near);
        Assert.Same(puzzle.slide, puzzle.GetComponent<AudioSource>().clip);
        Host.Run(0.5f);
        // Exact equality holds here: the tile lands on the old gap, and the gap moves to where the
        // tile was.
        Assert.True(near.transform.position == gap);
        Assert.True(puzzle.GetGapPosition() == from);
        Host.Click(far);
        Host.Run(0.5f);
        Assert.True(far.transform.position == farFrom);
        Assert.Same(puzzle.fail, puzzle.GetComponent<AudioSource>().clip);
    }

    [Fact]
    public void ASecondTileWaitsForTheSlideToEnd()
    {
        Host.Step();
        GameObject first = Next;
        Vector3 from = first.transform.position;
        first.GetComponent<SliderTile>().TappedMe();
        // The second tile stands within 0.2 of the first tile's old place, so it will border the
        // gap once the slide ends. Tapped while the first tile is still moving, it must not move.
        GameObject second = tiles.First(t => t != first && Vector3.Distance(from, t.transform.position) < 0.2f);
        Vector3 secondFrom = second.transform.position;
        second.GetComponent<SliderTile>().TappedMe();
        Host.Run(0.5f);
        Assert.True(second.transform.position == secondFrom);
    }

    [Fact]
    public void HoverShowsGreenForATileThatCanSlideAndRedOtherwise()
    {
        Host.Step();
        GameObject near = Next, far = tiles.First(t => Gap(t) > 0.25f);
        // Pointing the mouse at a tile that can slide outlines it green. Moving to a far tile
        // turns the near outline off and shows red on the far one.
        Host.Mouse = Host.ScreenPoint(near.transform.position);
        Host.Step();
        Assert.True(near.GetComponent<Outlinable>().enabled);
        Assert.Equal(Color.green, near.GetComponent<Outlinable>().OutlineParameters.Color);
        Host.Mouse = Host.ScreenPoint(far.transform.position);
        Host.Step();
        Assert.False(near.GetComponent<Outlinable>().enabled);
        Assert.Equal(Color.red, far.GetComponent<Outlinable>().OutlineParameters.Color);
    }

    // The last move of a solved board, then boards at a common offset and one tile out.
    [Fact]
    public void TilesBackAtTheirStartOrAllAtOneOffsetAreSolved()
    {
        Host.Step();
        for (int i = 0; i < 9; i++)
            tiles[i].transform.localPosition = starts[i];
        // With every tile back at its start, BL is moved to the start gap and the gap is set to
        // BL's start, so clicking BL makes the final move.
        GameObject bl = tiles[6];
        puzzle.SetGapPosition(bl.transform.position);
        bl.transform.position = puzzle.startGap.transform.position;
        Host.Click(bl);
        Host.Run(0.5f);
        Assert.Contains("TilePuzzleSolver", Steamworks.SteamUserStats.storedAchievements);

        // ResetAllStats(true) clears the award so that the next check starts empty.
        Steamworks.SteamUserStats.ResetAllStats(true);
        for (int i = 0; i < 9; i++)
            tiles[i].transform.localPosition = starts[i] + new Vector3(-1f / 3, 0, 1f / 3);
        puzzle.CheckAchievement();
        Assert.Contains("TilePuzzleSolver", Steamworks.SteamUserStats.storedAchievements);

        Steamworks.SteamUserStats.ResetAllStats(true);
        // Moving only the centre tile back breaks the common offset, so no award is given.
        tiles[4].transform.localPosition = starts[4];
        puzzle.CheckAchievement();
        Assert.Empty(Steamworks.SteamUserStats.storedAchievements);
    }
}
