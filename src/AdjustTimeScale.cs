/*
 * Mouse-wheel scrolling steps Unity's global time scale by 0.1 and shows the rounded value on an
 * optional TextMeshPro label; quitting restores normal speed.
 */
using System;
using UnityEngine;
using TMPro;

public class AdjustTimeScale : MonoBehaviour {

	TextMeshProUGUI textMesh;

	// Use this for initialization
	void Start () {
		textMesh = GetComponent<TextMeshProUGUI>();
		
	}
	
	// Update is called once per frame
	void Update () {



		if (Input.GetAxis("Mouse ScrollWheel") > 0f) { // forward
			if(Time.timeScale < 1){
				Time.timeScale += .1f;
			}
			// The physics step shrinks with the time scale, so fixed updates per real second stay
			// the same: a scale of 0.5 gives a 0.01 s step.
			Time.fixedDeltaTime = 0.02F * Time.timeScale;

			if(textMesh != null){

				textMesh.text = "Time Scale : "+ Math.Round(Time.timeScale,2) ;
			}
		}else if (Input.GetAxis("Mouse ScrollWheel") < 0f) { // backwards

			if(Time.timeScale >= .2f){
				Time.timeScale -= .1f;
			}

			Time.fixedDeltaTime = 0.02F * Time.timeScale;

			if(textMesh != null){

				textMesh.text = "Time Scale : "+ Math.Round(Time.timeScale,2);
			}

		}
	}

	void OnApplicationQuit()
	{
		Time.timeScale = 1.0F;
		Time.fixedDeltaTime = 0.02F;
	}
}
