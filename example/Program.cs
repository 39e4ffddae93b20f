using System;
using System.Linq;
using StandIn;
using UnityEngine;

// The memory wall room, run as Unity would run its scene: the wall shows the red door's code as a
// QR code; typing the code on keypad 6 sets the door ajar, and a click then opens it.
public static class Program
{
    public static void Main(string[] args)
    {
        Host.NewScene(seed: 6);
        Rooms.Rig rig = Rooms.CameraRig(new Vector3(0, 1.2f, 0));
        Rooms.QRManager();
        QRMemoryGame wall = Rooms.MemoryWall(new Vector3(0, 1.6f, 5), percentShowing: 100);
        DoorController door = Rooms.Door("Red Door", new Vector3(-3.5f, 1.2f, 5));
        KeyPadController keypad = Rooms.KeyPad(6, door.gameObject, new Vector3(2.2f, 1.2f, 4.9f));
        Host.Run(0.5f);

        Console.WriteLine("The memory wall:");
        foreach (string row in Rooms.WallRows(wall))
            Console.WriteLine("  " + string.Concat(row.Select(m => m == '1' ? "██" : "  ")) + "  ");
        Console.Write("Code for the red door: ");
        string code = args.Length > 0 ? args[0] : Console.ReadLine() ?? "";
        if (args.Length > 0)
            Console.WriteLine(code);

        foreach (char digit in code.Where(char.IsDigit))
            Host.Click(keypad.transform.Find("Button " + digit).gameObject);
        Host.Click(keypad.transform.Find("Button E").gameObject);
        AudioSource beep = keypad.GetComponent<AudioSource>();
        Console.WriteLine("Keypad screen: " + keypad.transform.Find("Screen").GetComponent<TMPro.TMP_Text>().text);
        Console.WriteLine("Enter played " + (beep.clip == keypad.success ? "success" : "fail"));
        Host.Run(1f);

        Host.Click(door.gameObject);
        while (rig.cameraController.IsPanning())
            Host.Step();
        Host.Click(door.gameObject);
        Host.Run(3f);
        // A door that has swung fully open turns its collider off.
        bool opened = !door.GetComponent<BoxCollider>().enabled;
        Console.WriteLine(opened ? "The red door swung open." : "The red door rattled and stayed shut.");
    }
}
