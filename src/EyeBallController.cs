/*
 * Keeps an eye turned toward the object tagged MainCamera, with an occasional sideways glance.
 * Each frame a search may start with chance searchChance; the yaw offset then sweeps from 0 up to
 * rightMax, down to leftMax and back to 0, where the search ends.
 */
using UnityEngine;

public class EyeBallController : MonoBehaviour
{
    private bool isSearching;
    private bool searchIncreasing;
    private float searchOffset;

    public float searchChance;
    public float leftMax;
    public float rightMax;
    public float searchSpeed;
    


    private GameObject sceneCamera;

    void Awake(){
        sceneCamera = GameObject.FindGameObjectWithTag("MainCamera");
    }

    void Start()
    {
        isSearching = false;
    }

    // Update is called once per frame
    void Update()
    {
        if (!isSearching && Random.value < searchChance)
        {
            isSearching = true;
            searchIncreasing = true;
            searchOffset = 0;
        }

        transform.LookAt(sceneCamera.transform);
        // The offset is added to the look rotation's yaw in degrees, and is applied before this
        // frame's update, so each change shows one frame later.
        transform.rotation = Quaternion.Euler(transform.rotation.eulerAngles + new Vector3(0, searchOffset, 0));

        if (isSearching)
        {
            RecalculateSearch();
        }
    }

    /// <summary>
    /// Steps are per frame, not scaled by time; for example rightMax 30, leftMax -30 and
    /// searchSpeed 2 take roughly 15 frames out, 30 across and 15 back.
    /// </summary>
    private void RecalculateSearch()
    {
        if (searchIncreasing)
        {
            if (searchOffset < 0){
                searchOffset += searchSpeed;
                if (searchOffset >= 0){
                    searchOffset = 0f;
                    isSearching = false;
                }
                
            } else {
                searchOffset += searchSpeed;
                if (searchOffset > rightMax)
                {
                    searchIncreasing = false;
                    searchOffset = rightMax;
                }
            }
        }
        else {
            if (searchOffset > 0){
                searchOffset -= searchSpeed;
                if (searchOffset < leftMax)
                {
                    searchIncreasing = true;
                }
            } else {
                searchOffset -= searchSpeed;
                if (searchOffset < leftMax){
                    searchIncreasing = true;
                    searchOffset = leftMax;
                }
            }
        }
    }

}
