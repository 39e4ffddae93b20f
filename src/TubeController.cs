/*
 * Builds a helical tube and fills it with black and white balls that spell a QR code. Awake picks
 * a random numeric code and encodes it into a bit string. It then lays out the spiral path for a
 * TubeRenderer, adds collars and an end collar, and gives the tube a mesh collider. Start closes
 * the cap, creates one ball per path point coloured by the bit string, shuffles their positions
 * and hides the indicator panel. Other scripts drive the cap, the panel, ball release and the
 * processing flag through the public methods.
 */
using UnityEngine;

public class TubeController : MonoBehaviour {

	public int pointCount;

	public float alpha;
	public float theta;
	public float spiralRadius;

	public float tubeRadius;

	public bool renderBalls;

	public GameObject blackBallPrefab;
	public GameObject whiteBallPrefab;
	public GameObject collarPrefab;

	private string qrString;

	//Cable 3 Stuff
	public GameObject cablePrefab;
	public Material Cable3Mat;
	public GameObject LastCollarPrefab;
	public GameObject LastCollarPosition;

	public Vector3 OutsideCableTransform;

	GameObject tubeCapHinge;
	bool IsCapOn;

	bool IsProcessingBall;

	public bool toadInTheHole;
	public bool releaseBallsUnlocked;

	//Time Trial Modifications
	//for debug
	public bool ballInTestPositions;
	int code;

	TubeRenderer tube;

	//Error Mesage Controller
	public GameObject indicatorPanel;
	public int maxSwap;

	CapController capController;

	public GameObject BallStackBottomPosition;

	void Awake(){

		// A Random.value of 0.5 gives floor(450000)+100000 = 550000.
		SetCode(Mathf.FloorToInt(Random.value*900000)+100000);
		// qrString must hold at least pointCount characters, because each path point's ball reads
		// one of them.
		qrString = GameObject.FindGameObjectWithTag("QRManager").GetComponent<PopulateQR>().ReturnQRBinaryString("GALLERY EXIT: "+GetCode(), false, false);


		tube = gameObject.AddComponent<TubeRenderer>();
		tube.radius = .1f;
		tube.points = new Vector3[pointCount];

		//Make a path
		for (int i = 0; i < pointCount; i++) {

			// Each point sits at angle t on a circle of radius spiralRadius and climbs
			// spiralRadius*t*tan(alpha) along z, forming a helix. With theta 0.5, point 4 sits at
			// t = 2 radians.
			float t = theta * i;
			float x = spiralRadius * Mathf.Cos( t );
			float y = spiralRadius * Mathf.Sin( t );
			float z = spiralRadius * t * Mathf.Tan( alpha );

			tube.points[i].Set(x, y, z);
			tube.radius = tubeRadius;

			toadInTheHole = false;
			releaseBallsUnlocked = false;
		}

		tube.caps = TubeRenderer.CapMode.None;
		tube.invertMesh = true;

		tube.ForceUpdate();

		// Collars sit on every tenth point (0, 10, 20, ...), and the last point gets the end
		// collar.
		for (int i = 0; i < pointCount; i+= 10) {

			DrawCollars(i, tube, false);
		}
		// The end collar also looks up the CapHinge-tagged object that CapOn rotates in Start, so
		// it has to be drawn in Awake.
		DrawCollars(pointCount-1, tube, true);

		//Add a mesh collider so the balls can collide with the tube
		gameObject.AddComponent<MeshCollider>();
	}

