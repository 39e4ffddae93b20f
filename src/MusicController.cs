/*
 * Crossfades the game's music between one AudioSource per room and a carousel source. ChangeMusic
 * loads the room's next clip and calls Transition, which marks the current source to fade out and
 * the target to fade in. Update then runs a small state machine on fadeDiretion: -1 lowers the old
 * source to silence, 1 raises the new one to full volume, and 0 does nothing. When the watched
 * source stops playing outside the main menu, Update asks for the current room's next track, and
 * processingTrackChange blocks further requests until the fade-out finishes. The boiler ambiance
 * is started and stopped on its own, outside the crossfade.
 */
using UnityEngine;
using UnityEngine.Audio;

public class MusicController : MonoBehaviour
{
    public AudioSource ancientAS;
    public AudioSource circusAS;
    public AudioSource videoRoomAS;
    public AudioSource stairsAS;
    public AudioSource corridorAS;
    public AudioSource storeroomAS;
    public AudioSource boilerRoomAS;
    public AudioSource lobbyAS;
    public AudioSource boilerAmbiance;
    public AudioClip room1Clip1;
    public AudioClip room1Clip2;
    public AudioClip room2Clip1;
    public AudioClip room2Clip2;
    public AudioClip room3Clip1;
    public AudioClip room4Clip1;
    public AudioClip room5Clip1;
    public AudioClip room5Clip2;
    public AudioClip room6Clip1;
    public AudioClip room6Clip2;
    public AudioClip room7Clip1;
    public AudioClip room7Clip2;
    public AudioClip room8Clip1;

    /// <summary>
    /// Plays instead of the circus music while the carousel is turning; this class never assigns it
    /// a clip.
    /// </summary>
    public AudioSource carouselAS;

    /// <summary>
    /// fadeInAS and fadeOutAS are the pair set by Transition; currentPlaying is the source Update
    /// checks for the end of a track.
    /// </summary>
    private AudioSource fadeInAS;
    private AudioSource fadeOutAS;
    private AudioSource currentPlaying;

    /// <summary>
    /// Number of clips each room cycles through; a room with one clip reassigns that same clip
    /// every time.
    /// </summary>
    private int room1Clips = 2;
    private int room2Clips = 2;
    private int room3Clips = 1;
    private int room4Clips = 1;
    private int room5Clips = 2;
    private int room6Clips = 2;
    private int room7Clips = 2;
    private int room8Clips = 1;
    /// <summary>
    /// 1-based index of the clip each room is on; the LoadRoomNPlayer methods advance and wrap it.
    /// </summary>
    private int room1Playing = 1;
    private int room2Playing = 1;
    private int room3Playing = 1;
    private int room4Playing = 1;
    private int room5Playing = 1;
    private int room6Playing = 1;
    private int room7Playing = 1;
    private int room8Playing = 1;


    public float fadeInSpeed;
    public float fadeOutSpeed;

    /// <summary>
    /// -1 means fading out, 1 fading in and 0 idle; Update chooses the step from this value every
    /// frame.
    /// </summary>
    private int fadeDiretion = 1;

    private CarouselController carouselController;
    private SceneController sceneController;
    /// <summary>
    /// Set when Update requests the next track and cleared only when the fade-out completes, so a
    /// stopped source does not trigger a new ChangeMusic every frame while it fades.
    /// </summary>
    private bool processingTrackChange;
    void Awake()
    {
        // Both controllers are looked up once here; Update and ChangeMusic use them every time
        // they run.
        carouselController = FindObjectOfType<CarouselController>();
        sceneController = FindObjectOfType<SceneController>();
        processingTrackChange = false;
    }
    void Start()
    {
        // Ends with fadeDiretion at 1, so the first frames fade fadeInAS up from zero volume while
        // it plays.
        fadeDiretion = 0;
        fadeOutAS = null;
        currentPlaying = null;
        fadeDiretion = 1;
        currentPlaying = fadeInAS;
        currentPlaying.volume = 0;
        UnPause(currentPlaying);


    }

