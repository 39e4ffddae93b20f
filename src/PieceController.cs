using UnityEngine;
using UnityEngine.Audio;

/// <summary>
/// Empty component with no state or behaviour.
/// </summary>
public class PieceController : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
