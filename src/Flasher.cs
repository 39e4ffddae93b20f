/*
 * Runs one cell of a memory game grid. Start finds the cell's character in the QRMemoryGame string
 * from numbers in its own and its parent's names, and may reveal it at once. A five phase timer
 * then cycles: in phases 0 to 2 the cells whose third matches show the answer, phase 3 shows the
 * player's choices for five seconds, other phases show choices for one second. The lead cell
 * animates the eye each cycle and checks all cells for the achievement.
 */
using UnityEngine;
using System;

public class Flasher : MonoBehaviour {

    private int revealPhase;
    private float nextRevealTime;
    private int thisThird;
    public int setValue = 2;

    private QRMemoryGame QRMemoryGame;

    private SteamAchievements steamAchievements;

    public bool LeadFlasher;

    private const int delim = 124;
    private const int charOne = 49;
    private const int charZero = 48;

    public Material black;
    public Material white;
    public Material undecided;
    

    private char value;
    private int valueInt;

    private bool achMet;

    private AudioSource clickSource;

    void Awake(){
        this.QRMemoryGame = GameObject.FindGameObjectWithTag("MemoryGame").GetComponent<QRMemoryGame>();
        steamAchievements = FindObjectOfType<SteamAchievements>();
        clickSource = GameObject.FindGameObjectWithTag("MemoryGame").GetComponent<AudioSource>();
        
    }

    void Start()
    {
        // Fixed positions in the names are read as two digit numbers; a name too short or not
        // numeric there makes Substring or Parse throw.
        int thisSeriesNo = Int32.Parse(this.name.Substring(9,2));
        int thisBucketNo = Int32.Parse(transform.parent.name.Substring(12,2));
        // For example series 5 in bucket 3 gives 22 + 24 * 27 = 670.
        int stringPos = (27- thisSeriesNo) + ((27- thisBucketNo) * 27);
        // Series 1 to 9 give 0, 10 to 18 give 1 and 19 to 27 give 2, matching revealPhase 0 to 2.
        thisThird = Mathf.FloorToInt(thisSeriesNo / 9.05f);

        value = this.QRMemoryGame.GetChar(stringPos);

        if (value == '1')
        {
            valueInt = 1;
        } else
        {
            valueInt = 0;
        }
        
        // Preset cells take the correct value as the player's choice, so they count as right for
        // the achievement.
        if ((UnityEngine.Random.value*100) < this.QRMemoryGame.percentShowing )
        {
            setValue = valueInt;
            RevealMe();
        }

        nextRevealTime = Time.time + 1;
    }

    void Update()
    {
        // The next time is added to the scheduled time rather than to Time.time, so the cycle
        // keeps its pace after a short stall.
        if (Time.time > nextRevealTime){
            ChangeRevealPhase();
        }
    }

    public void TappedMe(){
        // Cycles 0, 1, 2, 0: white, black, undecided, each with a higher click pitch.
        setValue ++;
        if (setValue == 3){
            setValue = 0;
        }
        ShowSetColour(true);
    }

    private void ShowSetColour(bool playSound){
        switch (setValue)
        {
            case 0:
                GetComponent<MeshRenderer>().sharedMaterial = white;
                if(playSound){
                    clickSource.pitch = 1f;
                    clickSource.Play();
                }
                break;
            case 1:
                GetComponent<MeshRenderer>().sharedMaterial = black;
                if(playSound){
                    clickSource.pitch = 1.1f;
                    clickSource.Play();
                }
                break;
            case 2:
                GetComponent<MeshRenderer>().sharedMaterial = undecided;
                if(playSound){
                    clickSource.pitch = 1.2f;
                    clickSource.Play();
                }
                break;
            default:
                Debug.Log("Defaults, value = " + setValue.ToString());
                break;

        }
    }

    public void RevealMe()
    {
        if (value == '1')
        {
            GetComponent<MeshRenderer>().sharedMaterial = black;
        }
        else {
            GetComponent<MeshRenderer>().sharedMaterial = white;
        }
    }

    private void ChangeRevealPhase()
    {
        revealPhase ++;
        if (revealPhase > 4)
        {
            revealPhase = 0;
            if(LeadFlasher) {
                transform.parent.parent.parent.GetComponent<QRMemoryGame>().AnimateLeftEye();
            }
        }
        if (revealPhase == 3)
        {
            // Phase 3 lasts five seconds and the others one, so a full cycle takes nine seconds;
            // achMet keeps the lead cell from granting the award again.
            nextRevealTime += 5;
            ShowSetColour(false);
            if(!achMet && LeadFlasher){
                CheckForAchievement();
            }
        }
        else {
            nextRevealTime ++;
            if (revealPhase == thisThird)
            {
                RevealMe();
            } else {
                ShowSetColour(false);
            }
        }
    }

    public void CheckForAchievement(){
        bool achValue = true;
        Flasher [] allFlashers = FindObjectsOfType<Flasher>();
        // Disabled Flasher components are left out; the scan stops at the first enabled cell whose
        // choice is wrong.
        foreach (Flasher thisFlasher in allFlashers) {
            if (thisFlasher.enabled) {
                if(!thisFlasher.IsCorrectValue()){
                    achValue = false;
                    break;
                }
            }
        }
        if(achValue){
            Debug.Log("Achievement met");
            steamAchievements.AddAchievement("Memoriser");
            achMet = true;
        }
    }

    public bool IsCorrectValue(){
        return (setValue == valueInt);
    }

}
