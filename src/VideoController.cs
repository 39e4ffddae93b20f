/*
 * Points two video players at files in StreamingAssets and, on the first key press or left mouse
 * button, plays and immediately pauses both.
 */
using UnityEngine;
using UnityEngine.Video;
using System.IO;

public class VideoController : MonoBehaviour {

	bool videoStarted;

	public GameObject JigsawVideoPlayer;
	public GameObject NightMareVideoPlayer;


	// Use this for initialization
	void Start () {
		videoStarted = false;

		// Path.Combine builds the path under StreamingAssets with the platform's separator.
		JigsawVideoPlayer.GetComponent<VideoPlayer>().url = Path.Combine(Application.streamingAssetsPath, "Minimum - 88202.mp4");
		NightMareVideoPlayer.GetComponent<VideoPlayer>().url = Path.Combine(Application.streamingAssetsPath, "Nightmare.mp4");
	}
	
	// Update is called once per frame
	void Update () {

		// videoStarted makes the Play-then-Pause happen only once; later input does nothing.
		if(!videoStarted){
			if (Input.anyKeyDown || Input.GetMouseButton(0))
			{
				JigsawVideoPlayer.GetComponent<VideoPlayer>().Play();
				NightMareVideoPlayer.GetComponent<VideoPlayer>().Play();
				JigsawVideoPlayer.GetComponent<VideoPlayer>().Pause();
				NightMareVideoPlayer.GetComponent<VideoPlayer>().Pause();
				videoStarted = true;
			}
		}
	}
}
