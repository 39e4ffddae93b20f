using UnityEngine;

public class Playsound : MonoBehaviour
{
    /// <summary>
    /// Needs an AudioSource on this object. Calling it while the clip plays restarts it.
    /// </summary>
    public void Clicky()
    {
        // Play the sound used by the AudioSource component on the current GameObject
        GetComponent<AudioSource>().Play();
    }
}
