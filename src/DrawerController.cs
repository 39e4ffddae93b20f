/*
 * Slides a drawer open once: ClickDrawer starts the motion unless it is already open, and each
 * frame the accumulated distance becomes the local z position until it passes maxOpen, when the
 * box collider is switched off.
 */
using UnityEngine.UI;
using UnityEngine;
using UnityEngine.EventSystems;

public class DrawerController : MonoBehaviour {

    private bool open;
    private bool opening;

    public float openSpeed;
    public float maxOpen;


    private float drawerOpening;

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
        if (drawerOpening > maxOpen){
            opening = false;
            open = true;
            GetComponent<BoxCollider>().enabled = false;
            return;
        }
        drawerOpening += Mathf.Abs(openSpeed * Time.deltaTime);

        // Local z is set to the total rather than moved by the step, so the drawer moves out from
        // local z 0, not from its starting z.
        transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y, drawerOpening);
        
    }


    public void ClickDrawer(){
        if(!open){
            StartOpening();
        }
    }

}
