using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A shop category tab. Its label is the child Text, which GameManager rewrites for the language.
/// </summary>
public class ShopButton : HighlightToggle
{
	public ShopType shopType;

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
}
