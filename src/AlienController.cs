/*
 * Works out which of four materials a ball gets from its place in two fixed 25×25 grids of '0'/'1'
 * characters, once, at start-up. The tube number comes from the parent object's name and the ball
 * slot comes from this object's name. Together they pick one character from each grid, and the
 * pair of characters selects the material.
 */
using UnityEngine;

public class AlienController : MonoBehaviour
{
    /// <summary>
    /// Each grid row is 25 characters followed by '|', so each row starts 26 characters after the
    /// previous one.
    /// </summary>
    private string weComeInPeace =
        "1111111000101100001111111|" +
        "1000001010111100001000001|" +
        "1011101001000000001011101|" +
        "1011101001000001001011101|" +
        "1011101001110011001011101|" +
        "1000001010100010001000001|" +
        "1111111010101010101111111|" +
        "0000000010011011000000000|" +
        "0000111100110100101100010|" +
        "0110000101101000001110001|" +
        "0100011010101100110010101|" +
        "1101110000111110100011110|" +
        "0011001000001100101101010|" +
        "1100110110001000011100000|" +
        "0011011111010001000100001|" +
        "0011100011100001100111011|" +
        "1101011101001000111111000|" +
        "0000000010100010100011011|" +
        "1111111011000101101011100|" +
        "1000001011001000100010010|" +
        "1011101010011001111111000|" +
        "1011101001000000101110001|" +
        "1011101001010010010110010|" +
        "1000001001111101110100111|" +
        "1111111000111010001110001";

    private string shootToKill =
        "1111111010010110001111111|" +
        "1000001011011101101000001|" +
        "1011101011110101101011101|" +
        "1011101001011000101011101|" +
        "1011101001001011101011101|" +
        "1000001010010111001000001|" +
        "1111111010101010101111111|" +
        "0000000011101101100000000|" +
        "0011101011011011111100111|" +
        "1010100001100111100011000|" +
        "1001111110110110101010000|" +
        "0101100000101000101010001|" +
        "0110101011110101101011000|" +
        "1100010100001001001110111|" +
        "1001011100100011100110110|" +
        "1000010100111111011100010|" +
        "1001101010010001111111110|" +
        "0000000010001011100011101|" +
        "1111111000110001101010010|" +
        "1000001000001100100011100|" +
        "1011101011010110111111011|" +
        "1011101010100001101010101|" +
        "1011101010111100101101101|" +
        "1000001000101101000000000|" +
        "1111111001001011001011101";

    public Material InvaderOffOff;
    public Material InvaderOffOn;
    public Material InvaderOnOn;
    public Material InvaderOnOff;

    // Start is called before the first frame update
    void Start()
    {
        int tubeNumber;
        int ballInTube;

        string secondLevelObjectName = transform.parent.gameObject.name;
        string thirdLevelObjectName = gameObject.name;
        string tubeNumberAsString;
        string ballInTubeAsString;
        // Names longer than 7 characters give a two-digit number from index 5, and shorter ones
        // give one digit. For example, an 8-character parent name yields characters 5 and 6.
        // int.Parse throws if these characters are not digits.
        if (secondLevelObjectName.Length > 7) { tubeNumberAsString = secondLevelObjectName.Substring(5, 2); } else { tubeNumberAsString = secondLevelObjectName.Substring(5, 1); }
        if (thirdLevelObjectName.Length > 8) { ballInTubeAsString = thirdLevelObjectName.Substring(6, 2); } else { ballInTubeAsString = thirdLevelObjectName.Substring(6, 1); }
        tubeNumber = int.Parse(tubeNumberAsString);
        ballInTube = int.Parse(ballInTubeAsString);

        // The row stride of 26 skips the '|' separators. For example, tube 3 and ball 4 give
        // 26*3+4 = 82, which is row 3, column 4. Tube and ball values from 0 to 24 land on grid
        // cells.
        int bitPosition = 26 * tubeNumber + ballInTube;
        char weComeInPeaceChar = weComeInPeace[bitPosition];
        char shootToKillChar = shootToKill[bitPosition];
        // Any character other than '0' counts as on. The first half of each material name follows
        // weComeInPeace and the second half follows shootToKill.
        if (weComeInPeaceChar == '0')
        {
            if (shootToKillChar == '0')
            {
                GetComponent<MeshRenderer>().sharedMaterial = InvaderOffOff;
            } else
            {
                GetComponent<MeshRenderer>().sharedMaterial = InvaderOffOn;
            }
        } else
        {
            if (shootToKillChar == '0')
            {
                GetComponent<MeshRenderer>().sharedMaterial = InvaderOnOff;
            }
            else
            {
                GetComponent<MeshRenderer>().sharedMaterial = InvaderOnOn;
            }
        }
    }

}
