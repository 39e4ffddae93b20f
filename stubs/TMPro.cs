// Stand-in for TextMesh Pro, a Unity package (not its code): text components that hold their text.
// Written from the calls that src/ makes.
using UnityEngine;

namespace TMPro
{
    public class TMP_Text : MonoBehaviour
    {
        public string text { get; set; }
    }

    public class TextMeshProUGUI : TMP_Text { }
}
