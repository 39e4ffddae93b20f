/*
 * Drives a small arcade display: its buttons cross-fade two invader materials in opposite
 * directions while playing a sound, and the object shuttles sideways between two x limits. Update
 * runs whichever fade and movement flags are set. The fade helpers clear both fade flags once fade
 * reaches 0 or 1, and the movement helpers swap the direction flags at each limit. The left button
 * also activates the laser and tells its LaserController to fire.
 */
using UnityEngine;

public class ArcadeController : MonoBehaviour {
	
	public float fadeSpeed;

	public Material InvaderOffOn;
	public Material InvaderOnOff;

	/// <summary>
	/// Cross-fade position from 0 to 1, starting at 0; InvaderOffOn takes it as alpha and
	/// InvaderOnOff takes 1 minus it.
	/// </summary>
	float fade;
	bool increasing;
	bool decreasing;


	bool movingLeft;
	bool movingRight;

	public AudioClip shoot;
	public AudioClip explode;

	public float maxLeftDelta;
	public float maxRightDelta;
	public float invaderMoveSpeed;

	AudioSource audioSource;


	public GameObject laser;
	// Use this for initialization
	void Start () {
	
		audioSource = GetComponent<AudioSource> ();

		increasing =false;
		decreasing = false;
		movingLeft = false;
		movingRight = true;
	}
	
	// Update is called once per frame
	void Update () {
		if(increasing){
			Increasing();
		}
		if(decreasing){
			Decreasing();
		}

		if(movingLeft){
			MoveInvadersLeft();
		}

		if(movingRight){
			MoveInvadersRight();
		}
	}

	void Increasing(){
		// With fadeSpeed 2, a full fade from 0 to 1 takes about half a second of game time.
		fade += Time.deltaTime*fadeSpeed;
		if(fade > 1){
			fade = 1;
			increasing = false;
			decreasing = false;
		}

		UpdateAlpha();
	}

	void Decreasing(){
		fade -= Time.deltaTime*fadeSpeed;
		if(fade < 0){
			fade = 0;
			increasing = false;
			decreasing = false;
		}

		UpdateAlpha();
	}

	void UpdateAlpha(){

		Color colourTemp = InvaderOffOn.color;
		colourTemp = new Color(colourTemp.r,colourTemp.g,colourTemp.b,fade);
		InvaderOffOn.color =  colourTemp;

		Color colourTemp2 = InvaderOnOff.color;
		colourTemp2 = new Color(colourTemp2.r,colourTemp2.g,colourTemp2.b,1-fade);
		InvaderOnOff.color =  colourTemp2;

	}

	public void ClickLeftButton(){

		increasing = true;
		decreasing = false;

		audioSource.clip = shoot;
		audioSource.Play ();

		laser.SetActive(true);
		laser.GetComponent<LaserController>().Firelaser();
	}

	public void ClickRightButton(){

		increasing = false;
		decreasing = true;

		audioSource.clip = explode;
		audioSource.Play ();

	}

	void MoveInvadersLeft(){
		// Moves toward larger x until x exceeds maxLeftDelta.
		transform.localPosition = new Vector3(transform.localPosition.x+(invaderMoveSpeed*Time.deltaTime),transform.localPosition.y,transform.localPosition.z);
		if(transform.localPosition.x > maxLeftDelta){
			movingLeft = false;
			movingRight = true;
		}
	}

	void MoveInvadersRight(){
		transform.localPosition = new Vector3(transform.localPosition.x-(invaderMoveSpeed*Time.deltaTime),transform.localPosition.y,transform.localPosition.z);
		if(transform.localPosition.x < maxRightDelta){
			movingLeft = true;
			movingRight = false;
		}
	}
}
