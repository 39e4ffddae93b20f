/*
 * Builds an arcade scene for each test and then drives it through Host clicks and frame steps. The
 * scene has a camera rig, an Invaders object carrying ArcadeController with its clips, fade and
 * sweep settings, a hidden laser and a 25 by 25 grid of aliens that share four materials. Two
 * solid console boxes are also built. One test fires with the left console and fades the two
 * pictures with the right one, another reads each alien's material after the first frame, and a
 * third records how far the Invaders sweep sideways. The materials are shared objects, so their
 * alpha values show the fade directly.
 */
using System.Linq;
using StandIn;
using UnityEngine;
using Xunit;

// Job 15: the arcade, its console buttons clicked through the camera.
public class ArcadeTests
{
    readonly ArcadeController arcade;
    readonly GameObject left, right;
    readonly Material offOff, offOn, onOn, onOff;

    public ArcadeTests()
    {
        Host.NewScene();
        Rooms.CameraRig(new Vector3(0, 1.2f, 0));
        GameObject invaders = Rooms.Make("Invaders", null, new Vector3(0, 2, 4));
        arcade = invaders.AddComponent<ArcadeController>();
        Rooms.Sound(invaders);
        arcade.shoot = Host.Clip("shoot");
        arcade.explode = Host.Clip("explode");
        arcade.fadeSpeed = 2f;
        arcade.invaderMoveSpeed = 1f;
        arcade.maxLeftDelta = 0.5f;
        // The left limit is positive and the right one negative; the sweep test expects the
        // Invaders to reach about 0.5 on each side of zero.
        arcade.maxRightDelta = -0.5f;
        arcade.InvaderOffOn = offOn = Host.Material("OffOn");
        arcade.InvaderOnOff = onOff = Host.Material("OnOff");
        offOff = Host.Material("OffOff");
        onOn = Host.Material("OnOn");
        arcade.laser = Rooms.Make("Laser", invaders, new Vector3(0, -2, 0));
        arcade.laser.AddComponent<LaserController>().speed = 10f;
        // The laser starts inactive, so the left click is what must switch it on.
        arcade.laser.SetActive(false);
        for (int tube = 0; tube < 25; tube++)
        {
            GameObject row = Rooms.Make("Row (" + tube + ")", invaders, new Vector3(0, tube * 0.05f, 0));
            for (int ball = 0; ball < 25; ball++)
            {
                GameObject alien = Rooms.Make("Ball (" + ball + ")", row, new Vector3(ball * 0.05f, 0, 0));
                Rooms.Paint(alien);
                AlienController controller = alien.AddComponent<AlienController>();
                controller.InvaderOffOff = offOff;
                controller.InvaderOffOn = offOn;
                controller.InvaderOnOn = onOn;
                controller.InvaderOnOff = onOff;
            }
        }
        foreach (string side in new[] { "ConsoleLeft", "ConsoleRight" })
            Rooms.Solid(Rooms.Make(side, null, new Vector3(side == "ConsoleLeft" ? -0.3f : 0.3f, 1, 1.5f), side), new Vector3(0.2f, 0.2f, 0.2f));
        // Build.Named takes the first Transform with the name, so these two names must stay unique
        // in the scene.
        left = Build.Named("ConsoleLeft");
        right = Build.Named("ConsoleRight");
    }

    [Fact]
    public void TheLeftButtonFiresAndFadesInTheSecondPictureAndTheRightFadesBack()
    {
        // One frame first, so the scene's scripts have run once before the click.
        Host.Step();
        Host.Click(left);
        AudioSource sound = arcade.GetComponent<AudioSource>();
        Assert.Same(arcade.shoot, sound.clip);
        Assert.True(arcade.laser.activeSelf && arcade.laser.GetComponent<LaserController>().firingLaser);
        Assert.Contains("Alien", Steamworks.SteamUserStats.storedAchievements);
        // The laser is kept in a local taken before the run, so the later null check is on this
        // same object even if arcade.laser changes.
        GameObject laser = arcade.laser;
        Host.Run(0.5f);
        // The test expects the fade to be finished after 0.5 s at fadeSpeed 2, with one material
        // fully shown and the other fully hidden.
        Assert.Equal(1f, offOn.color.a);
        Assert.Equal(0f, onOff.color.a);
        Host.Run(1f);
        Assert.True(laser == null);

        Host.Click(right);
        Assert.Same(arcade.explode, sound.clip);
        Host.Run(0.2f);
        // After 0.2 s of the fade back, the alpha must sit part way, between 0.3 and 0.7, and the
        // two alphas must add up to 1 to five decimal places.
        Assert.InRange(offOn.color.a, 0.3f, 0.7f);
        Assert.Equal(1f - offOn.color.a, onOff.color.a, 5);
        Host.Run(0.5f);
        Assert.Equal(0f, offOn.color.a);
        Assert.Equal(1f, onOff.color.a);
    }

    [Fact]
    public void EachAlienShowsTheMaterialOfItsBitPair()
    {
        Host.Step();
        // 625 is the 25 by 25 grid; after Distinct, the comparison by name checks that all four
        // materials appear and that no other one does, in any order.
        Material[] seen = Object.FindObjectsOfType<AlienController>().Select(a => a.GetComponent<MeshRenderer>().sharedMaterial).ToArray();
        Assert.Equal(625, seen.Length);
        Assert.Equal(new[] { offOff, offOn, onOn, onOff }.OrderBy(m => m.name), seen.Distinct().OrderBy(m => m.name));
        // Two fixed cells pin the mapping: the first ball of the first row must show onOn, and the
        // ninth ball of that row must show offOn.
        Transform corner = arcade.transform.Find("Row (0)/Ball (0)"), ninth = arcade.transform.Find("Row (0)/Ball (8)");
        Assert.Same(onOn, corner.GetComponent<MeshRenderer>().sharedMaterial);
        Assert.Same(offOn, ninth.GetComponent<MeshRenderer>().sharedMaterial);
    }

    [Fact]
    public void TheInvadersSweepBetweenTheirLimits()
    {
        float lowest = 0f, highest = 0f;
        for (int frame = 0; frame < 180; frame++)
        {
            Host.Step();
            float x = arcade.transform.localPosition.x;
            // The Clamp calls keep a running minimum and maximum limited to plus or minus 1; for
            // example, lowest at -0.3 and x at 0.2 gives Clamp(0.2, -1, -0.3) = -0.3, so lowest
            // stays -0.3.
            lowest = Mathf.Clamp(x, -1f, lowest);
            highest = Mathf.Clamp(x, highest, 1f);
        }
        Assert.InRange(lowest, -0.52f, -0.48f);
        Assert.InRange(highest, 0.48f, 0.52f);
    }
}
