/*
 * Keeps one persistent object in charge of the game's music and sound-effect sources, a hand
 * cursor shown while the mouse is held, scene transition animations and an options menu. Start
 * detects desktop platforms, keeps the object alive across scene loads and applies the starting
 * volumes. Music runs on two sources: an optional intro first, then a theme delayed by the intro's
 * length. Options controls call ChangeToOn, ChangeToOff and ChangeOptionSlider with an integer
 * code (0 music, 1 effects, 2 fullscreen). CheckOptionsValues copies the live audio and screen
 * state into those controls whenever the menu opens or closes. A resolution picked by index only
 * takes effect through ApplyResolution.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System;

public class AudioController : MonoBehaviour
{
    /// <summary>
    /// When true, pressing F1 pauses the editor through Debug.Break in Update.
    /// </summary>
    public bool DebugMode;

    [Space(10)]
    public bool OnMenu;
    /// <summary>
    /// Set only in Start for the desktop platforms; it decides whether the fullscreen and
    /// resolution controls are enabled.
    /// </summary>
    public bool PlayingOnPC;

    [Space(10)]
    public Camera ActualCamera;

    [Space(10)]
    public AudioSource MusicIntro;
    public AudioSource MusicTheme;
    public AudioClip MenuTheme;
    public AudioClip InGameIntro, InGameTheme;
    public AudioClip ScoresIntro, ScoresTheme;

    [Space(10)]
    public AudioSource SoundEffect;
    public AudioClip ClickButton;
    public AudioClip CancelButton;
    public AudioClip SelectButton;
    public AudioClip MiniButton;
    public bool DontPlayMusicAtStart = false, DontPlayEffectscAtStart = false;

    [Space(10)]
    public Canvas GlobalCanvas;
    public Image HandCursor;
    public Sprite RightHandCursor, LeftHandCursor;
    public Animator TriangleTransitionAnim;
    public enum TransitionTypes
    {
        TriangleFade,
        TriangleShow,
        NormalFade
    }
    public Button OptionsButton;
    public Image RaycastImage;
    public Animator OptionsMenu;
    public OptionsPercentageSlot BGM, SFX;
    /// <summary>
    /// Stored as a percentage, so 100 corresponds to an audio source volume of 1.0.
    /// </summary>
    private int MusicVolume_ = 100;
    public int MusicVolume
    {
        get
        {
            return MusicVolume_;
        }
        set
        {
           
            // Percent is converted to a 0–1 volume on both music sources, e.g. 50 becomes 0.5.
            MusicIntro.volume = (float)value / 100;
            MusicTheme.volume = (float)value / 100;
            MusicVolume_ = value;
            Debug.Log("Music intro vol: " + MusicIntro.volume);
            Debug.Log("Music theme vol: " + MusicTheme.volume);

        }
    }
    /// <summary>
    /// Applied in Start through the MusicVolume setter.
    /// </summary>
    public int StartMusicVolume = 50;
    private int SoundEffectVolume_ = 100;
    public int SoundEffectVolume
    {
        get
        {
            return SoundEffectVolume_;
        }
        set
        {
            // Same percent-to-volume conversion as music, e.g. 25 becomes 0.25.
            SoundEffect.volume = (float)value / 100;
            SoundEffectVolume_ = value;
            Debug.Log("Sound effect vol: " + SoundEffect.volume);
        }
    }
    public int StartSoundEffectVolume = 50;
    public OptionsButtonsSlot Fullscreen;
    public OptionsMultipleSlot Resolution;

    [Serializable]
    public class OptionsButtonsSlot
    {
        public bool _IsOn;
        public Button OffButton, OnButton, OffButtonActive, OnButtonActive;
        public bool IsOn
        {
            get
            {
                return _IsOn;
            }
            set
            {
                // True shows OffButton and OnButtonActive and hides the other two; false shows
                // OnButton and OffButtonActive.
                _IsOn = value;
                OffButton.gameObject.SetActive(value);
                OnButton.gameObject.SetActive(!value);
                OffButtonActive.gameObject.SetActive(!value);
                OnButtonActive.gameObject.SetActive(value);
            }
        }
    }
    [Serializable]
    public class OptionsPercentageSlot
    {
        public OptionsButtonsSlot Buttons;
        public Slider ValueSlider;
        public Text PercentageText;
    }
    [Serializable]
    public class OptionsMultipleSlot
    {
        /// <summary>
        /// Index into Screen.resolutions, stepped by ChangeOptionResolution and read by
        /// ApplyResolution.
        /// </summary>
        public int CurrentOption;
        public Button LeftButton, RightButton;
        public Text InfoText;
        public Button Apply;
    }

    // Use this for initialization
    void Start()
    {
        // Any other platform leaves PlayingOnPC at its serialized value.
        switch (Application.platform)
        {
            case RuntimePlatform.WindowsEditor:
            case RuntimePlatform.WindowsPlayer:
            case RuntimePlatform.OSXEditor:
            case RuntimePlatform.OSXPlayer:
            case RuntimePlatform.LinuxEditor:
            case RuntimePlatform.LinuxPlayer:
                PlayingOnPC = true;
                break;
        }
        // Keeps this object, and any music it is playing, across scene loads.
        DontDestroyOnLoad(gameObject);
        // Assigning through the properties pushes the start percentages onto the audio sources.
        MusicVolume = StartMusicVolume;
        SoundEffectVolume = StartSoundEffectVolume;
        // Music and effects are switched off by deactivating their objects, and CheckOptionsValues
        // reads that active state back as on/off.
        if (DontPlayMusicAtStart)
        {
            MusicIntro.gameObject.SetActive(false);
            MusicTheme.gameObject.SetActive(false);
        }
        if (DontPlayEffectscAtStart)
            SoundEffect.gameObject.SetActive(false);
        // If the menu is already visible at start, the animator jumps straight to its opened state
        // instead of animating in.
        if (OptionsMenu.gameObject.activeInHierarchy)
        {
            OptionsMenu.SetBool("MenuOpen", true);
            OptionsMenu.Play("OptionsMenu_Opened", 0);
             CheckOptionsValues();
            
            OnMenu = true;
        }
    }
    /// <summary>
    /// The intro is also stored as the clip so ChangeToOn can replay it; the theme starts after
    /// Intro.length seconds.
    /// </summary>
    public void PlayTheme(AudioClip Intro, AudioClip Theme)
    {
        MusicIntro.Stop();
        MusicIntro.clip = Intro;
        MusicIntro.PlayOneShot(Intro);
        MusicTheme.Stop();
        MusicTheme.clip = Theme;
        MusicTheme.PlayDelayed(Intro.length);
    }
    public void PlayTheme(AudioClip Theme)
    {
        MusicIntro.Stop();
        // A null intro clip tells ChangeToOn to restart only the theme.
        MusicIntro.clip = null;
        MusicTheme.Stop();
        MusicTheme.clip = Theme;
        MusicTheme.Play();
    }
    public void StopTheme()
    {
        MusicIntro.Stop();
        MusicTheme.Stop();
        // The intro clip is left in place; only the theme clip is cleared.
        MusicTheme.clip = null;
    }
    public void PlayEffect(AudioClip Clip)
    {
        // PlayOneShot lets overlapping effects share one source without cutting each other off.
        SoundEffect.PlayOneShot(Clip);
    }

    // Update is called once per frame
    void Update()
    {
        // Each left click starts a coroutine that lasts until the button is released.
        if (Input.GetMouseButtonDown(0))
            StartCoroutine(ShowCursor());
        if(DebugMode && Input.GetKeyDown(KeyCode.F1))
            Debug.Break();
    }

    IEnumerator ShowCursor()
    {
        Cursor.visible = false;
        HandCursor.gameObject.SetActive(true);
        HandCursor.transform.position = Input.mousePosition;
        // The sprite is chosen from the cursor's local x: right of the parent's pivot uses the
        // right-hand sprite.
        bool PressedOnRight = HandCursor.rectTransform.localPosition.x > 0;
        HandCursor.sprite = PressedOnRight ? RightHandCursor : LeftHandCursor;
        // Follows the mouse once per frame while the button stays held.
        while (Input.GetMouseButton(0))
        {
            HandCursor.rectTransform.position = Input.mousePosition;
            yield return null;
        }
        HandCursor.gameObject.SetActive(false);
        Cursor.visible = true;
    }


    public void ShowTransition(TransitionTypes TransitionType)
    {
        // Each call leaves a new transition object in the scene, which this overload never
        // destroys.
        Animator TempAnim = Instantiate(TriangleTransitionAnim);
        switch (TransitionType)
        {
            case TransitionTypes.TriangleFade:
            case TransitionTypes.TriangleShow:
                // Both triangle types share a case and choose their animation state by type.
                TempAnim.Play(TransitionType == TransitionTypes.TriangleFade ? "TriangleTransitionFade" : "TriangleTransitionShow");
                break;
            case TransitionTypes.NormalFade:
                TempAnim.Play("NormalTransitionFade");
                break;
        }
        
    }
    /// <summary>
    /// The instance is destroyed DestroyTime seconds after the call, e.g. 1.5 removes it 1.5
    /// seconds later.
    /// </summary>
    public void ShowTransition(TransitionTypes TransitionType, float DestroyTime)
    {
        Animator TempAnim = Instantiate(TriangleTransitionAnim);
        switch (TransitionType)
        {
            case TransitionTypes.TriangleFade:
            case TransitionTypes.TriangleShow:
                TempAnim.Play(TransitionType == TransitionTypes.TriangleFade ? "TriangleTransitionFadeAnim" : "TriangleTransitionShowAnim");
                break;
            case TransitionTypes.NormalFade:
                TempAnim.Play("NormalTransitionFade");
                break;
        }
        Destroy(TempAnim.gameObject, DestroyTime);
        
    }

    public void ChangeToOptionsMenu(bool Open)
    {
        // Wraps the coroutine so it can be called as a plain void method.
        StartCoroutine(ChangeToOptionsMenuCoroutine(Open));
    }

    IEnumerator ChangeToOptionsMenuCoroutine(bool Open)
    {
        // Syncs the controls first so the menu shows current values as it appears.
        CheckOptionsValues();
        if (Open)
        {
            OnMenu = true;
            // Forcing the closed state before setting MenuOpen makes the animator run its opening
            // transition from the start.
            OptionsMenu.Play("OptionsMenu_Closed", 0);
            OptionsMenu.gameObject.SetActive(true);
            OptionsMenu.SetBool("MenuOpen", true);
            // RaycastImage stays active for the 0.2 seconds of the transition, then is hidden.
            RaycastImage.gameObject.SetActive(true);
            yield return new WaitForSeconds(0.2f);
            RaycastImage.gameObject.SetActive(false);
        }
        else
        {
            OnMenu = false;
            OptionsMenu.SetBool("MenuOpen", false);
            RaycastImage.gameObject.SetActive(true);
            yield return new WaitForSeconds(0.2f);
            RaycastImage.gameObject.SetActive(false);
            // Deactivation waits until after the delay, because disabling the object earlier would
            // stop the closing animation.
            OptionsMenu.gameObject.SetActive(false);
        }
    }

    void CheckOptionsValues()
    {
        // Volume is shown on a 0–100 scale, e.g. 0.5 becomes 50.
        BGM.Buttons.IsOn = MusicTheme.gameObject.activeInHierarchy;
        BGM.ValueSlider.value = MusicTheme.volume * 100;

        SFX.Buttons.IsOn = SoundEffect.gameObject.activeInHierarchy;
        SFX.ValueSlider.value = SoundEffect.volume * 100;

        // Away from desktop, fullscreen shows off and every fullscreen and resolution control is
        // disabled.
        if (PlayingOnPC)
        {
            Fullscreen.IsOn = Screen.fullScreen;
            Fullscreen.OffButton.interactable = true;
            Fullscreen.OnButton.interactable = true;
            Fullscreen.OffButtonActive.interactable = true;
            Fullscreen.OnButtonActive.interactable = true;

            Resolution.LeftButton.interactable = true;
            Resolution.RightButton.interactable = true;
            Resolution.Apply.interactable = true;
        }
        else
        {
            Fullscreen.IsOn = false;
            Fullscreen.OffButton.interactable = false;
            Fullscreen.OnButton.interactable = false;
            Fullscreen.OffButtonActive.interactable = false;
            Fullscreen.OnButtonActive.interactable = false;

            Resolution.LeftButton.interactable = false;
            Resolution.RightButton.interactable = false;
            Resolution.Apply.interactable = false;
        }

        // Shows the current resolution in the form "1920x1080 - 60Hz".
        Resolution.InfoText.text = Screen.currentResolution.width + "x" + Screen.currentResolution.height + " - " + Screen.currentResolution.refreshRate + "Hz";

    }

    /// <summary>
    /// Option codes: 0 music, 1 effects, 2 fullscreen; other values do nothing.
    /// </summary>
    public void ChangeToOff(int Option)
    {
        switch (Option)
        {
            case 0:
                // Deactivating both music objects stops playback, and the volume slider is locked.
                MusicIntro.gameObject.SetActive(false);
                MusicTheme.gameObject.SetActive(false);
                BGM.Buttons.IsOn = false;
                BGM.ValueSlider.interactable = false;
                break;
            case 1:
                SoundEffect.gameObject.SetActive(false);
                SFX.Buttons.IsOn = false;
                SFX.ValueSlider.interactable = false;
                break;
            case 2:
                Fullscreen.IsOn = false;
                Screen.fullScreen = false;
                break;
        }
        
    }
    public void ChangeToOn(int Option)
    {
        switch (Option)
        {
            case 0:
                MusicIntro.gameObject.SetActive(true);
                MusicTheme.gameObject.SetActive(true);
                BGM.Buttons.IsOn = true;
                BGM.ValueSlider.interactable = true;
                // Reactivation does not resume playback, so music restarts: the intro then a
                // delayed theme when an intro clip is set, otherwise the theme alone.
                if (MusicIntro.clip != null)
                {
                    MusicIntro.Play();
                    MusicTheme.PlayDelayed(MusicIntro.clip.length);
                }
                else
                {
                    MusicTheme.Play();
                }
                break;
            case 1:
                SoundEffect.gameObject.SetActive(true);
                SFX.Buttons.IsOn = true;
                SFX.ValueSlider.interactable = true;
                break;
            case 2:
                Fullscreen.IsOn = true;
                Screen.fullScreen = true;
                break;
        }
        
    }

    /// <summary>
    /// The slider value is divided by 100 for the source volume, e.g. 75 becomes 0.75, and is shown
    /// with a "%" suffix.
    /// </summary>
    public void ChangeOptionSlider(int Option)
    {
         switch (Option)
        {
            case 0:
                MusicIntro.volume = BGM.ValueSlider.value / 100;
                MusicTheme.volume = BGM.ValueSlider.value / 100;
                BGM.PercentageText.text = BGM.ValueSlider.value + "%";
                break;
            case 1:
                SoundEffect.volume = SFX.ValueSlider.value / 100;
                SFX.PercentageText.text = SFX.ValueSlider.value + "%";
                break;
        }
    }

    public void ChangeOptionResolution(bool Right)
    {
        
        // The index wraps around: with five resolutions, right from 4 goes to 0 and left from 0
        // goes to 4.
        if (Right)
            Resolution.CurrentOption = Resolution.CurrentOption < Screen.resolutions.Length - 1 ? Resolution.CurrentOption + 1 : 0;
        else
            Resolution.CurrentOption = Resolution.CurrentOption > 0 ? Resolution.CurrentOption - 1 : Screen.resolutions.Length - 1;
        Resolution.InfoText.text = Screen.resolutions[Resolution.CurrentOption].width + "x" + Screen.resolutions[Resolution.CurrentOption].height + " - " + Screen.resolutions[Resolution.CurrentOption].refreshRate + "Hz";
        Debug.Log("Changed option: " + Resolution.CurrentOption);
    }

    public void ApplyResolution()
    {
        // Applies the chosen entry's width, height and refresh rate, keeping the current
        // fullscreen setting.
        Screen.SetResolution(
            Screen.resolutions[Resolution.CurrentOption].width, 
            Screen.resolutions[Resolution.CurrentOption].height,
            Screen.fullScreen,
            Screen.resolutions[Resolution.CurrentOption].refreshRate
            );
        Debug.Log("Resolution set. Current resolution: " + Screen.currentResolution.width + "x" + Screen.currentResolution.height);
        // The label is rebuilt from what Screen reports right after the call.
        Resolution.InfoText.text = Screen.currentResolution.width + "x" + Screen.currentResolution.height + " - " + Screen.currentResolution.refreshRate + "Hz";
    }
}
