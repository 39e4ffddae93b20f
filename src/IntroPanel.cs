using UnityEngine;

public class IntroPanel : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    /// <summary>
    /// Hides the panel; the object stays in the scene.
    /// </summary>
    public void ClosePanel ()
    {
        gameObject.SetActive(false);
    }
}
