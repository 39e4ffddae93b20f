/*
 * Builds three QR images for the carousel. Awake picks a random numeric code and gets binary
 * strings from PopulateQR for three messages, one of which contains the code. For each string in
 * turn, Start recolours the cube grid under QRSource with that set's materials, then has a
 * dedicated camera render the grid so the pixels can be copied into one of three textures. Each
 * capture must follow its own recolouring, and the camera is switched off once all three are
 * taken.
 */
using UnityEngine;

public class QRMatGenerator : MonoBehaviour
{
    public Material darkMat1;
    public Material lightMat1;
    public Material edgeMat1;
    public Material darkMat2;
    public Material lightMat2;
    public Material edgeMat2;
    public Material darkMat3;
    public Material lightMat3;
    public Material edgeMat3;

    /// <summary>
    /// Render target the QR camera draws into; it is made the active render texture before each
    /// capture.
    /// </summary>
    public RenderTexture T1;
    public Texture2D Carousel1;
    public Texture2D Carousel2;
    public Texture2D Carousel3;
    private int code;
    private string QRString1;
    private string QRString2;
    private string QRString3;


    public GameObject GenerateQRCamera;

    void Awake()
    {
        // Random.value is scaled by 900000 and floored, then 100000 is added, giving a code that
        // starts at 100000; GetCode returns this value.
        SetCode(Mathf.FloorToInt(Random.value * 900000) + 100000);
        QRString2 = GameObject.FindGameObjectWithTag("QRManager").GetComponent<PopulateQR>().ReturnQRBinaryString("CLOSE BUT NO CANDY FLOSS.", false, true);
        QRString3 = GameObject.FindGameObjectWithTag("QRManager").GetComponent<PopulateQR>().ReturnQRBinaryString("GO ON. GIVE IT A WHIRL.",false,true);
        QRString1 = GameObject.FindGameObjectWithTag("QRManager").GetComponent<PopulateQR>().ReturnQRBinaryString("GREEN DOOR: " + GetCode(),false,true);
    }
    // Start is called before the first frame update
    void Start()
    {

        // Each ColorSourceCubes call overwrites the grid, so a later capture would show the next
        // string instead.
        ColorSourceCubes(lightMat2, darkMat2, edgeMat2, QRString2);
        GenerateQRTexture2Ds(Carousel2);
        ColorSourceCubes(lightMat3, darkMat3, edgeMat3, QRString3);
        GenerateQRTexture2Ds(Carousel3);
        ColorSourceCubes(lightMat1, darkMat1, edgeMat1, QRString1);
        GenerateQRTexture2Ds(Carousel1);
        GenerateQRCamera.SetActive(false);
    }

    public int GetCode()
    {
        return code;
    }

    public void SetCode (int thisCode)
    {
        code = thisCode;
    }

    /// <summary>
    /// Only the character '1' counts as dark; any other character returns 0.
    /// </summary>
    public int GetChar(int pos, string QRString)
    {
        if (QRString[pos] == '1')
        {
            return 1;
        }
        return 0;
    }
    void ColorSourceCubes(Material LightMat, Material DarkMat,Material EdgeMat, string QRString)
    {
        GameObject QRSource = transform.Find("QRSource").gameObject;
        // Rows and columns are named 1 to 27. Any cell in row or column 1 or 27 is border and gets
        // the edge material, which leaves a 25 by 25 interior.
        for (int i = 27; i >= 1; i--)
        {
            GameObject qRRow = QRSource.transform.Find("Row (" + i + ")").gameObject;
            for (int j = 27; j >= 1; j--)
            {
                GameObject qRColumn = qRRow.transform.Find("Column (" + j + ")").gameObject;
                switch (j)
                {
                    case 1:
                        qRColumn.GetComponent<MeshRenderer>().sharedMaterial = EdgeMat;
                        // continue here moves on to the next column, past the switch.
                        continue;
                    case 27:
                        qRColumn.GetComponent<MeshRenderer>().sharedMaterial = EdgeMat;
                        continue;
                    default:
                        if (i == 1 || i == 27)
                        {
                            qRColumn.GetComponent<MeshRenderer>().sharedMaterial = EdgeMat;
                            continue;
                        }
                        // The index counts back from the far corner with a stride of 27: Row (26),
                        // Column (26) reads character 28, and Row (2), Column (2) reads 700.
                        if (GetChar((27 - i) * 27 + (27 - j), QRString) == 0) 
                        {
                            qRColumn.GetComponent<MeshRenderer>().sharedMaterial = LightMat;
                        }
                        else
                        {
                            qRColumn.GetComponent<MeshRenderer>().sharedMaterial = DarkMat;
                        }
                        break;
                }
                
            }

        }
    }

    void GenerateQRTexture2Ds(Texture2D thisTex)
    {
        // ReadPixels copies from the active render texture, so T1 is made active and the camera
        // renders first; Apply uploads the 256 by 256 copy.
        RenderTexture.active = T1;
        GenerateQRCamera.GetComponent<Camera>().Render();
        thisTex.ReadPixels(new Rect(0, 0, 256, 256), 0, 0);
        thisTex.Apply();
    }
}
