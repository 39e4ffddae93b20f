using EPOOutline;
using StandIn;
using TMPro;
using UnityEngine;
using UnityEngine.Video;

// Builds parts of the game's rooms as their scenes hold them: the names, tags, children and
// inspector values that the scripts look up. Unity would load these from the scene file.
public static class Rooms
{
    public sealed class Rig
    {
        public GameObject camera;
        public CameraController cameraController;
        public SceneController scene;
        public MusicController music;
        public SteamAchievements achievements;
    }

    public static GameObject Make(string name, GameObject parent, Vector3 localPosition, string tag = "Untagged")
    {
        GameObject made = parent == null ? new GameObject(name) : Host.Child(parent, name, localPosition);
        if (parent == null)
            made.transform.position = localPosition;
        made.tag = tag;
        return made;
    }

    public static BoxCollider Solid(GameObject target, Vector3 size)
    {
        BoxCollider box = target.AddComponent<BoxCollider>();
        box.size = size;
        return box;
    }

    public static AudioSource Sound(GameObject target, string clip = null)
    {
        AudioSource source = target.AddComponent<AudioSource>();
        if (clip != null)
            source.clip = Host.Clip(clip);
        return source;
    }

    public static MeshRenderer Paint(GameObject target, Material material = null)
    {
        MeshRenderer renderer = target.AddComponent<MeshRenderer>();
        renderer.sharedMaterial = material;
        return renderer;
    }

