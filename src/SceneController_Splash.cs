/*
 * Plays the intro video on its camera, then fades two logo sprites in and out one after the other
 * and loads nextScene. Start builds both sprite objects fully transparent and queues a DisplayLogo
 * iterator for each. ProcessCoroutineQueue waits for the video to start and then finish, and
 * brings the background music back. It then starts the queued fades one at a time, using the
 * shared locked flag to hold back the next fade until the current one ends.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class SceneController_Splash : MonoBehaviour
{
    [Scene] public string nextScene;
    public UnityEngine.Video.VideoPlayer player;
    public Sprite Logo_PRIRAVEX;
    public Sprite Logo_ObbeNo;

    /// <summary>
    /// Pause in seconds between the last logo fading out and the next scene starting to load.
    /// </summary>
    private float waitUntilNextScene = 0.05f; 
    /// <summary>
    /// Holds iterators created in Start; their bodies don't run until ProcessCoroutineQueue hands
    /// them to StartCoroutine.
    /// </summary>
    private Queue<IEnumerator> coroutines;
    private bool locked;

    private GameObject CreateSpriteObject(Sprite sprite)
    {
        GameObject logo = new GameObject();
        SpriteRenderer sr = logo.AddComponent<SpriteRenderer>();
        logo.name = sprite.name;
        sr.sprite = sprite;
        return logo;
    }

    private void SetSpriteInvisible(GameObject obj)
    {
        SpriteRenderer spriteRenderer = obj.GetComponent<SpriteRenderer>();
        spriteRenderer.color = new Color(1f, 1f, 1f, 0);
    }

    private void Start()
    {
        coroutines = new Queue<IEnumerator>();
        GameObject priravexObj = CreateSpriteObject(Logo_PRIRAVEX);
        GameObject obbeNoObj = CreateSpriteObject(Logo_ObbeNo);

        SetSpriteInvisible(priravexObj);
        SetSpriteInvisible(obbeNoObj);

        SpriteRenderer priravexSr = priravexObj.GetComponent<SpriteRenderer>();
        SpriteRenderer obbeNoSr = obbeNoObj.GetComponent<SpriteRenderer>();

        coroutines.Enqueue(DisplayLogo(priravexSr));
        coroutines.Enqueue(DisplayLogo(obbeNoSr));

        StartCoroutine(ProcessCoroutineQueue());
    }

    private bool IsLocked()
    {
        return locked;
    }

    private IEnumerator ProcessCoroutineQueue()
    {
        player.targetCamera.backgroundColor = Color.black;

        // The video has to begin playing before waiting for it to stop means anything; without
        // this wait the next one would pass at once.
        yield return new WaitUntil(() => player.isPlaying);

        SoundController.instance.PauseBGM();
        yield return new WaitUntil(() => !player.isPlaying);
        player.enabled = false;
        player.targetCamera.backgroundColor = Settings.instance.bgColor;
        SoundController.instance.ResumeBGM(AudioType.BGM_SKIFF_ALL_OF_US);

        while (coroutines.Count > 0)
        {
            StartCoroutine(coroutines.Dequeue());
            // StartCoroutine runs DisplayLogo up to its first yield, and by then locked is already
            // true, so this wait holds until that logo's fade-out finishes.
            yield return new WaitWhile(IsLocked);
        }

        yield return new WaitForSeconds(waitUntilNextScene);
        SceneManager.LoadSceneAsync(nextScene);
    }

    private IEnumerator DisplayLogo(SpriteRenderer sr)
    {
        locked = true;
        float alpha = 0f;
        float alphaDelta = 0.02f;
        float fadeDelay = 0.01f;
        float displayTime = 2f;

        // Alpha rises by 0.02 per step and each step waits at least one frame, so a fade takes
        // about 50 frames, roughly 0.8 s at 60 fps rather than 0.5 s.
        while (alpha < 1f)
        {
            alpha += alphaDelta;
            sr.color = new Color(1f, 1f, 1f, alpha);
            yield return new WaitForSeconds(fadeDelay);
        }

        yield return new WaitForSeconds(displayTime);

        while (alpha > 0)
        {
            alpha -= alphaDelta;
            sr.color = new Color(1f, 1f, 1f, alpha);
            yield return new WaitForSeconds(fadeDelay);
        }

        locked = false;
    } 
}
