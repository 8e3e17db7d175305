/*
 * A UI Text that animates its changes. A positive or negative reaction briefly enlarges the font
 * and flashes the color between two shades; the appear-and-fade methods show text and then fade it
 * to clear. The size and color coroutines coordinate through isChanging: InflateText holds it true
 * while the text is enlarged, and TextColorFlash keeps flashing until it turns false, then
 * restores normalColor. Each public entry point stops all running coroutines first, so a new
 * reaction cancels the previous animation.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class ReactiveText : Text
{
	/// <summary>
	/// Font size captured at Start; InflateText shrinks back toward it.
	/// </summary>
	private int initialSize;
	/// <summary>
	/// Frames to stay enlarged; React sets it to ticksToDeflate, which is 30.
	/// </summary>
	private int ticksRemaining;
	private bool isChanging;
    private int ticksToDeflate = 30;

	public Color normalColor;

	protected override void Start()
	{
		base.Start ();
		ticksRemaining = 0;
		isChanging = false;
		initialSize = fontSize;
	}

    public void PositiveReaction(string newText)
    {
        React(newText, TextColorFlash(GameManager.darkGreen, Color.green));
    }

    public void NegativeReaction(string newText)
    {
        React(newText, TextColorFlash(GameManager.darkRed, Color.red));
    }

    public void PositiveAppearAndFade(string newText)
    {
        StopAllCoroutines();
        StartCoroutine(AppearAndFade(newText, GameManager.darkGreen));
    }

    public void NegativeAppearAndFade(string newText)
    {
        StopAllCoroutines();
        StartCoroutine(AppearAndFade(newText, GameManager.darkRed));
    }

    public void Fade()
    {
        StopAllCoroutines();
        StartCoroutine(AppearAndFade("", Color.clear));
    }

    /// <summary>
    /// Holds startingColor for about 0.3 s, then lerps to clear over about 0.3 s. lerpNormalizer
    /// maps the remaining time to 1..0, so with 0.15 s left the color is halfway between clear and
    /// startingColor. Fade passes empty text and clear, which blanks the text immediately.
    /// </summary>
    private IEnumerator AppearAndFade(string text, Color startingColor)
    {
        color = startingColor;

        float timeToFullyDisplay = 0.3f;
        float timeUntilClear = 0.3f;
        float lerpNormalizer = 1.0f / timeUntilClear;
        this.text = text;

        while (timeToFullyDisplay > 0.0f)
        {
            timeToFullyDisplay -= Time.deltaTime;
            // Waiting one frame's deltaTime advances the countdown about once per frame.
            yield return new WaitForSeconds(Time.deltaTime);
        }

        while (timeUntilClear > 0.0f)
        {
            color = Color.Lerp(Color.clear, startingColor, timeUntilClear * lerpNormalizer);
            timeUntilClear -= Time.deltaTime;
            yield return new WaitForSeconds(Time.deltaTime);
        }

        color = Color.clear;

        yield return null;
    }

    private void React(string newText, IEnumerator colorChangingFunction)
    {
        StopAllCoroutines();
        // InflateText sets isChanging true before its first yield, so starting it first keeps the
        // flash loop from exiting at once.
        StartCoroutine(InflateText(newText));
        StartCoroutine(colorChangingFunction);
        SetText(newText);
        ticksRemaining = ticksToDeflate;
    }

    private void SetText(string newText)
    {
        text = newText;
    }

    /// <summary>
    /// time ping-pongs between 0 and 1 at five times the frame time. At 60 fps each step is about
    /// 0.083, roughly 12 frames per sweep. Color.Lerp clamps values past 1 or below 0.
    /// </summary>
    private IEnumerator TextColorFlash(Color a, Color b)
    {
      float flashSpeed = 5.0f;
      float time = 0.0f;
      float timeDelta = 0.0f;
      while (isChanging)
      {
        if (time <= 0.0f)
        {
          timeDelta = Time.deltaTime * flashSpeed;
        }
        if (time >= 1.0f)
        {
          timeDelta = -Time.deltaTime * flashSpeed;
        }
        time += timeDelta;
        color = Color.Lerp(a, b, time);
        yield return new WaitForSeconds(0.001f);
      }
      color = normalColor;
      yield return null;
    }

    /// <summary>
    /// Grows the font in steps of 5 until it reaches initialSize + 6, overshooting when needed (30
    /// becomes 35, then 40). It holds for ticksRemaining frames, then shrinks in steps of 5 with a
    /// floor of 36, so text that started below 36 ends at 36.
    /// </summary>
    private IEnumerator InflateText(string newText)
    {
      isChanging = true;
      int currentSize = fontSize;
      int goalSize = initialSize + 6;
      int fontDeltaPerTick = 5;
      while (currentSize < goalSize)
      {
        currentSize += fontDeltaPerTick;
        fontSize = currentSize;
        yield return new WaitForSeconds(0.001f);
      }

      while (ticksRemaining > 0)
      {
        ticksRemaining --;
        yield return new WaitForSeconds(Time.deltaTime);
      }

      while (initialSize < currentSize)
      {
        currentSize -= fontDeltaPerTick;
        fontSize = currentSize;
        if (fontSize < 36)
        {
            fontSize = 36;
        }
        yield return new WaitForSeconds(0.001f);
      }

      isChanging = false;
      yield return null;
    }
}
