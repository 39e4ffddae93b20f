/*
 * Tracks which area of the scene the camera is in and switches music, videos, panels and cameras
 * to match. WhereAmIUpdate turns the scene camera's position into a place number every frame.
 * CheckChangeOfPlace acts only when that number differs from the last one it handled. The class
 * also swaps between the free scene camera, a riding camera toggled with R and a paused main menu,
 * setting Time.timeScale with each. Other scripts read the place through WhereAmI.
 */
using UnityEngine;
using Steamworks;
using UnityEngine.Video;
using TMPro;

public class SceneController : MonoBehaviour
{
    public bool debugMode;
    public GameObject sceneCamera;
    public GameObject UICamera;
    public GameObject ridingCamera;
    public GameObject securityCamera;
    public GameObject MainMenu;
    public GameObject menuButton;
    public GameObject CongratulationsPanel;
    public GameObject actionBlock;
    int whereIam;
    bool riding;
    MusicController musicController;
    public bool startWithUI;
    int lastPlace;
    SteamAchievements steamAchievements;
    public VideoPlayer chillVideo;
    public VideoPlayer jigsawVideo;

    void Awake()
    {
        musicController = FindObjectOfType<MusicController>();
        steamAchievements = FindObjectOfType<SteamAchievements>();
        whereIam = WhereAmIUpdate();
        CongratulationsPanel.SetActive(false);
    }
    void Start()
    {
        // -1 matches no place, so the first check always applies the settings for the starting
        // place.
        lastPlace = -1;
        CheckChangeOfPlace();
        riding = false;
        

        foreach(GameObject newKey in GameObject.FindGameObjectsWithTag("Words")){
            // Each label gets the material name of its grandparent's renderer, so that grandparent
            // needs a MeshRenderer.
            GameObject thisKey = newKey.transform.parent.parent.gameObject;
            newKey.GetComponent<TMP_Text>().text = thisKey.GetComponent<MeshRenderer>().sharedMaterial.name;
        }

        if(startWithUI){
            ShowUICamera();
        }
    }

    void Update()
    {
        whereIam = WhereAmIUpdate();
        CheckChangeOfPlace();
        // Riding toggles only in place 2 while the menu is hidden. Leaving riding passes false, so
        // music is not resumed.
        if(Input.GetKeyDown(KeyCode.R) && whereIam == 2 && !MainMenu.activeSelf){
            if(riding){
                SceneOnlyCamera(false);
                riding = false;
            }
            else{
                SwitchToRidingCamera();
                riding = true;
            }
        }

        if(debugMode){
            if(Input.GetKeyDown(KeyCode.Space)){
                // Passing true asks Steam to reset achievements along with stats.
                SteamUserStats.ResetAllStats(true);
            }
        }
    }

    public void QuitGame(){
        Application.Quit();
    }

    /// <summary>
    /// Checks run in order and the first match wins, so x above 14 gives 4 at any height. For
    /// example, (5, 2, 20) has y above 0, x not below -10 and z above 14, so it gives 3.
    /// </summary>
    int WhereAmIUpdate(){
        if(sceneCamera.transform.position.x > 14.0f){ // action block area
            return 4;
        }
        if(sceneCamera.transform.position.y > 0){ //main area

            if(sceneCamera.transform.position.x < -10.0f){ // final Zone
                return 8;
            }

            if(sceneCamera.transform.position.z > 14.0f){ //Key / gears area
                return 3;
            }

            if(sceneCamera.transform.position.x < 1.5f){ //Front door area
                return 1;
            }

            return 2; // Somewhere else in the middle
        }
        if(sceneCamera.transform.position.z < 1.5f){ //Mothers day area other details
            if(sceneCamera.transform.position.x > -7.45){ // Clock / details area
                return 5;
            }
            return 6; //Door and pillars
        }
        else{
            if(sceneCamera.transform.position.x > 0.0f){ // Main area in the back
                return 7;
            }
            return 6;// Door and pillars
        }
    }

    public int WhereAmI(){
        return whereIam;
    }

    public void SceneOnlyCamera(bool resumeMusic){
        sceneCamera.GetComponent<Camera>().enabled = true;
        sceneCamera.GetComponent<CameraController>().enabled = true;
        ridingCamera.GetComponent<Camera>().enabled = false;
        MainMenu.SetActive(false);
        Time.timeScale = 1.0f;
        menuButton.SetActive(true);


        // Music resumes only when asked. The R-key path passes false.
        if(resumeMusic){
            musicController.ResumeMusic();
        }
    }

    void ShowUICamera(){
        menuButton.SetActive(false);
        sceneCamera.GetComponent<Camera>().enabled = true;
        // The camera stays on behind the menu but its controller is off. timeScale 0 freezes
        // time-scaled motion until a camera switch sets it back to 1.
        sceneCamera.GetComponent<CameraController>().enabled = false;
        ridingCamera.GetComponent<Camera>().enabled = false;
        MainMenu.SetActive(true);
        Time.timeScale = 0.0f;
        // Clearing riding makes the next R press go to the riding camera.
        riding = false;

        musicController.PauseMusic();

    }

    /// <summary>
    /// This does not set riding. The toggle in Update sets it after the call.
    /// </summary>
    public void SwitchToRidingCamera(){
        ridingCamera.GetComponent<Camera>().enabled = true;
        sceneCamera.GetComponent<Camera>().enabled = false;
        sceneCamera.GetComponent<CameraController>().enabled = false;
        MainMenu.SetActive(false);
        Time.timeScale = 1.0f;
        menuButton.SetActive(true);
    }

    public void MenuButton(){
        ShowUICamera();
    }

    void CheckChangeOfPlace(){
        // This reads the cached place, so whereIam must be updated before the call.
        int checkPlace = WhereAmI();
        if(checkPlace != lastPlace){
            musicController.ChangeMusic(checkPlace, false);
            lastPlace = checkPlace;
            if(checkPlace == 2 || checkPlace == 3){
                chillVideo.Play();
            }
            else{
                chillVideo.Pause();
            }
            // The menu button stays hidden until a camera switch shows it again.
            if(checkPlace == 8){
                DisplayCongratulationsPanel();
                menuButton.SetActive(false);
            }
            if(checkPlace == 5){
                FindObjectOfType<NewtonCradle>().SlowBalls();
                securityCamera.SetActive(true);
                jigsawVideo.Play();
            }
            else{
                securityCamera.SetActive(false);
                jigsawVideo.Pause();
            }
            if(checkPlace == 7){
                musicController.PlayBoilerAmbiance();
            }
            else{
                musicController.StopBoilerAmbiance();
            }
        }
    }

    public int GetLastPlace(){
        return lastPlace;
    }

    void DisplayCongratulationsPanel(){
        CongratulationsPanel.SetActive(true);
    }
}
