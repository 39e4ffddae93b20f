/*
 * Runs a lever-driven carousel. ActionLever starts it when it is still, but stops it only once it
 * has reached full speed. FixedUpdate turns thrust into speed, spins the "Rotates" child around
 * world up, and rings a bell and flashes the bulbs each time the angle crosses BellTrim. When
 * speed falls to zero, it resets the shutters, hands audio back to the music controller and checks
 * achievements. The lever's outline is red while the speed is changing and green when the lever
 * can be pulled.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.EventSystems;
using TMPro;

public class CarouselController : MonoBehaviour
{
    private GameObject rotatingSection;
    public float maxSpeed;
    private float currentSpeed;
    public float startThrust;
    public float stopThrust;
    private bool carouselRotating;
    /// <summary>
    /// Set on reaching maxSpeed; ActionLever ignores stop requests until it is true.
    /// </summary>
    private bool fullPelt;
    public float acceleration;

    /// <summary>
    /// Positive values spin the carousel up, negative values slow it down, and zero lets it coast
    /// at its current speed.
    /// </summary>
    private float thrust;

    public GameObject shutter1;
    public GameObject shutter2;

    public GameObject lever;
    public GameObject leverBase;

    /// <summary>
    /// Local Z angle from the previous step, used to detect when the angle crosses BellTrim.
    /// </summary>
    private float rotationPreviousFrame = 0;

    public float BellTrim;

    private MusicController musicController;

    private AudioSource thisAudioSource;

    public Material greenGlassDull;
    public Material greenGlassEmit;
    public GameObject greenBulbs;

    /// <summary>
    /// Cleared after the first stop, so the Minimalist achievement can only come from that stop.
    /// </summary>
    private bool firstTime = true;

    private SceneController sceneController;
    private SteamAchievements steamAchievements;

    void Awake()
    {       
        steamAchievements = FindObjectOfType<SteamAchievements>();
    }

    // Start is called before the first frame update
    void Start()
    {
        greenBulbs.GetComponent<MeshRenderer>().sharedMaterial = greenGlassDull;
        musicController = FindObjectOfType<MusicController>();
        rotatingSection = transform.Find("Pivot").Find("Rotates").gameObject; 
        rotationPreviousFrame = 0;
        thisAudioSource = GetComponent<AudioSource>();
        sceneController = FindObjectOfType<SceneController>();
    }

    void FixedUpdate()
    {
        if (carouselRotating)
        {
            RotateCarousel();
        }
    }

    private void StartCarousel()
    {
        carouselRotating = true;
        // Pauses the background music and registers this source as the one currently playing.
        musicController.PauseMusic();
        // Resuming a paused track keeps the music in place instead of restarting it. A paused
        // source reports isPlaying false, so it is unpaused first; one that is still not playing
        // starts from the beginning.
        thisAudioSource.UnPause();
        if (!thisAudioSource.isPlaying)
        {
            thisAudioSource.Play();
        }
        musicController.SetCurrentPlaying(thisAudioSource);

        lever.GetComponent<AudioSource>().Play();
        // Positive thrust makes RotateCarousel accelerate, and the outline turns red until
        // maxSpeed is reached.
        thrust = startThrust;
        leverBase.transform.parent.GetComponent<EPOOutline.Outlinable>().OutlineParameters.Color = Color.red;
        leverBase.GetComponent<Animator>().Play("Activate");
        shutter1.transform.localPosition = new Vector3(-0.441f, -0.366f, -1.155f);
        shutter2.transform.localPosition = new Vector3(-0.745f, -0.032f, -1.16f);

    }

    private void StopCarousel()
    {
        // Negative thrust makes RotateCarousel decelerate, and fullPelt is cleared so another pull
        // waits until the next full-speed run.
        thrust = stopThrust;
        fullPelt = false;
        leverBase.GetComponent<Animator>().Play("Return");
        leverBase.transform.parent.GetComponent<EPOOutline.Outlinable>().OutlineParameters.Color = Color.red;
        lever.GetComponent<AudioSource>().Play();
    }

    private void RotateCarousel()
    {
        // Speed changes twice per step while thrust is non-zero, here and again below; with
        // acceleration 0.5 and thrust 1, speed rises by 1 per FixedUpdate.
        if(thrust > 0.1f)
        {
            currentSpeed += acceleration * thrust;
            if(currentSpeed > maxSpeed)
            {
                currentSpeed = maxSpeed;
                thrust = 0;
                fullPelt = true;
                leverBase.transform.parent.GetComponent<EPOOutline.Outlinable>().OutlineParameters.Color = Color.green;
            }
        }
        if(thrust < -0.1f)
        {
            currentSpeed += acceleration * thrust;
            // At rest, the carousel stops turning, pauses its own audio, resumes the music and
            // returns early, so no rotation is applied on this step.
            if(currentSpeed<0)
            {
                currentSpeed = 0;
                thrust = 0;
                carouselRotating = false;
                thisAudioSource.Pause();
                musicController.ResumeMusic();
                leverBase.transform.parent.GetComponent<EPOOutline.Outlinable>().OutlineParameters.Color = Color.green;
                shutter1.transform.localPosition = new Vector3(-0.264f, -0.421f, -1.155f);
                shutter2.transform.localPosition = new Vector3(-0.785f, 0.096f, -1.16f);
                CheckAchievements();
                return;
            }
        }

        currentSpeed += acceleration * thrust;
        if (currentSpeed > maxSpeed)
        {
            currentSpeed = maxSpeed;
        }

        if(sceneController.GetLastPlace() == 2)
        {
            // Only when GetLastPlace returns 2. Volume reaches 1 at 40% of maxSpeed and pitch at
            // 20%; at speed 0 they are 0.2 and 0.7.
            thisAudioSource.volume = Mathf.Clamp( ( ( (currentSpeed * 2f) / maxSpeed) + 0.2f ), 0.2f, 1f);
            thisAudioSource.pitch = Mathf.Clamp(((currentSpeed * 1.5f) / maxSpeed) + 0.7f, 0.7f, 1f);
        }

        // currentSpeed is in degrees per second; inside FixedUpdate, Time.deltaTime gives the
        // fixed step.
        rotatingSection.transform.RotateAround(rotatingSection.transform.position, Vector3.up, currentSpeed * Time.deltaTime);

        // The bell fires once per upward crossing, when the previous angle was below BellTrim and
        // the current one is above it; the bulbs are dimmed again 0.5 seconds later.
        if(rotationPreviousFrame < BellTrim)
        {
            if(rotatingSection.transform.localRotation.eulerAngles.z > BellTrim)
            {
                if(sceneController.GetLastPlace() == 2)
                {
                    rotatingSection.GetComponent<AudioSource>().Play();
                    BrightGreenBulbs();
                    Invoke("DullGreenBulbs", 0.5f);
                }                
            }
        }

        rotationPreviousFrame = rotatingSection.transform.localRotation.eulerAngles.z;
    }

    public void ActionLever()
    {
        if (!carouselRotating)
        {
            StartCarousel();
        }
        else
        {
            if (fullPelt)
            {
                StopCarousel();
            }
        }
    }

    public float GetCurrentSpeed()
    {
        return currentSpeed;
    }

    public bool IsCarouselRotating()
    {
        return carouselRotating;
    }

	#region Green Light Bulbs

	private void BrightGreenBulbs()
    {
        greenBulbs.GetComponent<MeshRenderer>().sharedMaterial = greenGlassEmit;
    }

    private void DullGreenBulbs()
    {
        greenBulbs.GetComponent<MeshRenderer>().sharedMaterial = greenGlassDull;
    }

    #endregion

    /// <summary>
    /// Reads the resting local Z angle: between 130 and 141 on the first stop grants
    /// CarouselMinimalist, and between 134.5 and 136 on any stop grants CarouselPerfection.
    /// </summary>
    private void CheckAchievements()
    {
        Debug.Log(rotatingSection.transform.localRotation.eulerAngles.z);
        Debug.Log(firstTime);
        if (rotatingSection.transform.localRotation.eulerAngles.z < 141)
        {
            if(rotatingSection.transform.localRotation.eulerAngles.z > 130f && firstTime)
            {
                Debug.Log("Adding Carousel Minimalist");
                steamAchievements.AddAchievement("CarouselMinimalist");
            }            
        }
        firstTime = false;
        if (rotatingSection.transform.localRotation.eulerAngles.z < 136)
        {
            if(rotatingSection.transform.localRotation.eulerAngles.z>134.5) //perfect 136...
            {
                steamAchievements.AddAchievement("CarouselPerfection");
            }
        }
    }
}
