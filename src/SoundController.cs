/*
 * Plays music, movement sounds and short effects through AudioSources added to its own GameObject.
 * One looping source carries music at a fifth of the music volume, and another carries movement
 * sounds. A pool of 24 sources carries effects: PlaySFX takes one from the queue, and the Play
 * coroutine returns it once its clip stops. Each effect's per-call volume factor is kept so the
 * effects setting can rescale sounds already playing.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SoundController : MonoBehaviour
{
    private AudioSource musicSpeaker; 
    private AudioSource movementSpeaker;

    private Queue<AudioSource> availableSpeakers;
    private List<AudioSource> playingSpeakers;
    /// <summary>
    /// Entries stay after a source returns to the pool; the next PlaySFX on that source overwrites
    /// its factor.
    /// </summary>
    private Dictionary<AudioSource, float> speakerVolumeFactors = new Dictionary<AudioSource, float>();

    public static SoundController instance;

    /// <summary>
    /// For example, a music volume of 1 gives the source 0.2, and 0.5 gives 0.1.
    /// </summary>
    private float musicSpeakerOutputModifier = .2f;

    /// <summary>
    /// Setup runs in Start, so instance and every source are null until this object's first frame;
    /// the methods that check for null sources return early in that window.
    /// </summary>
    private void Start()
    {
        DontDestroyOnLoad(this);
        if (instance == null)
        {
            instance = this;
        }
        else if (instance != this)
        {
            // The older controller's GameObject is destroyed along with its sources, and this one
            // takes over.
            Destroy(instance.gameObject);
            instance = this;
        }

        availableSpeakers = new Queue<AudioSource>() ;
        playingSpeakers = new List<AudioSource>();
        musicSpeaker = gameObject.AddComponent<AudioSource>();
        musicSpeaker.loop = true;
        movementSpeaker = gameObject.AddComponent<AudioSource>();

        int poolSize = 24;
        for(int i = 0; i < poolSize; i++)
        {
            availableSpeakers.Enqueue(gameObject.AddComponent<AudioSource>());
        }

    }

    /// <summary>
    /// Maps a sound to the name of its clip in the audio resources; COINS_LOST and PURCHASE share
    /// one clip, and any unlisted type falls back to "success".
    /// </summary>
    private string ConvertEnumToString(AudioType type)
    {
        switch(type)
        {
            case AudioType.COINS_GAINED:
                return "coins";
            case AudioType.COINS_LOST:
                return "cashRegister";
            case AudioType.PURCHASE:
                return "cashRegister";
            case AudioType.MALWARE:
                return "secret";
            case AudioType.BGM_SKIFF_ALL_OF_US:
                return "skiff-all_of_us";
            case AudioType.BGM_SKIFF_WERE_THE_RESISTORS:
                return "skiff-were_the_resistors";
            case AudioType.BGM_SKIFF_ARPANAUTS:
                return "skiff-arpanauts";
            case AudioType.BGM_BENSOUND_FUNKYSUSPENSE:
                return "bensound-funkysuspense";
            case AudioType.BGM_BENSOUND_STRAIGHT:
                return "bensound-straight";
            case AudioType.STOPPED_MALWARE: 
                return "success";
            case AudioType.MOVE1:
                return "move1";
            case AudioType.MOVE2:
                return "move2";
            case AudioType.MOVE3:
                return "move3";
            case AudioType.BUTTON1:
                return "switch1";
            case AudioType.BUTTON2:
                return "switch2";
            case AudioType.BUTTON3:
                return "switch3";
            case AudioType.SPAWN_COMPUTER:
                return "computerSpawn";
            case AudioType.SPAWN_ROUTER:
                return "routerSpawn";
            case AudioType.SPAWN_SOFTWARE:
                return "softwareSpawn";
            default:
                return "success";
        }
    }

    public void PlayBGM(AudioType type)
    {
        if(musicSpeaker == null)
        {
            return;
        }

        musicSpeaker.clip = SpriteLoader.GetAudioFromName(ConvertEnumToString(type));
        this.ModifyBGMSpeakerVolume(Settings.instance.musicVolume);
        musicSpeaker.Play();
    }

    public void ModifyBGMSpeakerVolume(float newValue)
    {
        musicSpeaker.volume = newValue * musicSpeakerOutputModifier;
    }

    /// <summary>
    /// Only sounds in flight, each keeping its per-call factor, and the movement source change
    /// here. Idle pooled sources get their volume set in PlaySFX.
    /// </summary>
    public void ModifySFXSpeakerVolumes(float newValue)
    {
        foreach (AudioSource speaker in playingSpeakers)
        {
            speaker.volume = speakerVolumeFactors[speaker] * newValue;
        }
        movementSpeaker.volume = newValue;
    }

    public void ResumeBGM(AudioType type)
    {
        if (musicSpeaker == null)
        {
            return;
        }

        // With no clip loaded yet, the requested track starts; otherwise the current clip
        // continues and type is ignored.
        if (musicSpeaker.clip == null)
        {
            PlayBGM(type);
            return;
        }

        musicSpeaker.Play();
    }

    public void PauseBGM()
    {
        if(musicSpeaker == null)
        {
            return;
        }

        if (musicSpeaker.isPlaying)
        {
            musicSpeaker.Pause();
        }
    }

    public void PlayMovementSFX(AudioType type)
    {
        if(movementSpeaker == null)
        {
            return;
        }
        // There is a single movement source, so a new movement sound cuts off one still playing.
        movementSpeaker.clip = SpriteLoader.GetAudioFromName(ConvertEnumToString(type));
        movementSpeaker.volume = Settings.instance.sfxVolume;
        movementSpeaker.Play(); 
    }

    public void PlaySFX(AudioType type, float volume = 1f)
    {
        if(availableSpeakers == null)
        {
            return;
        }

        // When all 24 sources are busy, the request is dropped rather than queued.
        if(availableSpeakers.Count == 0)
        {
            return;
        }

        AudioSource speaker = availableSpeakers.Dequeue();
        playingSpeakers.Add(speaker);
        speaker.clip = SpriteLoader.GetAudioFromName(ConvertEnumToString(type));
        // For example, volume 0.5 with an effects setting of 0.8 plays at 0.4; the 0.5 is stored
        // so ModifySFXSpeakerVolumes can recompute it later.
        speaker.volume = volume * Settings.instance.sfxVolume;
        speakerVolumeFactors[speaker] = volume;
        StartCoroutine(Play(speaker));
    }

    private IEnumerator Play(AudioSource speaker)
    {
        speaker.Play();
        // isPlaying is checked every half second, so a source stays out of the pool for at least
        // 0.5 s, and for up to about 0.5 s after its clip ends.
        yield return new WaitForSeconds(0.5f);
        while (speaker.isPlaying)
        {
            yield return new WaitForSeconds(0.5f);
        }

        playingSpeakers.Remove(speaker);
        availableSpeakers.Enqueue(speaker);
        yield return null;
    }
}
