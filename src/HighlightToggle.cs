using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A toggle that the tutorial can highlight, as PurchaseButton highlights a button: shop tabs and
/// item buttons.
/// </summary>
public class HighlightToggle : Toggle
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
		// PingPong swings from 0 to 1 and back every two seconds.
		image.color = Color.Lerp(Color.white, GameManager.helpPurple, Mathf.PingPong(Time.time, 1));
	}

	public void StopHighlighting()
	{
		// Restores white, since Update stops lerping and would leave the last tint.
		displayHighlight = false;
		image.color = Color.white;
	}

	public void StartHighlighting()
	{
		displayHighlight = true;
	}
}
