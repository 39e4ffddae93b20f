/*
 * Builds a 27 by 27 board from three QR bit strings and tilts it about its local x axis in limited
 * steps. Awake encodes String1 and String3 through the PopulateQR component on the
 * QRManager-tagged object, and GenerateCode encodes the middle string. Start then lays all three
 * out on QR1, so GenerateCode has to run before Start. Cells where all three codes agree show a
 * flat tile, while cells where they differ show a ball box with one flag per code.
 */
using UnityEngine;

public class TiltGameController : MonoBehaviour {

	public Material darkModMat;
	public Material lightModMat;
	public Material woodMat;

	public float tiltStep;
	public float maxTilt;

	public string String1;
	public string String3;
	public GameObject QR1;

	private string QRString1;
	private string QRString2;
	private string QRString3;

	void Awake(){
		//Populate the first and third QR codes
		QRString1 = GameObject.FindGameObjectWithTag("QRManager").GetComponent<PopulateQR>().ReturnQRBinaryString(String1, false, true);
		QRString3 = GameObject.FindGameObjectWithTag("QRManager").GetComponent<PopulateQR>().ReturnQRBinaryString(String3, false, true);
	}

	public void GenerateCode(string thisCode){
		QRString2 = GameObject.FindGameObjectWithTag("QRManager").GetComponent<PopulateQR>().ReturnQRBinaryString(thisCode, false, true);
	}


	// Use this for initialization
	void Start () {
		PopulateQR(QR1,QRString1,QRString2,QRString3);
	}
	
	// Update is called once per frame
	void Update () {

	}

	/// <summary>
	/// Returns 1 only for the character '1'; any other character counts as 0. pos must lie inside
	/// the string.
	/// </summary>
	public int GetChar(int pos, string QRString){
		if(QRString[pos]=='1'){
			return 1;
		} else {
			return 0;
		}
	}

	void PopulateQR(GameObject TargetQR, string QRString1, string QRString2, string QRString3){

		// Rows and columns run from 27 down to 1, so the index (27-row)*27+(27-column) goes from 0
		// at row 27, column 27 to 728 at row 1, column 1. Each string therefore needs at least 729
		// characters.
		for(int row = 27; row >= 1; row--){

			GameObject currentRow = TargetQR.transform.Find("Row ("+row+")").gameObject;

			for(int column = 27; column >= 1; column--){
		
				GameObject currentColumn = currentRow.transform.Find("Column ("+column+")").gameObject;

				int QRModule1 = GetChar((27-row)*27+(27-column), QRString1);
				int QRModule2 = GetChar((27-row)*27+(27-column), QRString2);
				int QRModule3 = GetChar((27-row)*27+(27-column), QRString3);

				// Net effect of the eight cases below: true when the three modules differ, false
				// when all are 0 or all are 1.
				bool colourReverse = true;

				if(QRModule1 == 0 && QRModule2 == 0 && QRModule3 == 0){
					colourReverse = false;
				}
				if(QRModule1 == 0 && QRModule2 == 0 && QRModule3 == 1){
					colourReverse = true;
				}
				if(QRModule1 == 0 && QRModule2 == 1 && QRModule3 == 0){
					colourReverse = true;
				}
				if(QRModule1 == 0 && QRModule2 == 1 && QRModule3 == 1){
					colourReverse = true;
				}
				if(QRModule1 == 1 && QRModule2 == 0 && QRModule3 == 0){
					colourReverse = true;
				}
				if(QRModule1 == 1 && QRModule2 == 0 && QRModule3 == 1){
					colourReverse = true;
				}
				if(QRModule1 == 1 && QRModule2 == 1 && QRModule3 == 0){
					colourReverse = true;
				}
				if(QRModule1 == 1 && QRModule2 == 1 && QRModule3 == 1){
					colourReverse = false;
				}

				// Row 2, column 2 always shows a ball box, whatever its modules.
				if(row==2 && column==2){
					colourReverse = true;
				}

				if(colourReverse){
					currentColumn.GetComponent<MeshRenderer>().enabled = false;

					GameObject currentBallToTurnDark = currentColumn.transform.Find("BallBox").gameObject;
					// The bit index makes each name unique: row 26, column 25 becomes Ball Box 29.
					currentBallToTurnDark.name = "Ball Box "+((27-row)*27+(27-column));

					if(QRModule1 == 0){
						currentBallToTurnDark.transform.Find("Flags").Find("Flag (1)").gameObject.GetComponent<MeshRenderer>().sharedMaterial = lightModMat;
					} else {
						currentBallToTurnDark.transform.Find("Flags").Find("Flag (1)").gameObject.GetComponent<MeshRenderer>().sharedMaterial = darkModMat;
					}
					if(QRModule2 == 0){
						currentBallToTurnDark.transform.Find("Flags").Find("Flag (2)").gameObject.GetComponent<MeshRenderer>().sharedMaterial = lightModMat;
					} else {
						currentBallToTurnDark.transform.Find("Flags").Find("Flag (2)").gameObject.GetComponent<MeshRenderer>().sharedMaterial = darkModMat;
					}
					if(QRModule3 == 0){
						currentBallToTurnDark.transform.Find("Flags").Find("Flag (3)").gameObject.GetComponent<MeshRenderer>().sharedMaterial = lightModMat;
					} else {
						currentBallToTurnDark.transform.Find("Flags").Find("Flag (3)").gameObject.GetComponent<MeshRenderer>().sharedMaterial = darkModMat;
					}
				} else {
					currentColumn.GetComponent<MeshRenderer>().enabled = true;

					GameObject currentBallToCover = currentColumn.transform.Find("BallBox").gameObject;
					currentBallToCover.SetActive(false);

					// Edge cells take the wood material. Inner cells use module 1, which in this
					// branch equals the other two.
					if((column == 1)||(column == 27)||(row == 1)||(row == 27)){
						currentColumn.GetComponent<MeshRenderer>().sharedMaterial = woodMat;
					} else {
						if(QRModule1 == 0){
							currentColumn.GetComponent<MeshRenderer>().sharedMaterial = lightModMat;
						} else {
							currentColumn.GetComponent<MeshRenderer>().sharedMaterial = darkModMat;
						}
					}
				}
			}
		}
	}

	public void TiltRight(){
		// eulerAngles.x comes back in the range 0 to 360, so values above 180 are shifted to a
		// signed angle: 350 plus a step of 5 is 355, read as -5.
		float newRotation = this.transform.localRotation.eulerAngles.x + tiltStep;

		//interpret the angle to nearest equivalent
		if(newRotation > 180){
			newRotation -= 360;
		}

		// A step that would pass the limit is dropped entirely rather than clamped.
		if(newRotation < maxTilt){
			this.transform.localRotation = Quaternion.Euler(newRotation, this.transform.localRotation.eulerAngles.y, this.transform.localRotation.eulerAngles.z);
		}
	}

	public void TiltLeft(){
		float newRotation = this.transform.localRotation.eulerAngles.x - tiltStep;

		//interpret the angle to nearest equivalent
		if(newRotation > 180){
			newRotation -= 360;
		}


		// Example: at 345 (-15), with a step of 10 and maxTilt 20, 335 becomes -25, which is not
		// above -20, so nothing changes.
		if(newRotation > -maxTilt){
			this.transform.localRotation = Quaternion.Euler(newRotation, this.transform.localRotation.eulerAngles.y, this.transform.localRotation.eulerAngles.z);
		}
	}
}