	// Use this for initialization
	void Start () {
		CapOn();
		SetIsProcessingBall(false);

		//Time Trial Goodness
		capController = FindObjectOfType<CapController>();

		for (int i = 0; i < pointCount; i ++) {

			GameObject newBall;

			if(IsQRModuleBlack(i)){
				newBall = Instantiate(blackBallPrefab);
				newBall.GetComponent<BallController>().SetIsWhite(false);
				newBall.name = "BlackBall "+i;

			} else {
				newBall = Instantiate(whiteBallPrefab);
				newBall.GetComponent<BallController>().SetIsWhite(true);
				newBall.name = "WhiteBall "+i;
			}

			newBall.transform.parent = this.transform;

			//for debug.

			if(ballInTestPositions){
				newBall.transform.localPosition = tube.points[i];
				newBall.tag = "Ball";
			} else {
				newBall.GetComponent<BallController>().QueueBall();
				newBall.tag = "Queuing";
			}
		}

		// Swap indices run from 0 to 624, so the tagged set needs at least 625 balls.
		int max = 625;
		GameObject[] tempBalls;
		if(ballInTestPositions){
			tempBalls = GameObject.FindGameObjectsWithTag("Ball");
		}else{
			tempBalls = GameObject.FindGameObjectsWithTag("Queuing");
		}

		for(int i =0; i < maxSwap; i++){
			int randomOne = Mathf.FloorToInt(Random.value*max);
			int randomTwo = Mathf.FloorToInt(Random.value*max);

			// Each swap exchanges the world positions of two balls, scrambling which colour sits
			// where; drawing the same ball twice changes nothing.
			Vector3 tempPosition = tempBalls[randomOne].transform.position;
			tempBalls[randomOne].transform.position = tempBalls[randomTwo].transform.position;
			tempBalls[randomTwo].transform.position = tempPosition;
		}

		//Show the Indicator Panel on startup
		LockIndicators();
	}

	void DrawCollars(int i, TubeRenderer tube, bool positionOverride){

		GameObject newCap;
		if(!positionOverride){
			newCap = Instantiate(collarPrefab);
			newCap.name = "Collar "+i;
		}else{
			newCap = Instantiate(LastCollarPrefab);
			newCap.name = "EndCollar";
			tubeCapHinge = GameObject.FindGameObjectWithTag("CapHinge");
		}
		newCap.transform.parent = this.transform;

		if(!positionOverride){
			newCap.transform.localPosition = tube.points[i];
		} else {
			newCap.transform.position = LastCollarPosition.transform.position;
		}

		// The collar follows the tube's orientation at point i, then turns 90 degrees about x and
		// 30 degrees about its own up axis.
		newCap.transform.localRotation = tube.GetRotationAtPoint(i);
		newCap.transform.Rotate(90f, 0, 0);
		newCap.transform.Rotate(Vector3.up, 30f, Space.Self);

		//Detach the cap so that its coordinates are not tut of sync with the actual lid, preventing it from colliding
		if(positionOverride){
			newCap.transform.parent = null;
		}

	}

	// Update is called once per frame
	void Update () {
	}

	public void ToggleCap(){

		// The cap only moves while the CapController allows it.
		if(capController.GetCapEnabled()){
			if(IsCapOn){
				CapOff();
			} else {
				CapOn();
			}
		}
	}

	public void CapOn(){
		tubeCapHinge.transform.localRotation =  Quaternion.Euler(0, 0, 90);
		IsCapOn = true;
	}

	public void CapOff(){
		tubeCapHinge.transform.localRotation =  Quaternion.Euler(0, 0, 55);
		IsCapOn = false;
	}

	public bool IsQRModuleBlack(int i){

		if(qrString[i] == '0'){
			return false;
		}
		return true;
	}

	public void LockIndicators(){
		// Parks the panel at a fixed far-off point; UnlockIndicators brings it back to the
		// IndicatorOrigin sibling.
		indicatorPanel.transform.position = new Vector3(-100,100,-100);
	}	

	public void UnlockIndicators(){
		indicatorPanel.transform.position = indicatorPanel.transform.parent.Find("IndicatorOrigin").position;
	}

	public void StartBAllsRising(){

		// Retagging the ball as Ball removes it from later Queuing searches, so each call releases
		// a different ball until none remain and the search returns null.
		GameObject bottomBall = GameObject.FindGameObjectWithTag("Queuing");
		if(bottomBall != null){
			bottomBall.tag = "Ball";
			bottomBall.GetComponent<BallController>().DisplaceForRising();
		}
	}


	public bool getCapIsOnState(){
		return IsCapOn;
	}

	public Vector3 GetBallStackBottomPosition(){
		return BallStackBottomPosition.transform.position;
	}

	public void SetCode(int thisCode){
		code = thisCode;
	}

	public int GetCode(){
		return code;
	}

	public bool GetIsProcessingBall(){
		return IsProcessingBall;
	}

	public void SetIsProcessingBall(bool thisIsProcessingBall){
		IsProcessingBall = thisIsProcessingBall;
		Debug.Log("Processing Ball set to: "+IsProcessingBall);
	}
}