    // The player's camera at a standing point, with the scene and music controllers, the
    // achievements, and what the camera controller looks up. Created in the scene's script order:
    // the scene controller's Start picks the music that the music controller's Start fades in.
    public static Rig CameraRig(Vector3 position, float trackSeconds = 60f)
    {
        Rig rig = new Rig();
        rig.camera = Make("Main Camera", null, position, "MainCamera");
        rig.camera.AddComponent<Camera>();

        GameObject control = Make("SceneController", null, Vector3.zero);
        rig.scene = control.AddComponent<SceneController>();
        rig.scene.sceneCamera = rig.camera;
        rig.scene.UICamera = Make("UI Camera", control, Vector3.zero);
        rig.scene.ridingCamera = Make("Riding Camera", control, Vector3.zero);
        rig.scene.ridingCamera.AddComponent<Camera>().enabled = false;
        rig.scene.securityCamera = Make("Security Camera", control, Vector3.zero);
        rig.scene.MainMenu = Make("Main Menu", control, Vector3.zero);
        rig.scene.MainMenu.SetActive(false);
        rig.scene.menuButton = Make("Menu Button", control, Vector3.zero);
        rig.scene.CongratulationsPanel = Make("Congratulations", control, Vector3.zero);
        rig.scene.chillVideo = Make("Chill Video", control, Vector3.zero).AddComponent<VideoPlayer>();
        rig.scene.jigsawVideo = Make("Jigsaw Video", control, Vector3.zero).AddComponent<VideoPlayer>();

        GameObject music = Make("Music", null, Vector3.zero);
        rig.music = music.AddComponent<MusicController>();
        rig.music.fadeInSpeed = 1f;
        rig.music.fadeOutSpeed = 1f;
        rig.music.ancientAS = Sound(Make("Ancient", music, Vector3.zero));
        rig.music.circusAS = Sound(Make("Circus", music, Vector3.zero));
        rig.music.videoRoomAS = Sound(Make("Video Room", music, Vector3.zero));
        rig.music.stairsAS = Sound(Make("Stairs", music, Vector3.zero));
        rig.music.corridorAS = Sound(Make("Corridor", music, Vector3.zero));
        rig.music.storeroomAS = Sound(Make("Storeroom", music, Vector3.zero));
        rig.music.boilerRoomAS = Sound(Make("Boiler Room", music, Vector3.zero));
        rig.music.lobbyAS = Sound(Make("Lobby", music, Vector3.zero));
        rig.music.boilerAmbiance = Sound(Make("Boiler Ambiance", music, Vector3.zero));
        rig.music.boilerAmbiance.clip = Host.Clip("boiler ambiance", 600f);
        rig.music.room1Clip1 = Host.Clip("room1 track1", trackSeconds);
        rig.music.room1Clip2 = Host.Clip("room1 track2", trackSeconds);
        rig.music.room2Clip1 = Host.Clip("room2 track1", trackSeconds);
        rig.music.room2Clip2 = Host.Clip("room2 track2", trackSeconds);
        rig.music.room3Clip1 = Host.Clip("room3 track1", trackSeconds);
        rig.music.room4Clip1 = Host.Clip("room4 track1", trackSeconds);
        rig.music.room5Clip1 = Host.Clip("room5 track1", trackSeconds);
        rig.music.room5Clip2 = Host.Clip("room5 track2", trackSeconds);
        rig.music.room6Clip1 = Host.Clip("room6 track1", trackSeconds);
        rig.music.room6Clip2 = Host.Clip("room6 track2", trackSeconds);
        rig.music.room7Clip1 = Host.Clip("room7 track1", trackSeconds);
        rig.music.room7Clip2 = Host.Clip("room7 track2", trackSeconds);
        rig.music.room8Clip1 = Host.Clip("room8 track1", trackSeconds);

        rig.achievements = Make("Steam", null, Vector3.zero).AddComponent<SteamAchievements>();

        rig.cameraController = rig.camera.AddComponent<CameraController>();
        rig.cameraController.minFieldOfView = 20f;
        rig.cameraController.maxFieldOfView = 80f;
        rig.cameraController.mouseScrollSensitivity = 100f;
        rig.cameraController.forwardsDetection = rig.camera.AddComponent<ForwardsDetection>();
        rig.cameraController.backwardsDetection = rig.camera.AddComponent<BackwardsDetection>();
        rig.cameraController.staircaseIcon = Make("Staircase Icon", control, Vector3.zero);
        rig.cameraController.videoRoomExit1 = Make("Video Room Exit 1", control, Vector3.zero);
        rig.cameraController.videoRoomExit2 = Make("Video Room Exit 2", control, Vector3.zero);
        rig.cameraController.videoRoomExit3 = Make("Video Room Exit 3", control, Vector3.zero);
        rig.cameraController.videoRoomExit1.AddComponent<Outlinable>();
        rig.cameraController.videoRoomExit2.AddComponent<Outlinable>();
        rig.cameraController.videoRoomExit3.AddComponent<Outlinable>();
        return rig;
    }

    public static PopulateQR QRManager(string level = "Q", int mask = 2)
    {
        PopulateQR qr = Make("QRManager", null, Vector3.zero, "QRManager").AddComponent<PopulateQR>();
        qr.errorCorrectionLevel = level;
        qr.tryMask = mask;
        return qr;
    }

    // A keypad facing -z: buttons "Button 0".."Button 9", "Button C", "Button E" in front of its
    // face, the "Screen" text, and the four lights beside it under a common parent.
    public static KeyPadController KeyPad(int number, GameObject actionObject, Vector3 position)
    {
        GameObject panel = Make("KeyPad Panel " + number, null, position);
        foreach (string light in new[] { "GreenGlow", "RedGlow", "GreenOff", "RedOff" })
            Paint(Make(light, panel, new Vector3(0, 0.4f, 0))).enabled = light == "RedGlow" || light == "GreenOff";
        GameObject pad = Make("KeyPad", panel, Vector3.zero, "Keypad");
        Solid(pad, new Vector3(0.4f, 0.6f, 0.05f));
        KeyPadController keypad = pad.AddComponent<KeyPadController>();
        keypad.keyPadNum = number;
        keypad.actionObject = actionObject;
        keypad.numberButton = Host.Clip("button");
        keypad.success = Host.Clip("success");
        keypad.fail = Host.Clip("fail");
        keypad.clear = Host.Clip("clear");
        keypad.full = Host.Clip("full");
        Sound(pad);
        Make("Screen", pad, new Vector3(0, 0.2f, -0.03f)).AddComponent<TextMeshProUGUI>();
        string keys = "123456789C0E";
        for (int i = 0; i < keys.Length; i++)
        {
            GameObject button = Make("Button " + keys[i], pad, new Vector3((i % 3 - 1) * 0.1f, 0.05f - (i / 3) * 0.1f, -0.05f), "KeyPadButton");
            Solid(button, new Vector3(0.08f, 0.08f, 0.02f));
        }
        return keypad;
    }

