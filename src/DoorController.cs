/*
 * Drives a hinged door through locked, ajar and open states. The outline is green when unlocked
 * and red when locked; ClickDoor rattles a locked door and starts the full opening of an unlocked
 * one. StartAdjaring unlocks the door and swings it toward maxAdjar, and StartOpening stops that
 * swing and goes on to maxOpen; both add to the same doorRotation total, so the full opening picks
 * up from the ajar angle. reverse_door swings it the other way.
 */
using EPOOutline;
using UnityEngine.UI;
using UnityEngine;
using UnityEngine.EventSystems;

public class DoorController : MonoBehaviour {

    private bool adjar;
    private bool open;
    private bool opening;
    private bool adjaring;

    public bool unlocked;
    public bool reverse_door;
    
    public float adjarSpeed;
    public float openSpeed;
    public float maxAdjar;
    public float maxOpen;

    public AudioClip doorAdjar;
    public AudioClip doorCreak;
    public AudioClip doorRattle;

    public GameObject doorHinges;

    private float doorRotation;

    // Start is called before the first frame update
    void Start(){
        if (unlocked) {
            gameObject.GetComponent<Outlinable>().OutlineParameters.Color = Color.green;
        } else {
            gameObject.GetComponent<Outlinable>().OutlineParameters.Color = Color.red;
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (opening){
           Opening(); 
        }
        if(adjaring){
            Adjaring();
        }
    }


    public void StartOpening(){
        // Returning early keeps repeated calls from restarting the creak; clearing adjaring stops
        // the ajar swing from turning alongside the full opening.
        if(opening){
            return;
        }
        opening = true;
        adjaring = false;
        GetComponent<AudioSource>().clip = doorCreak;
        GetComponent<AudioSource>().pitch = 1;
        GetComponent<AudioSource>().Play();
    }

    private void Opening(){
        // Once the total passes maxOpen the box collider is switched off; the total can overshoot
        // by one frame's step.
        if (doorRotation > maxOpen){
            opening = false;
            open = true;
            GetComponent<BoxCollider>().enabled = false;
            return;
        }
        doorRotation += Mathf.Abs(openSpeed * Time.deltaTime);
        if (reverse_door)
        {
            doorHinges.transform.RotateAround(doorHinges.transform.position, Vector3.up, -openSpeed * Time.deltaTime);
        }
        else
        {
            doorHinges.transform.RotateAround(doorHinges.transform.position, Vector3.up, openSpeed * Time.deltaTime);
        }
    }

    public void StartAdjaring(){
        if(adjaring){
            return;
        }
        adjaring = true;
        // Setting unlocked here means a later ClickDoor opens the door instead of rattling it.
        unlocked = true;
        gameObject.GetComponent<Outlinable>().OutlineParameters.Color = Color.green;

        GetComponent<AudioSource>().clip = doorAdjar;
        GetComponent<AudioSource>().pitch = 1;
        GetComponent<AudioSource>().Play();
    }

    private void Adjaring(){
        if (doorRotation > maxAdjar){
            adjaring = false;
            adjar = true;
            return;
        }
        doorRotation += Mathf.Abs(openSpeed * Time.deltaTime);

        if (reverse_door)
        {
            doorHinges.transform.RotateAround(doorHinges.transform.position, Vector3.up, -adjarSpeed * Time.deltaTime);
        }
        else
        {
            doorHinges.transform.RotateAround(doorHinges.transform.position, Vector3.up, adjarSpeed * Time.deltaTime);
        }
    }


    public void ClickDoor(){
        if(!unlocked){
            GetComponent<AudioSource>().clip = doorRattle;
            // A pitch from 1 to 1.1 makes repeated rattles sound slightly different.
            GetComponent<AudioSource>().pitch = 1 + (Random.value*0.1f);
            GetComponent<AudioSource>().Play();
            return;
        }

        // An open door ignores clicks; one still opening calls StartOpening, which returns at
        // once.
        if(!open){
            StartOpening();
        }
    }

    public bool IsUnlocked(){
        return unlocked;
    }
    
}
