using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// What the player owns. Items are kept per name and index: a computer's index is its field slot,
/// software is kept under the index of the computer it is installed on (plus 8 on a laptop), and
/// other devices count up from 0.
/// </summary>
public static class Inventory {

	public static Dictionary<string, Dictionary<int, IPurchasable>> inventoryByName = new Dictionary<string, Dictionary<int, IPurchasable>> ();
	// Stays null until the first item is added, so Purchasing keeps its cycles until then.
	public static Dictionary<string, ItemType> nameToTypeMap;

	public static void AddToInventory(IPurchasable item, int index) {
	
		if (!inventoryByName.ContainsKey (item.name)) {
			inventoryByName.Add (item.name, new Dictionary<int, IPurchasable> ());
		}
		inventoryByName [item.name].Add (index, item);

		if (nameToTypeMap == null) {
			nameToTypeMap = new Dictionary<string, ItemType> ();
		}
		nameToTypeMap [item.name] = item.type;
	}

	public static void RemoveFromInventory(IPurchasable item) {
	
		if (!inventoryByName.ContainsKey (item.name)) {
			return;
		}

		foreach (KeyValuePair<int, IPurchasable> entry in inventoryByName [item.name]) {
			if (entry.Value == item) {
				inventoryByName [item.name].Remove (entry.Key);
				return;
			}
		}
	}

	public static void Reset() {
	
		inventoryByName = new Dictionary<string, Dictionary<int, IPurchasable>> ();
		nameToTypeMap = null;
	}

	private static List<IPurchasable> GetItemsOfType(ItemType type) {
	
		List<IPurchasable> items = new List<IPurchasable> ();
		foreach (Dictionary<int, IPurchasable> byIndex in inventoryByName.Values) {
			foreach (IPurchasable item in byIndex.Values) {
				if (item.type == type) {
					items.Add (item);
				}
			}
		}
		return items;
	}

	public static int GetInventoryTypeCount(ItemType type) {
	
		return GetItemsOfType (type).Count;
	}

	public static int GetInventoryNameCount(string name) {
	
		return inventoryByName.ContainsKey (name) ? inventoryByName [name].Count : 0;
	}

	public static int GetConnectedInventoryCount(ItemType type) {
	
		return GetItemsOfType (type).FindAll (item => item.isInternetConnected).Count;
	}

	public static int GetInventoryTotalValue() {
	
		int total = 0;
		foreach (Dictionary<int, IPurchasable> byIndex in inventoryByName.Values) {
			foreach (IPurchasable item in byIndex.Values) {
				total += item.cost;
			}
		}
		return total;
	}

	/// <summary>
	/// The highest index held under this name, or -1 when none is owned.
	/// </summary>
	public static int GetLastIndexOf(string name) {
	
		int last = -1;
		if (inventoryByName.ContainsKey (name)) {
			foreach (int index in inventoryByName [name].Keys) {
				if (index > last) {
					last = index;
				}
			}
		}
		return last;
	}

	public static IPurchasable GetRandomInventoryItemOfType(ItemType type) {
	
		return GetRandomInventoryItemOfType (type, null);
	}

	/// <summary>
	/// A random owned item of the type other than except, or null when there is none.
	/// </summary>
	public static IPurchasable GetRandomInventoryItemOfType(ItemType type, IPurchasable except) {
	
		List<IPurchasable> items = GetItemsOfType (type);
		items.Remove (except);
		if (items.Count == 0) {
			return null;
		}
		return items [Random.Range (0, items.Count)];
	}

	public static SoftwareType GetSoftwareTypeFromItemType(ItemType type) {
	
		switch (type) {
		case ItemType.AntiVirus:
			return SoftwareType.AntiVirus;
		case ItemType.DataBackup:
			return SoftwareType.DataBackup;
		case ItemType.Adblock:
			return SoftwareType.Adblock;
		case ItemType.Encryption:
			return SoftwareType.Encryption;
		}
		return SoftwareType.NULL;
	}

	/// <summary>
	/// The first desktop, then laptop, in slot order that lacks the software, or null. The answer
	/// only changes with the inventory.
	/// </summary>
	public static IPurchasable GetComputerWithoutSoftware(SoftwareType type) {
	
		return GetComputers ().Find (computer => !computer.installedSoftware.ContainsKey (type));
	}

	/// <summary>
	/// A computer that has the software installed, other than except, or null.
	/// </summary>
	public static IPurchasable GetComputerWithSoftware(SoftwareType type, IPurchasable except) {
	
		return GetComputers ().Find (computer => computer != except && computer.installedSoftware.ContainsKey (type));
	}

	private static List<IPurchasable> GetComputers() {
	
		List<IPurchasable> computers = GetItemsOfType (ItemType.Desktop);
		computers.AddRange (GetItemsOfType (ItemType.Laptop));
		computers.Sort ((a, b) => (a.type == b.type) ? a.instanceID.CompareTo (b.instanceID) : a.type.CompareTo (b.type));
		return computers;
	}
}
