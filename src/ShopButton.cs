using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A shop category tab. Its label is the child Text, which GameManager rewrites for the language.
/// </summary>
public class ShopButton : Toggle
{
	public ShopType shopType;

	public bool displayHighlight { get; private set; }

	protected override void Start()
	{
		base.Start();

		// Nothing else passes the click on, so the tab reports every change of isOn to the shop,
		// including being turned off by another tab of its group.
		onValueChanged.AddListener(delegate
		{
			Purchasing.instance.HandleShopButtonClicked(this);
		});
	}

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
