/*
 * Button whose image pulses between white and helpPurple while highlighted, and which plays a
 * click sound when the sound controller exists.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class PurchaseButton : Button
{
	public bool displayHighlight { get; private set; }
	
	void Update()
	{
		if (displayHighlight)
		{
			LerpColor();
		}
	}

	void LerpColor()
	{
		// PingPong runs 0 → 1 → 0 over two seconds, giving one full pulse every two seconds.
		image.color = Color.Lerp(Color.white, GameManager.helpPurple, Mathf.PingPong(Time.time, 1));
	}

	public void StopHighlighting()
	{
		displayHighlight = false;
		image.color = Color.white;
	}

	public void StartHighlighting()
	{
		displayHighlight = true;
	}

	public override void OnPointerClick(PointerEventData eventData)
	{
		base.OnPointerClick(eventData);
		if (SoundController.instance != null)
		{
			SoundController.instance.PlaySFX(AudioType.BUTTON1, 1.0f);
		}
	}
}
