// Stand-in for Easy Performant Outline, a Unity asset (not its code): an outline component that
// keeps its colour and switches and draws nothing. Written from the calls that src/ makes.
using System;
using UnityEngine;

namespace EPOOutline
{
    public class Outlinable : MonoBehaviour
    {
        [NonSerialized] OutlineParameters parameters;

        public OutlineParameters OutlineParameters => parameters ?? (parameters = new OutlineParameters());
    }

    public class OutlineParameters
    {
        public Color Color = Color.white;
        public bool Enabled = true;
    }
}
