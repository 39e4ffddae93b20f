/*
 * Runs an on-screen keypad that builds up to six digits, with C as backspace and E as enter, and
 * shows the entry on a child TMP text called Screen. On enter, keyPadNum selects which puzzle's
 * code the entry must match, found with FindObjectOfType. A match, or backdoorEnabled, plays the
 * success clip and triggers that keypad's effect: starting tube balls, unlocking indicators,
 * unlocking a cap, or opening actionObject's door. Every key press plays a clip through the
 * object's single AudioSource.
 */
using TMPro;
using UnityEngine;

public class KeyPadController : MonoBehaviour
{
    /// <summary>
    /// Current entry as text; "0" stands for empty, and the entry never exceeds six characters.
    /// </summary>
    string enterString;

    //An audo clip on push, success, fail and clear
    public AudioClip numberButton;
    public AudioClip success;
    public AudioClip fail;
    public AudioClip clear;
    public AudioClip full;

    //The id number of the keypad in the scene
    public int keyPadNum;
    /// <summary>
    /// When true, every enter counts as correct whatever was typed.
    /// </summary>
    public bool backdoorEnabled;
    //Allow for when the game object has different names
    public GameObject actionObject;

    // Start is called before the first frame update
    void Start()
    {
        // Begins at the empty marker "0" and shows it at once.
        enterString = "0";
        RefreshKeyPadScreen();
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public void ProcessButton (string buttonName)
    {
        int length = enterString.Length;

        // The key is the character at index 7 of the button's name, so names must be at least
        // eight characters long or Substring throws.
        string button = buttonName.Substring(7,1);
        if (button == "C")
        {
            // Backspace: "123" becomes "12", while a single character, including "0", resets to
            // "0".
            if (length < 2)
            {
                enterString = "0";
            }
            else
            {
                enterString = enterString.Substring(0, length - 1);
            }
            PlaySound(clear, 1f);
            RefreshKeyPadScreen();
            return;
        }

        if (button == "E")
        {
            // The entry is left unchanged after enter, so a wrong code stays on screen to be
            // corrected.
            switch (keyPadNum)
            {
                case 1:
                    KeyPad1Enter();
                    break;
                case 2:
                    KeyPad2Enter();
                    break;
                case 3:
                    KeyPad3Enter();
                    break;
                case 4:
                    KeyPad4Enter();
                    break;
                case 5:
                    KeyPad5Enter();
                    break;
                case 6:
                    KeyPad6Enter();
                    break;
                case 7:
                    KeyPad7Enter();
                    break;
                case 8:
                    KeyPad8Enter();
                    break;
                case 9:
                    KeyPad9Enter();
                    break;
                case 10:
                    KeyPad10Enter();
                    break;
                default:
                    Debug.Log("Someting is not right with these Key Pads " + keyPadNum.ToString());
                    break;
            }
            return;
        }

        //Else must be a number
        int digit = 1;
        // Only the ten digit characters get past this switch; anything else is logged and ignored.
        switch (button)
        {
            case "1":
                digit = 1;
                break;
            case "2":
                digit = 2;
                break;
            case "3":
                digit = 3;
                break;
            case "4":
                digit = 4;
                break;
            case "5":
                digit = 5;
                break;
            case "6":
                digit = 6;
                break;
            case "7":
                digit = 7;
                break;
            case "8":
                digit = 8;
                break;
            case "9":
                digit = 9;
                break;
            case "0":
                digit = 0;
                break;
            default:
                Debug.Log("Invalid Button " + button);
                return;
        }

        // The length check comes after the digit is validated; a seventh digit plays the full clip
        // and is dropped.
        if (length >= 6)
        {
            PlaySound(full, 1f);
            return;
        }

        // Higher digits sound higher: 0 gives pitch 1.2, 5 gives 1.4, 9 gives 1.56.
        float pitchMod = 1.2f + digit * 0.04f;
        PlaySound(numberButton, pitchMod);
        // A first digit replaces the "0" marker, so pressing 0 on an empty entry keeps it "0" and
        // no leading zero can be entered.
        if (enterString == "0")
        {
            enterString = button;
        }
        else
        {
            enterString = enterString + button;
        }
        RefreshKeyPadScreen();  
    }

    void RefreshKeyPadScreen ()
    {
        transform.Find("Screen").GetComponent<TMP_Text>().text = enterString;
    }

    void PlaySound (AudioClip thisClip, float pitchMod)
    {
        // Pitch stays set on the AudioSource, so other sounds pass 1 to reset it.
        GetComponent<AudioSource>().pitch = pitchMod;
        GetComponent<AudioSource>().clip = thisClip;
        GetComponent<AudioSource>().Play();
    }

    void KeyPad1Enter()
    {
        // Compares text, so the entry must equal the code's decimal form exactly.
        if (enterString == FindObjectOfType<DangleController>().GetCode().ToString() || backdoorEnabled)
        {
            PlaySound(success, 1f);
            FindObjectOfType<TubeController>().StartBAllsRising();
            SwapLights();
        }
        else
        {
            PlaySound(fail, 1f);
        }
    }

    void KeyPad2Enter()
    {
        

    }

    void KeyPad3Enter()
    {
        if (enterString == FindObjectOfType<CubeGenerator>().GetCode().ToString() || backdoorEnabled)
        {
            PlaySound(success, 1f);
            FindObjectOfType<TubeController>().UnlockIndicators();
            SwapLights();
        } 
        else
        {
            PlaySound(fail, 1f);
        }
    }

    void KeyPad4Enter()
    {
        if (enterString == FindObjectOfType<SlidingPuzzle>().GetCode().ToString() || backdoorEnabled)
        {
            PlaySound(success, 1f);
            FindObjectOfType<CapController>().SetIsLocked(false);
            SwapLights();
        }
        else
        {
            PlaySound(fail, 1f);
        }
    }

    void KeyPad5Enter()
    {
        
    }

    void KeyPad6Enter()
    {
        if (enterString == FindObjectOfType<QRMemoryGame>().GetCode().ToString() || backdoorEnabled)
        {
            PlaySound(success, 1f);
            // Door keypads play success but do not call SwapLights; of the shown handlers, only
            // keypads 1, 3 and 4 switch the lights.
            actionObject.GetComponent<DoorController>().StartAdjaring();
        }
        else
        {
            PlaySound(fail, 1f);
        }
    }

    void KeyPad7Enter()
    {
        if (enterString == FindObjectOfType<QRMatGenerator>().GetCode().ToString() || backdoorEnabled)
        {
            PlaySound(success, 1f);
            actionObject.GetComponent<DoorController>().StartAdjaring();
        }
        else
        {
            PlaySound(fail, 1f);
        }
    }

    void KeyPad8Enter()
    {
        if (FindObjectOfType<GenerateJigsaw>().GetCode().ToString() == enterString || backdoorEnabled)
        {
            PlaySound(success, 1f);
            actionObject.GetComponent<DoorController>().StartAdjaring();
        }
        else
        {
            PlaySound(fail, 1f);
        }
    }

    void KeyPad9Enter()
    {
        if (FindObjectOfType<GeneratePuzzleBox>().GetCode().ToString() == enterString || backdoorEnabled)
        {
            PlaySound(success, 1f);
            actionObject.GetComponent<DoorController>().StartAdjaring();
        }
        else
        {
            PlaySound(fail, 1f);
        }
    }

    void KeyPad10Enter()
    {
        if (FindObjectOfType<TubeController>().GetCode().ToString() == enterString || backdoorEnabled)
        {
            PlaySound(success, 1f);
            actionObject.GetComponent<DoorController>().StartAdjaring();
        }
        else
        {
            PlaySound(fail, 1f);
        }
    }

    void SwapLights()
    {
        // Expects sibling objects GreenGlow, RedGlow, GreenOff and RedOff under the parent; the
        // green glow and red off meshes show, the other two hide.
        transform.parent.Find("GreenGlow").gameObject.GetComponent<MeshRenderer>().enabled = true;
        transform.parent.Find("RedGlow").gameObject.GetComponent<MeshRenderer>().enabled = false;
        transform.parent.Find("GreenOff").gameObject.GetComponent<MeshRenderer>().enabled = false;
        transform.parent.Find("RedOff").gameObject.GetComponent<MeshRenderer>().enabled = true;
    }
}
