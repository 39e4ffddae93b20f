/*
 * Menu-creatable asset holding a gradient, up flag, size (default 16) and overwrite flag.
 */
using UnityEngine;

[CreateAssetMenu]
public class RampAsset : ScriptableObject
{
    public Gradient gradient = new Gradient();
    public bool up;
    public int size = 16;
    public bool overwriteExisting = true;
}
