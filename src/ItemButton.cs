using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One shop item's button. Purchasing makes one per item from a prefab and listens to it.
/// </summary>
public class ItemButton : HighlightToggle
{
	public ShopType shopType;
	public IPurchasable itemData;
	public Text label;
	public Image icon;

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
}
