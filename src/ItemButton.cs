using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One shop item's button. Purchasing makes one per item from a prefab and listens to it.
/// </summary>
public class ItemButton : Toggle
{
	public ShopType shopType;
	public IPurchasable itemData;
	public Text label;
	public Image icon;

	public bool displayHighlight { get; private set; }

	/// <summary>
	/// The name is written in the language of the moment; a later language change does not
	/// rewrite it.
	/// </summary>
	public void Initialize(IPurchasable itemData)
	{
		this.itemData = itemData;

		if (Settings.instance.languageIsEnglish)
		{
			label.text = itemData.name;
		}
		else
		{
			label.text = itemData.spanishName;
		}

		icon.sprite = itemData.icon;
	}

	// Called with the item and isOn each time the toggle changes.
	public void AddListener(Action<IPurchasable, bool> callback)
	{
		onValueChanged.AddListener(delegate (bool isOn)
		{
			callback(itemData, isOn);
		});
	}

	// Called with this button each time the toggle changes.
	public void AddListener(Action<ItemButton> callback)
	{
		onValueChanged.AddListener(delegate
		{
			callback(this);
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
