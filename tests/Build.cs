using StandIn;
using UnityEngine;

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
}