    // Update is called once per frame
    void Update()
    {
        // Fade-out and fade-in never overlap, because StreetSpiritFadeOut switches the direction
        // to 1 only after the old source is silent.
        if (fadeDiretion == 1)
        {
            FadeIn();
        }
        if (fadeDiretion == -1)
        {
            StreetSpiritFadeOut();
        }

        // A clip that has ended leaves isPlaying false, and the main-menu check keeps the menu
        // from cycling tracks. Passing switchTrack true moves the room on to its next clip.
        if (!currentPlaying.isPlaying && !processingTrackChange && !sceneController.MainMenu.activeSelf)
        {
            processingTrackChange = true;
            ChangeMusic(sceneController.WhereAmI(), true);
        }

    }

    /// <summary>
    /// Rooms 1 to 8 are the values from SceneController.WhereAmI; any other number only logs. When
    /// the target is the source that just finished, that source fades down from its current volume,
    /// and UnPause then restarts it with the newly loaded clip.
    /// </summary>
    public void ChangeMusic(int newRoom, bool switchTrack)
    {
        switch (newRoom)
        {
            case 1:
                LoadRoom1Player(switchTrack);
                Transition(ancientAS);
                break;
            case 2:
                // While the carousel turns, room 2 switches to carouselAS and leaves its clip
                // counter unchanged.
                if (carouselController.IsCarouselRotating())
                {
                    Transition(carouselAS);
                    break;
                }
                LoadRoom2Player(switchTrack);
                Transition(circusAS);
                break;
            case 3:
                Transition(videoRoomAS);
                LoadRoom3Player(switchTrack);
                break;
            case 4:
                Transition(stairsAS);
                LoadRoom4Player(switchTrack);
                break;
            case 5:
                Transition(corridorAS);
                LoadRoom5Player(switchTrack);
                break;
            case 6:
                Transition(storeroomAS);
                LoadRoom6Player(switchTrack);
                break;
            case 7:
                Transition(boilerRoomAS);
                LoadRoom7Player(switchTrack);
                break;
            case 8:
                Transition(lobbyAS);
                LoadRoom8Player(switchTrack);
                break;
            default:
                Debug.Log("Cant find room " + newRoom);
                break;
        }
    }

    public void PauseMusic()
    {
        if (currentPlaying != null)
        {
            currentPlaying.Pause();
        }
    }
    /// <summary>
    /// On a return to room 2, the circus source becomes the one resumed, whatever was current when
    /// the music paused.
    /// </summary>
    public void ResumeMusic()
    {
        if (sceneController.GetLastPlace() == 2)
        {
            currentPlaying = circusAS;
        }
        currentPlaying.UnPause();
    }

    /// <summary>
    /// Only records the pair and starts the fade-out; the new source starts when
    /// StreetSpiritFadeOut brings the old one to zero. A call made mid-fade still takes
    /// currentPlaying, which stays the old source until the handover.
    /// </summary>
    void Transition(AudioSource thisTransitionIn)
    {
        fadeOutAS = currentPlaying;
        fadeInAS = thisTransitionIn;
        fadeDiretion = -1;
    }

    void FadeIn()
    {
        // Volume rises linearly per second, so with fadeInSpeed 0.5 a fade from 0 takes two
        // seconds; it is then clamped at 1 and fading stops.
        fadeInAS.volume = fadeInAS.volume + Time.deltaTime * fadeInSpeed;
        if (fadeInAS.volume >= 1)
        {
            fadeInAS.volume = 1;
            fadeDiretion = 0;
        }
    }
    void StreetSpiritFadeOut()
    {
        // Lowers the old source by fadeOutSpeed per second. At zero it pauses that source, starts
        // the new one from volume zero, hands over currentPlaying and allows the next track
        // change.
        fadeOutAS.volume = fadeOutAS.volume - Time.deltaTime * fadeOutSpeed;

        if (fadeOutAS.volume <= 0)
        {
            fadeOutAS.Pause();
            fadeInAS.volume = 0;
            fadeOutAS.volume = 0;
            fadeDiretion = 1;
            UnPause(fadeInAS);
            processingTrackChange = false;
            currentPlaying = fadeInAS;
        }
    }

