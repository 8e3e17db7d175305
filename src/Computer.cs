/*
 * Holds one bought computer: its shop data, the line that leads into it, and its installed
 * software keyed by software type. ObjectFactory registers HandleInventoryChanged as a purchase
 * observer, so each change re-checks whether a router of the matching kind is owned and shows or
 * hides the disconnected icon. Destroy tears things down in order: inbound line, refund, software,
 * field slot, inventory entry, observer, then the field objects.
 */
using System.Collections.Generic;
using UnityEngine;

public class Computer : IPurchasable, IModelable {

	public ItemType type { get; set; }
	public Sprite icon { get; set; }
	public string description { get; set; }
	public int cost { get; set; }
	public int instanceID { get; set; }
	public string name { get; set; }
	public GameObject gameObject { get; set; }
	public bool isStackable { get; set; }
	public int purchaseLimit { get; set; }
	public bool isInternetConnected { get; set; }
	public string spanishName { get; set; }
	public string spanishDescription { get; set; }
	public GameObject statusIconObj { get; set; }
	public SpriteRenderer statusIconRenderer { get; set; }
	public Dictionary<IPurchasable, Connection> outboundConnections { get; set; }
	public Dictionary<SoftwareType, IPurchasable> installedSoftware { get; set; }
	public Connection inboundConnection { get; set; }

	public CurrencyLevel currencyLevel { get; set; }
	// Extra packets a day that each owned computer of this kind adds.
	public int bandwidthBonus { get; set; }

	public Computer() {
	
		outboundConnections = new Dictionary<IPurchasable, Connection> ();
		installedSoftware = new Dictionary<SoftwareType,IPurchasable> ();
	}

	/// <summary>
	/// When refund is true, this computer's cost goes back to Player.balance, and the same flag is
	/// passed on to each installed software.
	/// </summary>
	public void Destroy(bool refund) {
	
		if (this.inboundConnection != null) {

			this.inboundConnection.Destroy ();
			this.inboundConnection = null;
		}

		if (refund == true) {
			Player.balance += cost;
		}

		// Software installed on the computer goes with it.
		foreach (IPurchasable software in new List<IPurchasable> (this.installedSoftware.Values)) {
			software.Destroy (refund);
		}
		// The loop walks a copy of the values, so a software's Destroy can change this dictionary
		// without breaking the loop; Clear then drops whatever entries are left.
		this.installedSoftware.Clear ();

		// The slot is freed before the object goes, while its position is still readable.
		if (this.gameObject != null) {
			PlayingField.ClearPosition (this.type, this.gameObject.transform.position);
		}

		Inventory.RemoveFromInventory (this);
		Purchasing.UnregisterPurchaseChangeObserver (HandleInventoryChanged);

		GameObject.Destroy (this.statusIconObj);
		GameObject.Destroy (this.gameObject);
	}

	public void UpdateInternetConnectionStatus(bool isConnected) {
		
		this.isInternetConnected = isConnected;
		if (this.statusIconRenderer != null) {
			// A null sprite leaves the status icon empty while connected.
			this.statusIconRenderer.sprite = isConnected ? null : SpriteLoader.GetSpriteFromName ("disconnected");
		}
	}

	public void HandleInventoryChanged(IPurchasable newItem) {
		
		// Desktops reach the internet through the wired router, laptops through the wireless one.
		ItemType router = (this.type == ItemType.Laptop) ? ItemType.WirelessRouter : ItemType.WiredRouter;
		// Every owned router of that type counts, whether or not it is connected itself: with one
		// wireless router and no wired one, laptops show as connected and desktops as
		// disconnected.
		this.UpdateInternetConnectionStatus (Inventory.GetInventoryTypeCount (router) > 0);
	}

	public void AddSoftware(SoftwareType type, IPurchasable software) {
	
		// Dictionary.Add throws on a type that is already present, so a computer holds at most one
		// software of each type.
		this.installedSoftware.Add (type, software);
	}

	public void RemoveSoftware(SoftwareType type) {
	
		this.installedSoftware.Remove (type);
	}
}
