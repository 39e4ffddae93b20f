/*
 * Builds the cube's face textures from two QR patterns at load. Awake picks a random code and asks
 * the tagged PopulateQR object for two binary strings, one carrying the code. Start then, for each
 * string in turn, colours a 27 by 27 grid of source tiles and photographs it in nine pieces into
 * the assigned Texture2D fields, then turns the capture camera off. Each grid must be captured
 * before the next string recolours the same tiles.
 */
using UnityEngine;
using UnityEngine.UI;

public class CubeGenerator : MonoBehaviour
{
    //MaterialGrid
    public Material darkModMat;
    public Material otherMat;
    public Material overlapMat;

    //Images
    public RenderTexture T1;

    //Textures

    public Texture2D YBL;
    public Texture2D YBM;
    public Texture2D YBR;

    public Texture2D YML;
    public Texture2D YMM;
    public Texture2D YMR;

    public Texture2D YTL;
    public Texture2D YTM;
    public Texture2D YTR;

    public Texture2D OBL;
    public Texture2D OBM;
    public Texture2D OBR;

    public Texture2D OML;
    public Texture2D OMM;
    public Texture2D OMR;

    public Texture2D OTL;
    public Texture2D OTM;
    public Texture2D OTR;


    private int code;

    public GameObject GenerateCubeCamera;

    string QRString1;
    string QRString2;

    void Awake()
    {
        // Random.value from 0 to 1 is scaled and offset to a code starting at 100000; for example
        // 0.5 gives 550000.
        SetCode(Mathf.FloorToInt((Random.value* 900000)) + 100000);

        QRString1 = GameObject.FindGameObjectWithTag("QRManager").GetComponent<PopulateQR>().ReturnQRBinaryString("YELLOW STAND: " + GetCode().ToString(), false, true);
        QRString2 = GameObject.FindGameObjectWithTag("QRManager").GetComponent<PopulateQR>().ReturnQRBinaryString("TRY THE YELLOW SIDE", false, true);
    }

    void Start()
    {
        ColorSourceCubes(otherMat, QRString1);
        GenerateCubeTexture2Ds(YBL, YBM, YBR, YML, YMM, YMR, YTL, YTM, YTR);

        ColorSourceCubes(otherMat, QRString2);
        GenerateCubeTexture2Ds(OBL, OBM, OBR, OML, OMM, OMR, OTL, OTM, OTR);

        GenerateCubeCamera.SetActive(false);

    }

    public int GetCode()
    {
        return code;
    }

    public void SetCode(int thisCode)
    {
        code = thisCode;
    }

    public int GetChar(int pos, string QRString)
    {
        // Any character other than '1' counts as 0, so a delimiter or stray character reads as a
        // light tile; a pos past the end of the string throws.
        if (QRString[pos] == '1') {
            return 1;
        } else {
            return 0;
        }  
    }

    private void ColorSourceCubes(Material lightMat, string QRString)
    {
        // Tiles are looked up by name, so the hierarchy must hold CubeSource with Row (1) to Row
        // (27), each with Column (1) to Column (27).
        GameObject thisSkin = transform.Find("CubeSource").gameObject;

        for (int x = 27; x >=1; x--)
        {
            GameObject thisRow = thisSkin.transform.Find("Row (" + x.ToString() + ")").gameObject;
            for (int z = 27; z >= 1; z--)
            {
                GameObject thisColumn = thisRow.transform.Find("Column (" + z.ToString() + ")").gameObject;
                if (z == 1 || z == 27 || x == 1 || x == 27)
                {
                    thisColumn.GetComponent<MeshRenderer>().sharedMaterial = overlapMat;
                    continue;
                }
                // The outer ring gets overlapMat whatever the string holds. The index counts from
                // the far corner: x 26, z 26 reads character 28, and x 2, z 2 reads 25 * 27 + 25 =
                // 700, so the string needs at least 701 characters.
                if (GetChar(((27 - x)*27) + (27 -z), QRString) == 0) {
                    thisColumn.GetComponent<MeshRenderer>().sharedMaterial = lightMat;
                } else {
                    thisColumn.GetComponent<MeshRenderer>().sharedMaterial = darkModMat;
                }
                
            }
        }
    }

    private void GenerateCubeTexture2Ds(Texture2D BL, Texture2D BM, Texture2D BR, Texture2D ML, Texture2D MM, Texture2D MR, Texture2D TL, Texture2D TM, Texture2D TR)
    {
        // ReadPixels below copies from the active render texture, which is T1 for all nine
        // captures.
        RenderTexture.active = T1;

        // The camera steps across a 3 by 3 grid 9 units apart; negative x fills the textures named
        // R and positive x those named L, so left and right are swapped between camera offset and
        // texture name.
        GenerateCubeCamera.transform.localPosition = new Vector3(-9, 9, 2);
        GenerateCubeCamera.GetComponent<Camera>().Render();
        // Reads a 256 by 256 block from the lower left of T1; Apply uploads the pixels so
        // materials using the texture show them.
        TR.ReadPixels(new Rect(0, 0, 256, 256), 0, 0);
        TR.Apply();

        GenerateCubeCamera.transform.localPosition = new Vector3(0, 9, 2);
        GenerateCubeCamera.GetComponent<Camera>().Render();
        TM.ReadPixels(new Rect(0, 0, 256, 256), 0, 0);
        TM.Apply();

        GenerateCubeCamera.transform.localPosition = new Vector3(9, 9, 2);
        GenerateCubeCamera.GetComponent<Camera>().Render();
        TL.ReadPixels(new Rect(0, 0, 256, 256), 0, 0);
        TL.Apply();


        GenerateCubeCamera.transform.localPosition = new Vector3(-9, 0, 2);
        GenerateCubeCamera.GetComponent<Camera>().Render();
        MR.ReadPixels(new Rect(0, 0, 256, 256), 0, 0);
        MR.Apply();


        GenerateCubeCamera.transform.localPosition = new Vector3(0, 0, 2);
        GenerateCubeCamera.GetComponent<Camera>().Render();
        MM.ReadPixels(new Rect(0, 0, 256, 256), 0, 0);
        MM.Apply();

        GenerateCubeCamera.transform.localPosition = new Vector3(9, 0, 2);
        GenerateCubeCamera.GetComponent<Camera>().Render();
        ML.ReadPixels(new Rect(0, 0, 256, 256), 0, 0);
        ML.Apply();


        GenerateCubeCamera.transform.localPosition = new Vector3(-9, -9, 2);
        GenerateCubeCamera.GetComponent<Camera>().Render();
        BR.ReadPixels(new Rect(0, 0, 256, 256), 0, 0);
        BR.Apply();

        GenerateCubeCamera.transform.localPosition = new Vector3(0, -9, 2);
        GenerateCubeCamera.GetComponent<Camera>().Render();
        BM.ReadPixels(new Rect(0, 0, 256, 256), 0, 0);
        BM.Apply();

        GenerateCubeCamera.transform.localPosition = new Vector3(9, -9, 2);
        GenerateCubeCamera.GetComponent<Camera>().Render();
        BL.ReadPixels(new Rect(0, 0, 256, 256), 0, 0);
        BL.Apply();
    }
}