    // A door facing -z on its hinge, locked until a keypad sets it ajar.
    public static DoorController Door(string name, Vector3 hingePosition)
    {
        GameObject hinge = Make(name + " Hinge", null, hingePosition);
        hinge.transform.rotation = Quaternion.Euler(0, 180, 0);
        GameObject door = Make(name, hinge, new Vector3(-0.5f, 0, 0), "Door");
        Solid(door, new Vector3(1f, 2.2f, 0.1f));
        door.AddComponent<Outlinable>();
        Sound(door);
        DoorController controller = door.AddComponent<DoorController>();
        controller.doorHinges = hinge;
        controller.adjarSpeed = 20f;
        controller.openSpeed = 60f;
        controller.maxAdjar = 10f;
        controller.maxOpen = 90f;
        controller.doorAdjar = Host.Clip("door ajar");
        controller.doorCreak = Host.Clip("door creak");
        controller.doorRattle = Host.Clip("door rattle");
        return controller;
    }

    // The memory wall facing -z: QRMemoryGame over "Wall", rows "FlasherRow (NN)" of flashers
    // "Flasher (NN)", module (row r, column c) at bucket 27 - r and series 27 - c.
    public static QRMemoryGame MemoryWall(Vector3 position, int percentShowing)
    {
        GameObject game = Make("QR Memory Game", null, position, "MemoryGame");
        QRMemoryGame memory = game.AddComponent<QRMemoryGame>();
        memory.percentShowing = percentShowing;
        Sound(game, "click");
        memory.leftEye = Make("Left Eye", game, new Vector3(-2, 1.5f, 0));
        memory.leftEye.AddComponent<Animator>();
        GameObject wall = Make("Wall", game, Vector3.zero);
        Material black = Host.Material("Black"), white = Host.Material("White"), undecided = Host.Material("Undecided");
        for (int bucket = 1; bucket <= 27; bucket++)
        {
            GameObject row = Make("FlasherRow (" + bucket.ToString("00") + ")", wall, new Vector3(0, (bucket - 14) * 0.1f, 0));
            for (int series = 1; series <= 27; series++)
            {
                GameObject module = Make("Flasher (" + series.ToString("00") + ")", row, new Vector3((14 - series) * 0.1f, 0, 0), "Flasher");
                Solid(module, new Vector3(0.09f, 0.09f, 0.02f));
                Paint(module, undecided);
                Flasher flasher = module.AddComponent<Flasher>();
                flasher.black = black;
                flasher.white = white;
                flasher.undecided = undecided;
                flasher.LeadFlasher = bucket == 1 && series == 1;
            }
        }
        return memory;
    }

    // The wall as '0'/'1' rows, top row first, read from what each flasher shows.
    public static string[] WallRows(QRMemoryGame memory)
    {
        Transform wall = memory.transform.Find("Wall");
        string[] rows = new string[27];
        for (int r = 0; r < 27; r++)
            for (int c = 0; c < 27; c++)
            {
                Transform module = wall.Find("FlasherRow (" + (27 - r).ToString("00") + ")/Flasher (" + (27 - c).ToString("00") + ")");
                rows[r] += module.GetComponent<MeshRenderer>().sharedMaterial.name == "Black" ? '1' : '0';
            }
        return rows;
    }
}
