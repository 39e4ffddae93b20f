/*
 * Controls two valves, told apart by the object names LeftValve and RightValve. Each frame,
 * EvaluateValve recomputes whether the valve is locked and shows this with a red or green outline.
 * The valve turns while the QRTubesController shift it started is in progress. startRotating on an
 * unlocked valve locks every Valve-tagged object, plays a squeak and starts a shift: the left
 * valve shifts right and the right valve shifts left.
 */
using UnityEngine;

public class ValveController : MonoBehaviour {

	bool locked;

	public float rotateSpeed;
	public AudioClip squeek1;
	public AudioClip squeek2;
	public AudioClip squeek3;

	TubeController tubeController;
	QRTubesController qrTubesController;

	void Awake(){
		tubeController = FindObjectOfType<TubeController>();
		qrTubesController = FindObjectOfType<QRTubesController>();
	}

	// Use this for initialization
	void Start () {
		EvaluateValve();
	}
	
	// Update is called once per frame
	void Update () {
		EvaluateValve();

		if(qrTubesController.shiftingLeft && name == "RightValve"){
			RotateValve();
		}

		if(qrTubesController.shiftingRight && name == "LeftValve"){
			RotateValve();
		}
	}

	public void PlayRandomSqueek(){
		// Picks clip 0, 1 or 2 and a pitch between 0.95 and 1.05, so repeated squeaks vary.
		int whichClip = Mathf.FloorToInt(Random.value*3);
		if(whichClip==0){
			GetComponent<AudioSource>().clip = squeek1;
		}
		if(whichClip==1){
			GetComponent<AudioSource>().clip = squeek2;
		}
		if(whichClip==2){
			GetComponent<AudioSource>().clip = squeek3;
		}
		GetComponent<AudioSource>().pitch = (Random.value*.1f)+.95f;
		GetComponent<AudioSource>().Play();
	}

	public void startRotating(bool forcedRotate){
		if(locked && !forcedRotate){
			return;
		} else {

			GameObject[] valves = GameObject.FindGameObjectsWithTag("Valve");
			foreach(GameObject thisValve in valves){
				// This lock lasts only until each valve's next EvaluateValve, which clears it
				// unless a blocking condition still holds.
				thisValve.GetComponent<ValveController>().LockValve();
			}

			PlayRandomSqueek();

			if(name == "LeftValve"){
				FindObjectOfType<QRTubesController>().CommenceShiftRight();
			}
			if(name == "RightValve"){
				FindObjectOfType<QRTubesController>().CommenceShiftLeft();
			}
		}
	}

	void RotateValve(){
		if(name == "LeftValve"){

			// Both valves turn about the world left axis at rotateSpeed degrees per second, in
			// opposite directions.
			transform.RotateAround(transform.position, Vector3.left, -rotateSpeed*Time.deltaTime);
		}
		if(name == "RightValve"){
			transform.RotateAround(transform.position, Vector3.left, rotateSpeed*Time.deltaTime);
		}
	}

	public void LockValve(){
		locked = true;
		GetComponent<EPOOutline.Outlinable> ().OutlineParameters.Color = Color.red;
	}

	public void EvaluateValve(){
		if(name == "LeftValve"){
			// The left valve locks at the far right end, while a ball is being processed, or while
			// the machine moves; the right valve mirrors this at the far left.
			if(FindObjectOfType<QRTubesController>().FarRight() || tubeController.GetIsProcessingBall() || qrTubesController.GetMachineMoving()){
				locked = true;
				GetComponent<EPOOutline.Outlinable> ().OutlineParameters.Color = Color.red;
				return;
			}
		}

		if(name == "RightValve"){
			if(FindObjectOfType<QRTubesController>().FarLeft()|| tubeController.GetIsProcessingBall()  || qrTubesController.GetMachineMoving()){
				locked = true;
				GetComponent<EPOOutline.Outlinable> ().OutlineParameters.Color = Color.red;
				return;
			}
		}

		locked = false;
		GetComponent<EPOOutline.Outlinable> ().OutlineParameters.Color = Color.green;
	}
}
