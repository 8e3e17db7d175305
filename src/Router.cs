/*
 * Represents a purchased router node that owns its network connections and a map of installed
 * software. Destroy tears down the inbound and every outbound Connection, optionally refunds the
 * cost to Player.balance, removes the router from Inventory and stops observing purchases before
 * destroying its GameObjects. Inventory changes always mark the router connected and clear its
 * status icon.
 */
using System.Collections.Generic;
using UnityEngine;

public class Router : IPurchasable, IModelable {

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

	public Router() {
	
		outboundConnections = new Dictionary<IPurchasable, Connection> ();
		installedSoftware = new Dictionary<SoftwareType,IPurchasable> ();
	}

	public void Destroy(bool refund) {
	
		// Both connection members end null, so a second Destroy call skips them.
		if (this.inboundConnection != null) {

			this.inboundConnection.Destroy ();
			this.inboundConnection = null;
		}

		if (this.outboundConnections != null) {

			foreach (Connection c in this.outboundConnections.Values) {
				c.Destroy ();
			}
			this.outboundConnections.Clear ();
			this.outboundConnections = null;
		}

		if (refund == true) {
			Player.balance += cost;
		}

		Inventory.RemoveFromInventory (this);
		// HandleInventoryChanged runs once more before the observer is unregistered, so the status
		// icon is cleared before the objects are destroyed.
		HandleInventoryChanged (this);
		Purchasing.UnregisterPurchaseChangeObserver (HandleInventoryChanged);

		//Clean up gameobjects
		GameObject.Destroy(this.statusIconObj);
		GameObject.Destroy (this.gameObject);
	}

	public void UpdateInternetConnectionStatus(bool isConnected) {
		
		if (isConnected) {
			this.isInternetConnected = true;
			if (this.statusIconRenderer != null) {
				this.statusIconRenderer.sprite = null;
			}
		} else {
			this.isInternetConnected = false;
			if (this.statusIconRenderer != null) {
				this.statusIconRenderer.sprite = SpriteLoader.GetSpriteFromName ("disconnected");
			}
		}
	}

	public void HandleInventoryChanged(IPurchasable newItem) {
		
		// Any inventory change marks the router connected whatever newItem is; only a direct
		// UpdateInternetConnectionStatus(false) shows the disconnected icon.
		this.isInternetConnected = true;

		this.UpdateInternetConnectionStatus (this.isInternetConnected);

	}

	public void AddSoftware(SoftwareType type, IPurchasable software) {
	
		// Dictionary.Add throws if this SoftwareType is already installed, so each type is held at
		// most once; RemoveSoftware on a missing type does nothing.
		this.installedSoftware.Add (type, software);
		Debug.Log (this.name + " added " + type.ToString ());
	}

	public void RemoveSoftware(SoftwareType type) {
	
		this.installedSoftware.Remove (type);
	}
		
}
