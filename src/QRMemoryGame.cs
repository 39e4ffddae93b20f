/*
 * Generates a random code and the QR binary string of a message containing it, and exposes single
 * characters of that string plus a clown eye animation.
 */
using UnityEngine;

public class QRMemoryGame : MonoBehaviour
{
    public int percentShowing;

    private string qr1String;
    public GameObject leftEye;

    private int code;

    void Awake()
    {
        SetCode(Mathf.FloorToInt(Random.value * 900000) + 100000);
        qr1String = GameObject.FindGameObjectWithTag("QRManager").GetComponent<PopulateQR>().ReturnQRBinaryString("RED DOOR: " + GetCode(), false, true);
    }

    // Update is called once per frame
    void Update()
    {

    }

    /// <summary>
    /// Returns the raw character, not a 0 or 1 value.
    /// </summary>
    public char GetChar(int pos)
    {
        return qr1String[pos];
    }

    public void SetCode(int thisCode)
    {
        code = thisCode;
    }
    public int GetCode()
    {
        return code;
    }

    public void AnimateLeftEye()
    {
        leftEye.GetComponent<Animator>().Play("ClownLeftEye");
    }
}
