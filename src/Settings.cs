/*
 * Holds game-wide options (volumes, language, background colour, day and cycle counts) in a
 * singleton that persists across scenes. Each setter stores its new value, pushes it straight to
 * the sound controller, the camera or the known screen singletons, and then fires any registered
 * observer delegates.
 */
using UnityEngine;
using UnityEngine.UI;

public class Settings : MonoBehaviour {

    /// <summary>
    /// The newest Settings to wake up takes this slot, and the previous one's GameObject is
    /// destroyed.
    /// </summary>
    public static Settings instance;

    /// <summary>
    /// Multicast delegates that stay null while nobody is registered, which is why the setters
    /// check them before invoking.
    /// </summary>
    private System.Action onColorChanged;
    private System.Action onLanguageChanged;

    public float musicVolume { get; set; }
    public float sfxVolume { get; set; }

    public int dayLevel2StuffAvailable { get; set; }
    public int dayLevel3StuffAvailable { get; set; }
    public int totalNumberOfDays { get; set; }
    public int baseCycles { get; set; }

    public bool neverHidePackets { get; set; }
    public bool languageIsEnglish { get; set; }

    /// <summary>
    /// These are 252, 213 and 124 out of 255. The splash scene turns to this colour after its
    /// video.
    /// </summary>
    public Color bgColor = new Color(252f / 255f, 213f / 255f, 124f / 255f);


    /// <summary>
    /// Runs on every Awake before the singleton swap, so a Settings object arriving with a new
    /// scene replaces the old one with these defaults rather than carrying the old values over.
    /// </summary>
    private void InitialSettings()
    {
        totalNumberOfDays = 10;
        baseCycles = 5;
        dayLevel2StuffAvailable = 3;
        dayLevel3StuffAvailable = 6;

        musicVolume = 1f;
        sfxVolume = 1f;
        languageIsEnglish = true;
        neverHidePackets = false;
    }

    void Awake()
    {
        InitialSettings();

        if (instance == null)
        {
            instance = this;
        }
        else if (instance != this)
        {
            Destroy(instance.gameObject);
            instance = this;
        }

        // Keeps this object alive across scene loads, so its values and observers stay available
        // to later scenes.
        DontDestroyOnLoad(this);
    }
    private void Initialize()
    {
        Camera.main.backgroundColor = bgColor;

        if (languageIsEnglish)
        {
            SetLanguageAsEnglish();
        }
        else
        {
            SetLanguageAsSpanish();
        }
    }
    public void RegisterLanguageChangeObserver(System.Action callback)
    {
        // A callback registered twice is called twice; each unregister call removes one copy.
        onLanguageChanged += callback;
    }

    public void RegisterColorChangeObserver(System.Action callback)
    {
        onColorChanged += callback;
    }

    public void UnregisterLanguageObserver(System.Action callback)
    {
        onLanguageChanged -= callback;
    }

    public void UnregisterColorChangeObserver(System.Action callback)
    {
        onColorChanged -= callback;
    }

    public void SetBGColor(Color color)
    {
        bgColor = color;

        // Camera.main can be null, for example when no camera is tagged MainCamera; in that case
        // only the stored colour and the observers see the change.
        if (Camera.main != null)
        {
            Camera.main.backgroundColor = bgColor;
        }

        if (onColorChanged != null)
        {
            onColorChanged();
        }
    }

    public void SetMusicVolume(float value)
    {
        musicVolume = value;

        if (SoundController.instance != null)
        {
            SoundController.instance.ModifyBGMSpeakerVolume(musicVolume);
        }
    }

    public void SetSFXVolume(float value)
    {
        sfxVolume = value;

        if (SoundController.instance != null)
        {
            SoundController.instance.ModifySFXSpeakerVolumes(sfxVolume);
        }
    }

    public void SetLanguageAsEnglish()
    {
        // The flag is set before any screen is refreshed, because their language setters read it
        // back to choose their text.
        languageIsEnglish = true;

        if (GameManager.instance != null)
        {
            // Timer.instance is read whenever a GameManager exists, so both must be present
            // together.
            GameManager.instance.HandleDayChanged(Timer.instance.day);
            GameManager.instance.SetLanguageToEnglish();
            GameManager.instance.objectInfoPanel.SetLanguageToEnglish();
            
        }

        if (Purchasing.instance != null)
        {
            Purchasing.instance.UpdateTipWindow();
            Purchasing.instance.details.SetLanguageToEnglish();
        }

        if (MainMenuManager.instance != null)
        {
            MainMenuManager.instance.SetEnglishText();
        }

        if (Tutorial.instance != null)
        {
            Tutorial.instance.SetLanguageToEnglish();
        }

        // Observers run last, after all the built-in screens have switched language.
        if (onLanguageChanged != null)
        {
            onLanguageChanged();
        }
    }

    public void SetLanguageAsSpanish()
    {

        languageIsEnglish = false;
        if (GameManager.instance != null)
        {
            GameManager.instance.HandleDayChanged(Timer.instance.day);
            GameManager.instance.SetLanguageToSpanish();
            GameManager.instance.objectInfoPanel.SetLanguageToSpanish();
        }

        if (Purchasing.instance != null)
        {
            Purchasing.instance.UpdateTipWindow();
            Purchasing.instance.details.SetLanguageToSpanish();
        }

        if (MainMenuManager.instance != null)
        {
            MainMenuManager.instance.SetSpanishText();
        }

        if (Tutorial.instance != null)
        {
            Tutorial.instance.SetLanguageToSpanish();
        }

        if (onLanguageChanged != null)
        {
            onLanguageChanged();
        }
    }
}
