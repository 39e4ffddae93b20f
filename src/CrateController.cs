/*
 * Opens a crate lid once: ClickCrate starts opening unless the crate is already open, and each
 * frame the hinge object turns about the world left axis until the summed angle passes maxOpen,
 * when the box collider is switched off.
 */
using UnityEngine.UI;
using UnityEngine;
using UnityEngine.EventSystems;

public class CrateController : MonoBehaviour {

    private bool open;
    private bool opening;

    public float openSpeed;
    public float maxOpen;

    public GameObject doorHinges;

    private float doorRotation;

    // Start is called before the first frame update
    void Start(){
        
    }

    // Update is called once per frame
    void Update(){
        if (opening){
           Opening(); 
        }
    }

    public void StartOpening(){
        if(opening){
            return;
        }
        opening = true;
        GetComponent<AudioSource>().Play();
    }

    private void Opening(){
        if (doorRotation > maxOpen){
            opening = false;
            open = true;
            GetComponent<BoxCollider>().enabled = false;
            return;
        }
        // The absolute step is summed, so a negative openSpeed still reaches maxOpen; the final
        // angle may pass maxOpen by one frame's step.
        doorRotation += Mathf.Abs(openSpeed * Time.deltaTime);
        doorHinges.transform.RotateAround(doorHinges.transform.position, Vector3.left, openSpeed * Time.deltaTime);
    }

    public void ClickCrate(){
        if(!open){
            StartOpening();
        }
    }

}
