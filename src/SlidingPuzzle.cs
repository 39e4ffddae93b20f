/*
 * Builds a nine-tile sliding puzzle whose tiles together show a 27 by 27 pattern read from a
 * binary string. It shuffles the tiles and awards a Steam achievement when they are put back
 * together. Awake picks a random code and asks PopulateQR for the string that encodes it. Start
 * paints every module from that string, records the starting gap and then swaps objects around.
 * Tiles read and update the shared gap position and slide lock through the getters and setters,
 * play sounds through PlayClip, and call CheckAchievement after each completed move.
 */
using UnityEngine;
using Steamworks;

public class SlidingPuzzle : MonoBehaviour
{
    /// <summary>
    /// Shared lock: a tile sets it when its slide starts and clears it on arrival, so only one tile
    /// moves at a time.
    /// </summary>
    bool midSlide;
    public GameObject startGap;
    public AudioClip slide;
    public AudioClip fail;
    string QRString;
    public GameObject BL;
    public GameObject BM;
    public GameObject BR;
    public GameObject ML;
    public GameObject MM;
    public GameObject MR;
    public GameObject TL;
    public GameObject TM;
    public GameObject TR;
    /// <summary>
    /// World position of the empty slot. Each accepted move swaps it with the moving tile's
    /// position.
    /// </summary>
    Vector3 gapPosition;
    int code;
    public Material DarkModule;
    public Material LightModule;
    public Material edgeModule;
    SteamAchievements steamAchievements;


