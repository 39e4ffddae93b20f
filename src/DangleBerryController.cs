using UnityEngine;

public class DangleBerryController : MonoBehaviour
{
    /// <summary>
    /// Kept so RestoreMat can undo a material swap made elsewhere.
    /// </summary>
    private Material startMat;
    // Start is called before the first frame update
    void Start()
    {
        startMat = GetComponent<MeshRenderer>().sharedMaterial;
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public void RestoreMat(){
        GetComponent<MeshRenderer>().sharedMaterial = startMat;
    }
}
