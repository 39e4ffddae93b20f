/*
 * Builds a 25 by 25 QR grid from scene objects. Start draws a random code and asks PopulateQR for
 * its module bits as a row-major string of '1' and '0'. It then paints each cell dark or light
 * from that string. Rows 9 to 14 are sliding rows: each gets a random shift, so its real modules
 * land on cube cells moved right by that amount, while the spare cells at both ends get random
 * colours. The six shifts are passed to TiltGameController as the solution code, and Awake must
 * run first so populateQR is set before Start reads it.
 */
using UnityEngine;

public class GeneratePuzzleBox : MonoBehaviour
{
    /// <summary>
    /// Row-major module string, read at index row*25+col, where '1' is dark.
    /// </summary>
    private string QRBinary;
    private PopulateQR populateQR;
    public GameObject boilerPlate;
    public GameObject sliderRows;
    public Material darkModule;
    public Material lightModule;

    int code;
    /// <summary>
    /// Cube-cell shift chosen in Start for each sliding row; only rows 9 to 14 have one.
    /// </summary>
    int offset9, offset10, offset11, offset12, offset13, offset14;


    void Awake()
    {
        // Looked up in Awake so it is present when Start calls ReturnQRBinaryString.
        populateQR = GameObject.FindObjectOfType<PopulateQR>();
    }

    void Start()
    {
        // Random.value times 900000, floored, plus 100000; e.g. 0.5 gives 550000.
        SetCode(Mathf.FloorToInt(Random.value * 900000)+100000);
        QRBinary = populateQR.ReturnQRBinaryString("DIRTY DOOR: " + code, false, false);

        GameObject thisRow, thisCell;
        int thisOffset;

        for (int r = 0; r < 25; r++)
        {
            // Rows outside 9 to 14 are static and use a zero shift.
            if (r < 9 || r > 14)
            {
                thisRow = boilerPlate.transform.Find("Row (" + r + ")").gameObject;
                thisOffset = 0;
            }
            else
            {
                thisRow = sliderRows.transform.Find("PuzzleBoxRow (" + r + ")").gameObject;
                // Shift of at least one cell; e.g. Random.value 0.42 gives floor(2.52)+1 = 3.
                thisOffset = Mathf.FloorToInt(Random.value * 6) + 1;

                // Spare cells 0-5 and 25-30 get random colours first, and the column loop below
                // overwrites the ones the shift lands real modules on, so this order matters.
                thisRow.transform.Find("Cells").Find("Cube Cell (0)").gameObject.GetComponent<MeshRenderer>().material = GetModuleMaterial(IsBlackRandom());
                thisRow.transform.Find("Cells").Find("Cube Cell (1)").gameObject.GetComponent<MeshRenderer>().material = GetModuleMaterial(IsBlackRandom());
                thisRow.transform.Find("Cells").Find("Cube Cell (2)").gameObject.GetComponent<MeshRenderer>().material = GetModuleMaterial(IsBlackRandom());
                thisRow.transform.Find("Cells").Find("Cube Cell (3)").gameObject.GetComponent<MeshRenderer>().material = GetModuleMaterial(IsBlackRandom());
                thisRow.transform.Find("Cells").Find("Cube Cell (4)").gameObject.GetComponent<MeshRenderer>().material = GetModuleMaterial(IsBlackRandom());
                thisRow.transform.Find("Cells").Find("Cube Cell (5)").gameObject.GetComponent<MeshRenderer>().material = GetModuleMaterial(IsBlackRandom());

                thisRow.transform.Find("Cells").Find("Cube Cell (25)").gameObject.GetComponent<MeshRenderer>().material = GetModuleMaterial(IsBlackRandom());
                thisRow.transform.Find("Cells").Find("Cube Cell (26)").gameObject.GetComponent<MeshRenderer>().material = GetModuleMaterial(IsBlackRandom());
                thisRow.transform.Find("Cells").Find("Cube Cell (27)").gameObject.GetComponent<MeshRenderer>().material = GetModuleMaterial(IsBlackRandom());
                thisRow.transform.Find("Cells").Find("Cube Cell (28)").gameObject.GetComponent<MeshRenderer>().material = GetModuleMaterial(IsBlackRandom());
                thisRow.transform.Find("Cells").Find("Cube Cell (29)").gameObject.GetComponent<MeshRenderer>().material = GetModuleMaterial(IsBlackRandom());
                thisRow.transform.Find("Cells").Find("Cube Cell (30)").gameObject.GetComponent<MeshRenderer>().material = GetModuleMaterial(IsBlackRandom());

                switch (r)
                {
                    case 9:
                        offset9 = thisOffset;
                        break;
                    case 10:
                        offset10 = thisOffset;
                        break;
                    case 11:
                        offset11 = thisOffset;
                        break;
                    case 12:
                        offset12 = thisOffset;
                        break;
                    case 13:
                        offset13 = thisOffset;
                        break;
                    case 14:
                        offset14 = thisOffset;
                        break;
                    default:
                        Debug.Log("Something is wrong with PB Switch: " + r);
                        break;
                }

                
            }

            for (int c = 0; c < 25; c++)
            {
                if (r < 9 || r > 14)
                {
                    thisCell = thisRow.transform.Find("Cell (" + c + ")").gameObject;
                }
                else
                {
                    // With shift 3, column 0 lands on Cube Cell (3) and column 24 on Cube Cell
                    // (27).
                    thisCell = thisRow.transform.Find("Cells").Find("Cube Cell (" + (c + thisOffset) + ")").gameObject;
                }

                thisCell.GetComponent<MeshRenderer>().material = GetModuleMaterial(IsBlack(r, c));
            }
        }
        // Letters run from the bottom sliding row up: A is row 14 and F is row 9, e.g.
        // "A3.B1.C6.D2.E5.F4".
        FindObjectOfType<TiltGameController>().GenerateCode("A" + offset14 + ".B" + offset13 + ".C" + offset12 + ".D" + offset11 + ".E" + offset10 + ".F" + offset9);

    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public bool IsBlack(int row, int col)
    {
        // Row 10, column 3 reads index 253.
        int rowIndex = row * 25;
        if (QRBinary[rowIndex + col] == '1')
        {
            return true;
        }
        else
        {
            return false;
        }
    }

    public bool IsBlackRandom()
    {
        // Even chance of dark or light for the spare cells.
        if (Random.value < 0.5f)
        {
            return true;
        }
        else
        {
            return false;
        }
    }

    public int GetCode() { return code; }
    public void SetCode(int thisCode) { code = thisCode; }
    


    //return the affiliated material color
    public Material GetModuleMaterial(bool thisBool)
    {
        if (thisBool)
        {
            return darkModule;
        }
        else
        {
            return lightModule;
        }
    }

}
