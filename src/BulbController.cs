using UnityEngine;

public class BulbController : MonoBehaviour
{
    public Material blueBulb;
    public Material redBulb;
    public Material whiteBulb;
    // Start is called before the first frame update
    void Start()
    {
        int bulbIndex;
        // Characters 7 and 8 of the name give the bulb index; the colour cycles white, blue, red
        // for index mod 3 = 0, 1, 2. A name that is too short or does not parse keeps its existing
        // material.
        if (name.Length > 8 && int.TryParse(name.Substring(7, 2), out bulbIndex))
        {
            if (bulbIndex % 3 == 0)
            {
                GetComponent<MeshRenderer>().material = whiteBulb;
                return;
            }
            else if (bulbIndex % 3 == 1)
            {
                GetComponent<MeshRenderer>().material = blueBulb;
                return;
            }
            else if (bulbIndex % 3 == 2)
            {
                GetComponent<MeshRenderer>().material = redBulb;
                return;
            }
        }
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
