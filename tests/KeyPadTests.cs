/*
 * Sets up a camera rig, a red door and a six-digit keypad tied to that door, then clicks keypad
 * buttons through the camera. The tests cover a memory wall's code opening the door, wrong and
 * empty entries failing, screen length and clearing, and keypads 7 and 8 matching their own
 * puzzles' codes.
 */
using EPOOutline;
using StandIn;
using TMPro;
using UnityEngine;
using Xunit;

// Job 2: keypads, clicked through the camera.
public class KeyPadTests
{
    readonly Rooms.Rig rig;
    readonly DoorController door;
    readonly KeyPadController keypad;

    public KeyPadTests()
    {
        Host.NewScene();
        rig = Rooms.CameraRig(new Vector3(0, 1.2f, 0));
        Rooms.QRManager();
        door = Rooms.Door("Red Door", new Vector3(-3, 1.2f, 5));
        // The keypad's number selects which puzzle's code it accepts.
        keypad = Rooms.KeyPad(6, door.gameObject, new Vector3(0, 1.2f, 2));
    }

    /// <summary>
    /// Clicks the child named "Button " plus each character; digits type, 'E' enters and 'C' clears
    /// one digit.
    /// </summary>
    void Type(string keys)
    {
        foreach (char key in keys)
            Host.Click(keypad.transform.Find("Button " + key).gameObject);
    }

    string Screen => keypad.transform.Find("Screen").GetComponent<TMP_Text>().text;

    AudioClip Played => keypad.GetComponent<AudioSource>().clip;

    [Fact]
    public void TheRightCodeSetsTheDoorAjar()
    {
        QRMemoryGame memory = Rooms.MemoryWall(new Vector3(0, 1.6f, 8), 0);
        Host.Step();
        Type(memory.GetCode().ToString());
        Assert.Equal(memory.GetCode().ToString(), Screen);
        Type("E");
        Assert.Same(keypad.success, Played);
        Assert.True(door.IsUnlocked());
        Assert.Equal(Color.green, door.GetComponent<Outlinable>().OutlineParameters.Color);
    }

    [Fact]
    public void AWrongOrEmptyCodeFailsAndOpensNothing()
    {
        Rooms.MemoryWall(new Vector3(0, 1.6f, 8), 0);
        Host.Step();
        Type("E");
        Assert.Same(keypad.fail, Played);
        Type("12E");
        Assert.Same(keypad.fail, Played);
        Assert.False(door.IsUnlocked());
    }

    [Fact]
    public void TheScreenHoldsSixDigitsAndClearDeletesOne()
    {
        Host.Step();
        // An empty screen shows "0" and a leading 0 is ignored. A seventh digit is dropped with
        // the full clip, and each C removes the last digit until the screen is back at "0".
        Assert.Equal("0", Screen);
        Type("0");
        Assert.Equal("0", Screen);
        Type("1234567");
        Assert.Equal("123456", Screen);
        Assert.Same(keypad.full, Played);
        Type("CC");
        Assert.Equal("1234", Screen);
        Type("CCCC");
        Assert.Equal("0", Screen);
        Assert.Same(keypad.clear, Played);
    }

    // Keypads 7 and 8 read the codes of the carousel mats and the jigsaw; those puzzles stay idle here.
    [Fact]
    public void EachDoorKeypadTakesItsOwnPuzzlesCode()
    {
        QRMatGenerator mats = Rooms.Make("Mats", null, Vector3.zero).AddComponent<QRMatGenerator>();
        GenerateJigsaw jigsaw = Rooms.Make("Jigsaw", null, Vector3.zero).AddComponent<GenerateJigsaw>();
        // Both puzzles are disabled so only their codes are used.
        mats.enabled = jigsaw.enabled = false;
        keypad.keyPadNum = 7;
        Host.Step();
        // Keypad 7 must reject the jigsaw's code and accept the mats' code, and keypad 8 must then
        // accept the jigsaw's. Six C presses clear the screen before each new code.
        Type(jigsaw.GetCode() + "E");
        Assert.Same(keypad.fail, Played);
        Type("CCCCCC" + mats.GetCode() + "E");
        Assert.Same(keypad.success, Played);
        keypad.keyPadNum = 8;
        Type("CCCCCC" + jigsaw.GetCode() + "E");
        Assert.Same(keypad.success, Played);
        Assert.True(door.IsUnlocked());
    }
}
