/*
 * Builds a hanging QR pattern at start: a random code is encoded through the tagged PopulateQR
 * object into a string of module characters, and each module becomes a black or white dangle
 * prefab placed on a grid offset from relativePoint. ModuleTransform pulls each one a random
 * distance toward the viewing object, turns it to face away from dangleCentre, shrinks it by that
 * distance and parents it under DangleArt.
 */
using UnityEngine;

public class DangleController : MonoBehaviour
{
    
    //QR Dangle stuff

    public float headHeight;

    private GameObject mainCamera;

    private string qrString;
    public GameObject whiteDangle;
    public GameObject blackDangle;

    private const int delim = 124;
    private const int blackModule = 49;
    private const int whiteModule = 48;
    public GameObject viewing;
    public GameObject DangleArt;

    public float cubebase;
    public float maxMoveTowards;
    public float distort;
    public GameObject dangleCentre;
    public GameObject dangleEyePrefab;

    public GameObject relativePoint;

    private int code;

    // Start is called before the first frame update
    void Start()
    {
        GenerateDangleQR();
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    private void GenerateDangleQR(){
        // The code is picked the same way as in CubeGenerator, starting at 100000.
        SetCode(Mathf.FloorToInt((Random.value* 900000)) + 100000);
        qrString = GameObject.FindGameObjectWithTag("QRManager").GetComponent<PopulateQR>().ReturnQRBinaryString("PINK STAND: " + GetCode().ToString(), true, false);

        for (int i = 0; i < qrString.Length; i++)
        {
            // Delimiter characters are skipped but still advance i, so each one takes a slot in
            // the grid layout below.
            if (qrString[i] != delim){
                int thisChar = qrString[i];
                // e.g. i=30 gives column 1, row offset -4*0.03.
                Vector3 thisModulePosition = new Vector3(i/26 *0.03f, -i%26 *0.03f, 0) + new Vector3(-4.85f, 1.5f, 2.3f) + relativePoint.transform.position;
                // Characters are compared by code, so blackModule and whiteModule match the digits
                // '1' and '0'; anything else is logged and creates no object.
                if (thisChar == blackModule) {
                    GameObject thisModule = Instantiate(blackDangle);
                    Animator thisAnimator = thisModule.transform.Find("DangleBerryObject").GetComponent<Animator>();
                    ModuleTransform(thisModule, thisModulePosition);
                    thisAnimator.SetFloat("Speed", Random.value *0.5f);
                    thisAnimator.SetFloat("CycleOffset", Random.value);
                } else if (thisChar == whiteModule) {
                    GameObject thisModule = Instantiate(whiteDangle);
                    Animator thisAnimator = thisModule.transform.Find("DangleBerryObject").GetComponent<Animator>();
                    ModuleTransform(thisModule, thisModulePosition);
                    thisAnimator.SetFloat("Speed", Random.value *0.5f);
                    thisAnimator.SetFloat("CycleOffset", Random.value);

                } else {
                    Debug.Log("Invalid Module " + thisChar.ToString());
                }
                
            }
        }

        GameObject thisEye = Instantiate(dangleEyePrefab);
        // The eye prefab keeps its own position, shifted by relativePoint like the module grid.
        thisEye.transform.position += relativePoint.transform.position;
        thisEye.transform.SetParent(DangleArt.transform);
    }

    private void ModuleTransform(GameObject thisModule, Vector3 thisModulePosition){
        thisModule.transform.position = thisModulePosition;

        // A random pull from 0 to maxMoveTowards; MoveTowards stops at the viewing point, so a
        // module closer than the pull ends on it.
        float moveTowards = Random.value * maxMoveTowards;

        thisModule.transform.position = Vector3.MoveTowards(thisModule.transform.position, viewing.transform.position, moveTowards);

        // Both points use headHeight for y, so the facing is level and points from dangleCentre
        // out toward the module.
        thisModule.transform.rotation = Quaternion.LookRotation(new Vector3(thisModule.transform.position.x, headHeight, thisModule.transform.position.z) - new Vector3(dangleCentre.transform.position.x, headHeight, dangleCentre.transform.position.z));

        // Modules pulled further toward the viewer are made smaller; for example cubebase 1,
        // distort 0.5 and a pull of 0.4 give a scale of 0.8.
        float transformValue = cubebase - (distort * moveTowards);
        thisModule.transform.localScale = new Vector3(transformValue, transformValue, transformValue);
        
        thisModule.transform.SetParent(DangleArt.transform);
    }

    public void SetCode(int thisCode)
    {
        code = thisCode;
    }

    public int GetCode()
    {
        return code;
    }
    
}
