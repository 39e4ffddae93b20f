using UnityEngine;
using TMPro;

public class HelpManager : MonoBehaviour
{
    public TMP_Text HelpPanel;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public void PopulateHelpPanel(string thisHelpString)
    {
        // '@' marks line breaks, e.g. "Slide@Fire" shows as two lines.
        HelpPanel.text = thisHelpString.Replace("@", "\n");
        Debug.Log(thisHelpString);
    }
}
