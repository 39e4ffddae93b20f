/*
 * Moves one tile of a sliding puzzle into the empty slot when tapped. It shares the gap position
 * and a single slide lock with the SlidingPuzzle on SliderPuzzle. Update drives the slide. On
 * arrival the puzzle checks whether the tiles are solved, using SamePositionAsStart against the
 * position recorded in Awake.
 */
using UnityEngine;

public class SliderTile : MonoBehaviour
{
    public GameObject SliderPuzzle;
    bool isSliding;
    SlidingPuzzle thisSlidingPuzzle;
    Vector3 slideTarget;
    float movingTime;
    float moveSpeed = 1.0f;
    public float targetThreshold;
    Vector3 startPos;


    void Awake()
    {
         startPos = transform.localPosition;
    }
    void Start()
    {
        thisSlidingPuzzle = SliderPuzzle.GetComponent<SlidingPuzzle>();
    }

    // Update is called once per frame
    void Update()
    {
        if(isSliding){
            Slide();
        }
    }

    public void TappedMe(){
        if(isSliding){
            return;
        }
        if(thisSlidingPuzzle.IsMidSlide()){
            return;
        }

        float checkDistance = Vector3.Distance(thisSlidingPuzzle.GetGapPosition(), transform.position);
        // Only a tile 0.1 to 0.2 from the gap, both ends excluded, counts as adjacent. The tile's
        // old spot becomes the new gap before it moves.
        if(checkDistance < 0.2f && checkDistance > 0.1f){
            isSliding = true;
            thisSlidingPuzzle.SetMidSlide(true);
            slideTarget = thisSlidingPuzzle.GetGapPosition();
            thisSlidingPuzzle.SetGapPosition(transform.position);
            movingTime = 0.0f;
            thisSlidingPuzzle.PlayClip(true);
            return;
        }
        thisSlidingPuzzle.PlayClip(false);
    }

    void Slide(){
        movingTime += Time.deltaTime;
         // This measures from the fixed start, the new gap, so the tile covers moveSpeed units per
         // second. With moveSpeed 1, a 0.15 move takes 0.15 seconds.
         transform.position = Vector3.MoveTowards(thisSlidingPuzzle.GetGapPosition(), slideTarget, movingTime * moveSpeed);

        // MoveTowards lands exactly on the target, so targetThreshold must be above zero for the
        // slide to end.
        if(Vector3.Distance(transform.position, slideTarget) < targetThreshold){
            transform.position = slideTarget;
            thisSlidingPuzzle.SetMidSlide(false);
            isSliding = false;
            thisSlidingPuzzle.CheckAchievement();
        }

        
        
    }

    public bool SamePositionAsStart(Vector3 thisOffset){
        if(transform.localPosition == startPos+thisOffset){
            return true;
        }
        else{
            return false;
        }

    }
}
