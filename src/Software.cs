/*
 * Represents a purchasable software item; only installedSoftware is created, and the connection
 * members start null. Destroy removes the item from Inventory, optionally refunds its cost and
 * unregisters its purchase observer before destroying whichever GameObjects it has. The
 * connection, inventory and software methods have empty bodies.
 */
using System.Collections.Generic;
using UnityEngine;

public class Software : IPurchasable, IModelable {
	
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
	public Dictionary<SoftwareType, IPurchasable> installedSoftware { get; set; }
	public Connection inboundConnection { get; set; }
	public Dictionary<IPurchasable, Connection> outboundConnections { get; set; }

	public Software() {
		installedSoftware = new Dictionary<SoftwareType,IPurchasable> ();
	}

	public void Destroy(bool refund) {
		
		Inventory.RemoveFromInventory (this);
		this.HandleInventoryChanged (this);

		if (refund == true) {
			Player.balance += cost;
		}
			
		Purchasing.UnregisterPurchaseChangeObserver (this.HandleInventoryChanged);

		// Both GameObjects are null-checked, so Destroy also works when either one was never
		// assigned.
		if (this.statusIconObj != null) {
			GameObject.Destroy (this.statusIconObj);
		}

		if (this.gameObject != null) {
			GameObject.Destroy (this.gameObject);
		}

	}

	public void UpdateInternetConnectionStatus(bool isConnected) {
		
	}
		
		
	public void HandleInventoryChanged(IPurchasable newItem) {
		
	}

	public void AddSoftware(SoftwareType type, IPurchasable software) {
		
	}

	public void RemoveSoftware(SoftwareType type) {
		
	}
}
