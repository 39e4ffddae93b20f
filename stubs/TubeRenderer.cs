// Stand-in for TubeRenderer, a Unity asset (not its code): it keeps the path, radius and cap
// settings, builds no mesh, and gives the rotation that looks along the path at a point. Written
// from the calls that src/ makes.
using UnityEngine;

public class TubeRenderer : MonoBehaviour
{
    public enum CapMode
    {
        None
    }

    public Vector3[] points;
    public float radius;
    public CapMode caps;
    public bool invertMesh;

    // The mesh would be rebuilt here; the stand-in draws nothing.
    public void ForceUpdate() { }

    public Quaternion GetRotationAtPoint(int index)
    {
        int next = index < points.Length - 1 ? index + 1 : index;
        int previous = next == index ? index - 1 : index;
        return Quaternion.LookRotation(points[next] - points[previous]);
    }
}
