using UnityEngine;

/// <summary>
/// Empty component; no behaviour.
/// </summary>
public class FloorMatController : MonoBehaviour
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
