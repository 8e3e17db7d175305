using UnityEngine;

/// <summary>
/// Builds the item prototypes, and turns a bought prototype into an owned item: on the field, in the
/// inventory and watching later purchases.
/// </summary>
public static class ObjectFactory {

	public static Computer CreateComputerModel(ItemType type, string name, int cost, int purchaseLimit, string description, CurrencyLevel currencyLevel, int bandwidthBonus, string spanishName, string spanishDescription) {
	
		Computer computer = new Computer ();
		SetValues (computer, type, name, cost, purchaseLimit, description, spanishName, spanishDescription);
		computer.currencyLevel = currencyLevel;
		computer.bandwidthBonus = bandwidthBonus;
		return computer;
	}

	public static Router CreateRouterModel(ItemType type, string name, int cost, int purchaseLimit, string description, string spanishName, string spanishDescription) {
	
		Router router = new Router ();
		SetValues (router, type, name, cost, purchaseLimit, description, spanishName, spanishDescription);
		return router;
	}

	public static Software CreateSoftwareModel(ItemType type, string name, int cost, int purchaseLimit, string description, string spanishName, string spanishDescription) {
	
		Software software = new Software ();
		SetValues (software, type, name, cost, purchaseLimit, description, spanishName, spanishDescription);
		return software;
	}

	// Icons are named after the item type.
	private static void SetValues(IPurchasable item, ItemType type, string name, int cost, int purchaseLimit, string description, string spanishName, string spanishDescription) {
	
		item.type = type;
		item.name = name;
		item.cost = cost;
		item.purchaseLimit = purchaseLimit;
		item.description = description;
		item.spanishName = spanishName;
		item.spanishDescription = spanishDescription;
		item.icon = SpriteLoader.GetSpriteFromName (type.ToString ());
	}

	private static IPurchasable CopyPrototype(IPurchasable prototype) {
	
		Computer computer = prototype as Computer;
		if (computer != null) {
			return CreateComputerModel (computer.type, computer.name, computer.cost, computer.purchaseLimit, computer.description, computer.currencyLevel, computer.bandwidthBonus, computer.spanishName, computer.spanishDescription);
		}
		if (prototype is Router) {
			return CreateRouterModel (prototype.type, prototype.name, prototype.cost, prototype.purchaseLimit, prototype.description, prototype.spanishName, prototype.spanishDescription);
		}
		return CreateSoftwareModel (prototype.type, prototype.name, prototype.cost, prototype.purchaseLimit, prototype.description, prototype.spanishName, prototype.spanishDescription);
	}

	/// <summary>
	/// Returns the new item, or null when the field has no place for it. Software goes onto the
	/// computer the field picked and has no field object of its own.
	/// </summary>
	public static IPurchasable SpawnItem(IPurchasable prototype) {
	
		IPurchasable item = CopyPrototype (prototype);
		SoftwareType softwareType = Inventory.GetSoftwareTypeFromItemType (item.type);
		bool isComputer = (item.type == ItemType.Desktop || item.type == ItemType.Laptop);
		int index = Inventory.GetLastIndexOf (item.name) + 1;
		AudioType sound = AudioType.SPAWN_ROUTER;

		if (isComputer) {
			// A computer's index is the slot the field is about to give it.
			index = PlayingField.GetFirstUnoccupiedPositionIndex (item.type);
			item.instanceID = index;
			sound = AudioType.SPAWN_COMPUTER;
		}

		Vector3 position = PlayingField.GetItemPosition (item);
		if (position == Vector3.down) {
			return null;
		}

		if (softwareType != SoftwareType.NULL) {
			IPurchasable host = Inventory.GetComputerWithoutSoftware (softwareType);
			host.AddSoftware (softwareType, item);
			index = (host.type == ItemType.Laptop) ? host.instanceID + 8 : host.instanceID;
			sound = AudioType.SPAWN_SOFTWARE;
		} else {
			CreateFieldObject (item, position);
		}

		Inventory.AddToInventory (item, index);
		Purchasing.RegisterPurchaseChangeObserver (item.HandleInventoryChanged);
		item.HandleInventoryChanged (item);

		if (SoundController.instance != null) {
			SoundController.instance.PlaySFX (sound, 1.0f);
		}

		return item;
	}

	private static void CreateFieldObject(IPurchasable item, Vector3 position) {
	
		GameObject itemObj = new GameObject (item.name);
		itemObj.transform.position = position;
		itemObj.AddComponent<SpriteRenderer> ().sprite = item.icon;
		itemObj.AddComponent<BoxCollider2D> ();
		itemObj.AddComponent<Model> ().data = item;

		GameObject statusObj = new GameObject ("Status");
		statusObj.transform.SetParent (itemObj.transform, false);
		item.statusIconObj = statusObj;
		item.statusIconRenderer = statusObj.AddComponent<SpriteRenderer> ();
		item.gameObject = itemObj;
	}

	public static void DestroyItem(IPurchasable item, bool refund) {
	
		item.Destroy (refund);
	}

	/// <summary>
	/// Puts a tap or a sniffer on the field at no cost; the field has room for one of each.
	/// </summary>
	public static IPurchasable CreateMalwareObject(ItemType type) {
	
		if (Inventory.GetInventoryTypeCount (type) > 0) {
			return null;
		}

		foreach (IPurchasable prototype in Purchasing.instance.itemPrototypes.Values) {
			if (prototype.type == type) {
				return SpawnItem (prototype);
			}
		}
		return null;
	}
}
