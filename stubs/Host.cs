// The host's side of the stand-in engine, used by the example and the tests and by nothing in src/:
// it does what Unity's player does around the scripts. It starts an empty scene, makes prefabs,
// materials, clips and textures, steps frames and sets the input for them.
using System;
using System.IO;
using UnityEngine;
using UnityEngine.EventSystems;

namespace StandIn
{
    public static class Host
    {
        // An empty scene at time zero, with cleared input, stats and a seeded random generator.
        public static void NewScene(int seed = 0)
        {
            Engine.Reset();
            Time.Reset();
            Input.Reset();
            UnityEngine.Random.InitState(seed);
            EventSystem.pointerOverUI = false;
            UnityEngine.RenderTexture.active = null;
            Steamworks.SteamUserStats.ResetAllStats(true);
            UnityEngine.SceneManagement.SceneManager.loaded = null;
        }

        // A template for Instantiate: it and its children are not in the scene.
        public static GameObject Prefab(string name) => new GameObject(name) { prefab = true };

        // A new object under a parent, placed in the parent's space.
        public static GameObject Child(GameObject parent, string name, Vector3 localPosition = default)
        {
            GameObject child = new GameObject(name);
            child.transform.SetParent(parent.transform, false);
            child.transform.localPosition = localPosition;
            return child;
        }

        public static Material Material(string name) => new Material(name);

        public static AudioClip Clip(string name, float seconds = 1f) => AudioClip.Create(name, (int)(seconds * 44100), 1, 44100, false);

        public static Texture2D Texture(string name) => new Texture2D(name);

        public static RenderTexture RenderTexture(string name) => new RenderTexture(name);

        public static TextWriter Log { set => Debug.output = value; }

        public static void Step(float seconds = 1f / 60f) => Engine.Step(seconds);

        public static void Run(float seconds, float step = 1f / 60f)
        {
            for (float t = 0; t < seconds - 1e-6f; t += step)
                Step(step);
        }

        public static void Key(KeyCode key, bool held) => Input.SetKey(key, held);

        public static void Button(int button, bool held) => Input.SetButton(button, held);

        public static void Axis(string name, float value) => Input.SetAxis(name, value);

        public static Vector3 Mouse { set => Input.mousePosition = value; }

        public static bool PointerOverUI { set => EventSystem.pointerOverUI = value; }

        // Where a world point shows on the screen, through the main camera.
        public static Vector3 ScreenPoint(Vector3 world) => Camera.main.WorldToScreenPoint(world);

        // Points the mouse at the middle of the object's collider (or the object), presses the left
        // button for one frame and releases it on the next.
        public static void Click(GameObject target)
        {
            Collider collider = target.GetComponent<Collider>();
            Vector3 middle = target.transform.position;
            if (collider != null && collider.LocalBox.HasValue)
                middle = collider.transform.TransformPoint((collider.LocalBox.Value.min + collider.LocalBox.Value.max) * 0.5f);
            Mouse = ScreenPoint(middle);
            Button(0, true);
            Step();
            Button(0, false);
            Step();
        }

        // Presses a key for one frame and releases it on the next.
        public static void Press(KeyCode key)
        {
            Key(key, true);
            Step();
            Key(key, false);
            Step();
        }
    }
}
