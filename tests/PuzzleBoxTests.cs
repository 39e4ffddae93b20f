/*
 * Checks the puzzle box in a scene seeded with 9. The QR picture is painted across fixed plate
 * rows and six sliding rows, and the row shifts are passed to the tilt table. Handle clicks slide
 * one row between its caps, and keypad 9 takes the box code. The tilt table is built with "ONE"
 * and "THREE", and Build.HandedOver reads what it was given.
 */
using System.Linq;
using StandIn;
using UnityEngine;
using Xunit;

// Job 6: the puzzle box, its handles clicked through the camera.
public class PuzzleBoxTests
{
    readonly GeneratePuzzleBox box;
    readonly TiltGameController tilt;

    public PuzzleBoxTests()
    {
        Host.NewScene(seed: 9);
        Rooms.CameraRig(new Vector3(1.2f, 1.2f, -4));
        Rooms.QRManager();
        box = Build.PuzzleBox(new Vector3(0, 2.5f, 0));
        tilt = Build.TiltTable(new Vector3(0, 0, 6), "ONE", "THREE");
    }

    Transform SlidingRow(int r) => box.sliderRows.transform.Find("PuzzleBoxRow (" + r + ")");

    [Fact]
    public void TheCodeIsPaintedWithShiftedRowsAndTheShiftsGoToTheTiltTable()
    {
        Host.Step();
        string shifts = Build.HandedOver(tilt);
        // The shifts come as six letter and digit pairs, as in "A3.B1.C6.D2.E5.F4", so the k-th
        // digit sits at index 3 * k + 1.
        Assert.Matches(@"^A[1-6]\.B[1-6]\.C[1-6]\.D[1-6]\.E[1-6]\.F[1-6]$", shifts);
        char[] picture = new char[625];
        for (int r = 0; r < 25; r++)
            for (int c = 0; c < 25; c++)
            {
                // Rows 9 to 14 slide, and row r takes its shift from pair 14 - r: row 14 reads the
                // A digit at index 1, and row 9 the F digit at index 16. With a shift of 3, column
                // 0 is read from Cube Cell (3).
                Transform cell = r < 9 || r > 14
                    ? box.boilerPlate.transform.Find("Row (" + r + ")/Cell (" + c + ")")
                    : SlidingRow(r).Find("Cells/Cube Cell (" + (c + shifts[(14 - r) * 3 + 1] - '0') + ")");
                picture[r * 25 + c] = cell.GetComponent<MeshRenderer>().sharedMaterial == box.darkModule ? '1' : '0';
            }
        Assert.Equal("DIRTY DOOR: " + box.GetCode(), QrReader.Read(new string(picture), 25));
    }

    [Fact]
    public void AHandleSlidesItsRowOneCellAndNeverPastItsCaps()
    {
        Host.Step();
        Transform row = SlidingRow(11);
        GameObject left = GameObject.FindGameObjectsWithTag("Cabriole").First(h => h.name == "Left Handle 11");
        GameObject right = GameObject.FindGameObjectsWithTag("Cabriole").First(h => h.name == "Right Handle 11");
        Host.Click(left);
        Host.Run(0.5f);
        // The handles of row 11 move only that row: one left click gives x -2 and one sound,
        // further left clicks stop at 0, right clicks stop at -6, and row 12 stays at -3.
        Assert.Equal(-2f, row.localPosition.x);
        Assert.Equal(1, box.GetComponent<AudioSource>().plays);
        for (int i = 0; i < 4; i++)
        {
            Host.Click(left);
            Host.Run(0.5f);
        }
        Assert.Equal(0f, row.localPosition.x);
        for (int i = 0; i < 8; i++)
        {
            Host.Click(right);
            Host.Run(0.5f);
        }
        Assert.Equal(-6f, row.localPosition.x);
        Assert.Equal(-3f, SlidingRow(12).localPosition.x);
    }

    [Fact]
    public void KeypadNineTakesTheBoxCode()
    {
        DoorController door = Rooms.Door("Dirty Door", new Vector3(-3, 1.2f, 5));
        KeyPadController keypad = Rooms.KeyPad(9, door.gameObject, new Vector3(-1, 1.2f, -2));
        Host.Step();
        // Each code digit is pressed in turn, then E.
        foreach (char key in box.GetCode() + "E")
            Host.Click(keypad.transform.Find("Button " + key).gameObject);
        Assert.Same(keypad.success, keypad.GetComponent<AudioSource>().clip);
        Assert.True(door.IsUnlocked());
    }
}