    void Awake()
    {
        // Random.value lies in 0 to 1 inclusive, so the code runs from 100000 to 1000000, and only
        // the top value has seven digits.
        SetCode(Mathf.FloorToInt(Random.value * 900000) + 100000);
        // GetChar reads the returned string one character per module.
        QRString = GameObject.FindGameObjectWithTag("QRManager").GetComponent<PopulateQR>().ReturnQRBinaryString("GREY STAND: " + GetCode().ToString(), false, true);
        steamAchievements = FindObjectOfType<SteamAchievements>();
    }
    void Start()
    {

        // Modules are painted before any objects are swapped below.
        AddMaterialsToModules();
        // The gap starts at startGap's world position. Tiles compare their own world positions
        // against it.
        gapPosition = startGap.transform.position;
        // Swaps world positions of two random SliderTileQR objects, 12 times. Picking the same
        // object twice changes nothing. Random.value can return 1, which wraps to index 0. With no
        // SliderTileQR objects, the modulo throws.
        SliderTileQR[] allSliders = FindObjectsOfType<SliderTileQR>();
        for(int i = 0; i < 12; i++){
            GameObject firstTile = allSliders[Mathf.FloorToInt(Random.value * allSliders.Length) % allSliders.Length].gameObject;
            GameObject secondTile = allSliders[Mathf.FloorToInt(Random.value * allSliders.Length) % allSliders.Length].gameObject;
            Vector3 temp = firstTile.transform.position;
            firstTile.transform.position = secondTile.transform.position;
            secondTile.transform.position = temp;
        }

    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public bool IsMidSlide(){
        return midSlide;
    }
    public void SetMidSlide(bool thisMidSlideValue){
        midSlide = thisMidSlideValue;
    }
    public Vector3 GetGapPosition(){
        return gapPosition;
    }

    public void SetGapPosition(Vector3 thisGapPosition){
        gapPosition = thisGapPosition;
    }

    /// <summary>
    /// Needs an AudioSource on this object. Setting the clip and then calling Play restarts the
    /// sound on every tap.
    /// </summary>
    public void PlayClip(bool success){
        if(success){
            GetComponent<AudioSource>().clip = slide;
        }
        else{
            GetComponent<AudioSource>().clip = fail;
        }
        GetComponent<AudioSource>().Play();        
    }

    public int GetChar(int pos){
        // Any character other than '1' reads as 0. A pos past the end of the string throws.
        if(QRString[pos] == '1'){
            return 1;
        }
        else{
            return 0;
        }
    }

    public void SetCode(int thisCode){
        code = thisCode;
    }

    public int GetCode(){
        return code;
    }

    /// <summary>
    /// Each of the nine tiles has 81 child modules at "Row (r)/Col (c)", with r and c from 1 to 9.
    /// The module at row r, col c of the block at grid row R, grid col C takes bit (R*9 + r-1)*27 +
    /// (C*9 + c-1), reading the string row by row as a 27-wide grid. For block (0,1) at module row
    /// 3, col 4, that is (0+2)*27 + (9+3) = 66. Modules on the outer ring of the whole grid get
    /// edgeModule instead, so their bits are never shown.
    /// </summary>
    void AddMaterialsToModules(){

        // top left

        int topLeftRow = 0, topLeftCol = 0;
        int topMiddleRow = 0;
        int topMiddleCol = 1;

        int topRightRow = 0;
        int topRightCol = 2;

        int middleLeftRow = 1;
        int middleLeftCol = 0;

        int middleMiddleRow = 1;
        int middleMiddleCol = 1;

        int middleRightRow = 1;
        int middleRightCol = 2;

        int bottomLeftRow = 2;
        int bottomLeftCol = 0;

        int bottomMiddleRow = 2;
        int bottomMiddleCol = 1;

        int bottomRightRow = 2;
        int bottomRightCol = 2;

        

        // Each pass paints the same module position on all nine tiles.
        for(int moduleRow = 0; moduleRow< 9; moduleRow++){
            for(int moduleCol = 0; moduleCol< 9; moduleCol++){

                string modulePath = "Row (" + (moduleRow+1).ToString() + ")";
                modulePath += "/Col (" + (moduleCol+1).ToString() + ")";

                
                // If a module path is missing, Find returns null and this line throws.
                GameObject TLModule = TL.transform.Find(modulePath).gameObject;
                if((moduleRow+1) == 1 || (moduleCol+1) == 1){
                    TLModule.GetComponent<MeshRenderer>().sharedMaterial = edgeModule;
                }
                else if(GetChar((topLeftRow*9 + moduleRow) * (9*3) + (topLeftCol*9 + moduleCol)) == 0){
                    TLModule.GetComponent<MeshRenderer>().sharedMaterial = LightModule;
                }
                else{
                    TLModule.GetComponent<MeshRenderer>().sharedMaterial = DarkModule;
                }

                // ML
                GameObject MLModule = ML.transform.Find(modulePath).gameObject;
                // ML is painted from block row 0, col 1, so its top row lies on the grid's outer
                // edge.
                if((moduleRow+1) == 1){
                    MLModule.GetComponent<MeshRenderer>().sharedMaterial = edgeModule;
                }
                else if(GetChar((topMiddleRow*9 + moduleRow) * (9*3) + (topMiddleCol*9 + moduleCol)) == 0){
                    MLModule.GetComponent<MeshRenderer>().sharedMaterial = LightModule;
                }
                else{
                    MLModule.GetComponent<MeshRenderer>().sharedMaterial = DarkModule;
                }

                // BL
                GameObject BLModule = BL.transform.Find(modulePath).gameObject;
                // BL takes block row 0, col 2, the top right corner, so its top row and right
                // column are edges.
                if((moduleRow+1) == 1 || (moduleCol+1) == 9){
                    BLModule.GetComponent<MeshRenderer>().sharedMaterial = edgeModule;
                }
                else if(GetChar((topRightRow*9 + moduleRow) * (9*3) + (topRightCol*9 + moduleCol)) == 0){
                    BLModule.GetComponent<MeshRenderer>().sharedMaterial = LightModule;
                }
                else{
                    BLModule.GetComponent<MeshRenderer>().sharedMaterial = DarkModule;
                }

                // TM
                GameObject TMModule = TM.transform.Find(modulePath).gameObject;
                // TM takes block row 1, col 0, so only its left column is an edge.
                if((moduleCol+1) == 1){
                    TMModule.GetComponent<MeshRenderer>().sharedMaterial = edgeModule;
                }
                else if(GetChar((middleLeftRow*9 + moduleRow) * (9*3) + (middleLeftCol*9 + moduleCol)) == 0){
                    TMModule.GetComponent<MeshRenderer>().sharedMaterial = LightModule;
                }
                else{
                    TMModule.GetComponent<MeshRenderer>().sharedMaterial = DarkModule;
                }

                // MM
                GameObject MMModule = MM.transform.Find(modulePath).gameObject;
                // The centre block touches no outer edge, so every module shows its bit.
                if(GetChar((middleMiddleRow*9 + moduleRow) * (9*3) + (middleMiddleCol*9 + moduleCol)) == 0){
                    MMModule.GetComponent<MeshRenderer>().sharedMaterial = LightModule;
                }
                else{
                    MMModule.GetComponent<MeshRenderer>().sharedMaterial = DarkModule;
                }

                // BM
                GameObject BMModule = BM.transform.Find(modulePath).gameObject;
                // BM takes block row 1, col 2, so its right column is an edge.
                if((moduleCol+1) == 9){
                    BMModule.GetComponent<MeshRenderer>().sharedMaterial = edgeModule;
                }
                else if(GetChar((middleRightRow*9 + moduleRow) * (9*3) + (middleRightCol*9 + moduleCol)) == 0){
                    BMModule.GetComponent<MeshRenderer>().sharedMaterial = LightModule;
                }
                else{
                    BMModule.GetComponent<MeshRenderer>().sharedMaterial = DarkModule;
                }

                // TR
                GameObject TRModule = TR.transform.Find(modulePath).gameObject;
                // TR takes block row 2, col 0, so its bottom row and left column are edges.
                if((moduleRow+1) == 9 || (moduleCol+1) == 1){
                    TRModule.GetComponent<MeshRenderer>().sharedMaterial = edgeModule;
                }
                else if(GetChar((bottomLeftRow*9 + moduleRow) * (9*3) + (bottomLeftCol*9 + moduleCol)) == 0){
                    TRModule.GetComponent<MeshRenderer>().sharedMaterial = LightModule;
                }
                else{
                    TRModule.GetComponent<MeshRenderer>().sharedMaterial = DarkModule;
                }

                // MR
                GameObject MRModule = MR.transform.Find(modulePath).gameObject;
                // MR takes block row 2, col 1, so its bottom row is an edge.
                if((moduleRow+1) == 9){
                    MRModule.GetComponent<MeshRenderer>().sharedMaterial = edgeModule;
                }
                else if(GetChar((bottomMiddleRow*9 + moduleRow) * (9*3) + (bottomMiddleCol*9 + moduleCol)) == 0){
                    MRModule.GetComponent<MeshRenderer>().sharedMaterial = LightModule;
                }
                else{
                    MRModule.GetComponent<MeshRenderer>().sharedMaterial = DarkModule;
                }

                GameObject BRModule = BR.transform.Find(modulePath).gameObject;
                // BR is the bottom right corner. The highest index read is (18+7)*27 + (18+7) =
                // 700, so the string needs at least 701 characters.
                if((moduleRow+1) == 9 || (moduleCol+1) == 9){
                    BRModule.GetComponent<MeshRenderer>().sharedMaterial = edgeModule;
                }
                else if(GetChar((bottomRightRow*9 + moduleRow) * (9*3) + (bottomRightCol*9 + moduleCol)) == 0){
                    BRModule.GetComponent<MeshRenderer>().sharedMaterial = LightModule;
                }
                else{
                    BRModule.GetComponent<MeshRenderer>().sharedMaterial = DarkModule;
                }
            }
        }
    }

    /// <summary>
    /// Tries the zero offset and then the eight combinations of plus or minus 3/9 on local x and z.
    /// It awards the same achievement for the first layout in which all nine tiles are shifted by
    /// that one offset, and only the centre case logs. If none matches, nothing happens.
    /// </summary>
    public void CheckAchievement(){
        
        if(CheckAchievementOffset(Vector3.zero)){
            steamAchievements.AddAchievement("TilePuzzleSolver");
            Debug.Log("Achievement TilePuzzleSolver Centre");
            return;
        }
        if(CheckAchievementOffset(new Vector3(-3.0f/9.0f, 0.0f, -3.0f/9.0f))){
            steamAchievements.AddAchievement("TilePuzzleSolver");
            return;
        }
        if(CheckAchievementOffset(new Vector3(-3.0f/9.0f, 0.0f, 0.0f))){
            steamAchievements.AddAchievement("TilePuzzleSolver");
            return;
        }
        if(CheckAchievementOffset(new Vector3(-3.0f/9.0f, 0.0f, 3.0f/9.0f))){
            steamAchievements.AddAchievement("TilePuzzleSolver");
            return;
        }
        if(CheckAchievementOffset(new Vector3(0.0f, 0.0f, -3.0f/9.0f))){
            steamAchievements.AddAchievement("TilePuzzleSolver");
            return;
        }
        if(CheckAchievementOffset(new Vector3(0.0f, 0.0f, 3.0f/9.0f))){
            steamAchievements.AddAchievement("TilePuzzleSolver");
            return;
        }
        if(CheckAchievementOffset(new Vector3(3.0f/9.0f, 0.0f, -3.0f/9.0f))){
            steamAchievements.AddAchievement("TilePuzzleSolver");
            return;
        }
        if(CheckAchievementOffset(new Vector3(3.0f/9.0f, 0.0f, 0.0f))){
            steamAchievements.AddAchievement("TilePuzzleSolver");
            return;
        }
        if(CheckAchievementOffset(new Vector3(3.0f/9.0f, 0.0f, 3.0f/9.0f))){
            steamAchievements.AddAchievement("TilePuzzleSolver");
            return;
        }
        
        
            
            
    }

    /// <summary>
    /// &amp;&amp; stops at the first tile out of place. Each of the nine fields needs a SliderTile
    /// component.
    /// </summary>
    public bool CheckAchievementOffset(Vector3 thisOffset){
        if (TL.GetComponent<SliderTile>().SamePositionAsStart(thisOffset) &&
            TM.GetComponent<SliderTile>().SamePositionAsStart(thisOffset) &&
            TR.GetComponent<SliderTile>().SamePositionAsStart(thisOffset) &&
            ML.GetComponent<SliderTile>().SamePositionAsStart(thisOffset) &&
            MM.GetComponent<SliderTile>().SamePositionAsStart(thisOffset) &&
            MR.GetComponent<SliderTile>().SamePositionAsStart(thisOffset) &&
            BL.GetComponent<SliderTile>().SamePositionAsStart(thisOffset) &&
            BM.GetComponent<SliderTile>().SamePositionAsStart(thisOffset) &&
            BR.GetComponent<SliderTile>().SamePositionAsStart(thisOffset)){
            return true;
        }
        else{   
            return false;
        }
    }
    
}