    void UnPause(AudioSource thisAs)
    {
        // A paused source reports isPlaying false, so it is unpaused first; one that is still not
        // playing starts from the beginning of its clip.
        thisAs.UnPause();
        if (thisAs.isPlaying)
        {
            return;
        }
        thisAs.Play();
    }

    /// <summary>
    /// Changes which source Update watches, with no fade.
    /// </summary>
    public void SetCurrentPlaying(AudioSource thisAudioSource)
    {
        currentPlaying = thisAudioSource;
    }
    /// <summary>
    /// switchTrack advances the index before wrapping, so a two-clip room goes from 1 to 2, then
    /// from 2 to 3, which wraps to 1. With switchTrack false the current clip is reloaded.
    /// </summary>
    void LoadRoom1Player(bool switchTrack)
    {
        if (switchTrack)
        {
            room1Playing++;
        }
        if (room1Playing > room1Clips)
        {
            room1Playing = 1;
        }
        if (room1Playing == 1)
        {
            ancientAS.clip = room1Clip1;
        }
        else
        {
            ancientAS.clip = room1Clip2;
        }
    }
    void LoadRoom2Player(bool switchTrack)
    {
        if (switchTrack)
        {
            room2Playing++;
        }
        if (room2Playing > room2Clips)
        {
            room2Playing = 1;
        }
        if (room2Playing == 1)
        {
            circusAS.clip = room2Clip1;
        }
        else
        {
            circusAS.clip = room2Clip2;
        }
    }

    /// <summary>
    /// With one clip, the counter wraps back to 1 every time and the same clip is assigned.
    /// </summary>
    void LoadRoom3Player(bool switchTrack)
    {
        if (switchTrack)
        {
            room3Playing++;
        }
        if (room3Playing > room3Clips)
        {
            room3Playing = 1;
        }
        videoRoomAS.clip = room3Clip1;
    }

    void LoadRoom4Player(bool switchTrack)
    {
        if (switchTrack)
        {
            room4Playing++;
        }
        if (room4Playing > room4Clips)
        {
            room4Playing = 1;
        }

        stairsAS.clip = room4Clip1;
    }

    void LoadRoom5Player(bool switchTrack)
    {
        if (switchTrack)
        {
            room5Playing++;
        }
        if (room5Playing > room5Clips)
        {
            room5Playing = 1;
        }
        if (room5Playing == 1)
        {
            corridorAS.clip = room5Clip1;
        }
        else
        {
            corridorAS.clip = room5Clip2;
        }
    }
    void LoadRoom6Player(bool switchTrack)
    {
        if (switchTrack)
        {
            room6Playing++;
        }
        if (room6Playing > room6Clips)
        {
            room6Playing = 1;
        }
        storeroomAS.clip = room6Clip1;
        // Index 1 selects the first clip; after the wrap, the only other value is 2, which selects
        // the second.
        if (room6Playing == 1)
        {
            storeroomAS.clip = room6Clip1;
        }
        else
        {
            storeroomAS.clip = room6Clip2;
        }
    }
    void LoadRoom7Player(bool switchTrack)
    {
        if (switchTrack)
        {
            room7Playing++;
        }
        if (room7Playing > room7Clips)
        {
            room7Playing = 1;
        }

        boilerRoomAS.clip = room7Clip1;
        // After the wrap the index is 1 or 2, so one of these cases applies.
        switch (room7Playing)
        {
            case 1:
                boilerRoomAS.clip = room7Clip1;
                break;
            case 2:
                boilerRoomAS.clip = room7Clip2;
                break;

        }
    }

    void LoadRoom8Player(bool switchTrack)
    {
        if (switchTrack)
        {
            room8Playing++;
        }
        if (room8Playing > room8Clips)
        {
            room8Playing = 1;
        }
        lobbyAS.clip = room8Clip1;
    }
    /// <summary>
    /// The ambiance plays on its own source and does not depend on the crossfade state.
    /// </summary>
    public void PlayBoilerAmbiance()
    {
        boilerAmbiance.Play();
    }
    public void StopBoilerAmbiance()
    {
        boilerAmbiance.Stop();
    }

}
