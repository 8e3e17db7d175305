/*
 * Lays out the network playing field: fixed world positions for each device, slot tables recording
 * which purchased item holds which slot, and Vectrosity lines linking placed devices back to the
 * internet. Reset, run from Start, spawns the internet object and rebuilds every static
 * collection, so static calls need it to have run first. GetItemPosition is then called once per
 * placed item; it draws the item's line, wraps it in an inbound Connection and returns where the
 * item goes. Desktop and laptop slots are taken through GetNextPositionAndOccupy and freed through
 * ClearPosition or ClearLastPosition.
 */
using Vectrosity;
using UnityEngine;
using System.Collections.Generic;
using System;

public class PlayingField : MonoBehaviour
{
	public static PlayingField instance;
	/// <summary>
	/// Each of these is overwritten whenever GetItemPosition places that device type again.
	/// </summary>
	public static VectorLine line_InternetToIntrusionDetectionSystem;
    public static VectorLine line_InternetToFirewall;
    public static VectorLine line_InternetToWiredRouter;
    public static VectorLine line_InternetToWirelessRouter;
    public static VectorLine line_FirewallToWiredRouter;
    public static VectorLine line_FirewallToWirelessRouter;
    public static VectorLine line_WirelessRouterToSniffer;

    public static Connection internetToIntrusionDetectionSystem;
    public static Connection internetToFirewall;
    public static Connection internetToWiredRouter;
    public static Connection internetToWirelessRouter;
    public static Connection firewallToWiredRouter;
    public static Connection firewallToWirelessRouter;


	public GameObject internetPrefab;
	private GameObject internetObj;
	public static Router internet;
	public static Vector3 internetPosition = new Vector3(-8, 4, 0);
	public static Vector3 intrusionDetectionPosition = new Vector3(-8, 1, 0);
	public static Vector3 firewallPosition = new Vector3(-3.2f, 1, 0);
	public static Vector3 wiredRouterPosition = new Vector3(1, 1, 0);
	public static Vector3 wirelessRouterPosition = new Vector3(1, -1, 0);
	public static Vector3 baseDesktopPosition = new Vector3(3, 4, 0);
	public static Vector3 baseLaptopPosition = new Vector3(3, -4, 0);
	public static Vector3 tapPosition = new Vector3(1, 3, 0);
	public static Vector3 snifferPosition = new Vector3(1, -3, 0);

	/// <summary>
	/// Every line built by CreateStaticLine; its count names the next line, e.g. the fourth line is
	/// "Line #3". Reset swaps in a new empty list.
	/// </summary>
	private static List<VectorLine> lines;
	/// <summary>
	/// Z applied to every line point, so all points of a line share one depth.
	/// </summary>
	private static int lineDepthZ = 1;


	/// <summary>
	/// Rewrites the z of each point in the caller's list in place, then builds a blue, 3-wide
	/// continuous line, draws it in 3D and records it in lines.
	/// </summary>
	private static VectorLine CreateStaticLine(List<Vector3> points)
    {
        for (int i = 0; i < points.Count; i++)
        {
            //For 3D points to be display properly, they must explicity have the same value
            points[i] = new Vector3(points[i].x, points[i].y, lineDepthZ);
        }
        VectorLine line = new VectorLine("Line #" + lines.Count, points, 3.0f, LineType.Continuous);
        line.color = Color.blue;
        line.points3 = points;
        line.Draw3D();
        lines.Add(line);

        return line;
    }

    /// <summary>
    /// Creates a dynamic line for a given entity (Desktops and Laptops)
    /// </summary>
    /// <param name="type">Item Type</param>
    private static VectorLine CreateDynamicLine(ItemType type)
    {
        // Builds a right-angled path: up or down from the router to one unit short of the computer
        // row, across to the slot's x, then into the slot. For desktop slot 2 at (6,4): (1,1) →
        // (1,3) → (6,3) → (6,4), all at z 1.
        List<Vector3> points = new List<Vector3>();
        Vector3 routerPosition, nextPosition;
        if (type == ItemType.Desktop)
        {
            routerPosition = wiredRouterPosition;
            nextPosition = GetNextUnoccupiedPosition(type);
            points.Add(new Vector3(wiredRouterPosition.x, wiredRouterPosition.y, lineDepthZ));
            points.Add(new Vector3(wiredRouterPosition.x, baseDesktopPosition.y - 1, lineDepthZ));
            points.Add(new Vector3(nextPosition.x, baseDesktopPosition.y - 1, lineDepthZ));
        }
        else if (type == ItemType.Laptop)
        {
            routerPosition = wirelessRouterPosition;
            nextPosition = GetNextUnoccupiedPosition(type);
            points.Add(new Vector3(routerPosition.x, routerPosition.y, lineDepthZ));
            points.Add(new Vector3(routerPosition.x, baseLaptopPosition.y + 1, lineDepthZ));
            points.Add(new Vector3(nextPosition.x, baseLaptopPosition.y + 1, lineDepthZ));
        }

        // The slot is only looked up here, not taken, so the caller must occupy it afterwards or
        // the next computer gets the same path.
        points.Add(GetNextUnoccupiedPosition(type));
        VectorLine line = CreateStaticLine(points);
        // Laptops get a dotted texture; the line is drawn again so the texture shows.
        if (type == ItemType.Laptop)
        {
            Texture dashedLineTexture = SpriteLoader.GetTextureFromName("dot");
            line.textureScale = 10f;
            line.texture = dashedLineTexture;
            line.Draw3D();
        }

        return line;
    }

	/// <summary>
	/// Lays out two rows of four, 1.5 apart. Desktop index 5: 5 &gt;= 4 drops y from 4 to 2, x = 3
	/// + 1.5 × 1, giving (4.5, 2). A laptop at index 5 mirrors y to (4.5, -2).
	/// </summary>
	private static Vector3 GenerateComputerPosition(ItemType type, int numberOfComputerType)
	{
		Vector3 newPosition = baseDesktopPosition;
		int computersPerRow = 4;
		if (numberOfComputerType >= computersPerRow)
		{
			newPosition.y -= 2;
		}

		if (type == ItemType.Laptop)
		{
			newPosition.y *= -1;
		}

		newPosition.x += 1.5f * (numberOfComputerType % computersPerRow);
		return newPosition;
	}

	#region Positional Array Functions
	/// <summary>
	/// Scans slots from index 0 upward and returns the first empty one, or -1 when all are full. A
	/// type with no slots throws KeyNotFoundException from the indexer.
	/// </summary>
	public static int GetFirstUnoccupiedPositionIndex(ItemType type)
	{
		for (int i = 0; i < positionOccupationMap[type].Count; i++)
		{
			if (positionOccupationMap[type][i] == null)
			{
				return i;
			}
		}

		return -1;
	}

	/// <summary>
	/// Scans downward so the highest occupied index wins; -1 when none is occupied.
	/// </summary>
	private static int GetLastOccupiedPosition(ItemType type)
	{
		for (int i = positionOccupationMap[type].Count - 1; i >= 0; i--)
		{
			if (positionOccupationMap[type][i] != null)
			{
				return i;
			}
		}

		return -1;
	}

	/// <summary>
	/// Inner tables are created on first use; each new slot starts empty. Dictionary.Add throws if
	/// the index is already there, so a slot can be added only once per Reset.
	/// </summary>
	private void AddPositionToMap(ItemType type, int index, Vector3 position)
	{
		if (!positionVectorMap.ContainsKey(type))
		{
			positionVectorMap.Add(type, new Dictionary<int, Vector3>());
		}

		if (!positionOccupationMap.ContainsKey(type))
		{
			positionOccupationMap.Add(type, new Dictionary<int, IPurchasable>());
		}

		positionVectorMap[type].Add(index, position);
		positionOccupationMap[type].Add(index, null);
	}

	/// <summary>
	/// Looks without occupying. Vector3.zero signals no free slot, which is unambiguous because no
	/// slot is at the origin.
	/// </summary>
	public static Vector3 GetNextUnoccupiedPosition(ItemType type)
	{
		int index = GetFirstUnoccupiedPositionIndex(type);
		if (index < 0)
		{
			return Vector3.zero;
		}

		return positionVectorMap[type][index];
	}

	/// <summary>
	/// Same lookup as GetNextUnoccupiedPosition but stores the item in the slot it returns.
	/// </summary>
	public static Vector3 GetNextPositionAndOccupy(IPurchasable item)
	{
		int index = GetFirstUnoccupiedPositionIndex(item.type);
		if (index < 0)
		{
			return Vector3.zero;
		}

		positionOccupationMap[item.type][index] = item;
		return positionVectorMap[item.type][index];
	}

	/// <summary>
	/// Frees the highest occupied slot; does nothing when every slot is empty.
	/// </summary>
	public static void ClearLastPosition(ItemType type)
	{
		int index = GetLastOccupiedPosition(type);
		if (index >= 0)
		{
			positionOccupationMap[type][index] = null;
		}
	}

	/// <summary>
	/// Matches the slot by exact component equality, frees the first match and stops; a position
	/// matching no slot changes nothing.
	/// </summary>
	public static void ClearPosition(ItemType type, Vector3 position)
    {
        for (int i = 0; i < positionVectorMap[type].Count; i++)
        {
            if (positionVectorMap[type][i].Equals(position))
            {
                positionOccupationMap[type][i] = null;
                return;
            }
        }
    }

	/// <summary>
	/// Both tables are keyed by type, then by slot index; indices run 0 to Count - 1 with no gaps,
	/// which lets the Count-based loops use the loop counter as the key.
	/// </summary>
	private static Dictionary<ItemType, Dictionary<int, Vector3>> positionVectorMap;
	public static Dictionary<ItemType, Dictionary<int, IPurchasable>> positionOccupationMap;
	#endregion

	void Start()
	{
		Reset();
	}

	/// <summary>
	/// instance keeps the first component that ran Reset. Every call spawns a fresh internet object
	/// and empties all static tables, so slots and line bookkeeping start over.
	/// </summary>
	public void Reset()
	{
		if (instance == null)
		{
			instance = this;
		}

		lines = new List<VectorLine>();
		positionVectorMap = new Dictionary<ItemType, Dictionary<int, Vector3>>();
		positionOccupationMap = new Dictionary<ItemType, Dictionary<int, IPurchasable>>();
        
        internetObj = Instantiate(internetPrefab);
        internetObj.name = "Internet";
		internetObj.transform.position = internetPosition;
        internetObj.AddComponent<BoxCollider2D>();
		Model model = internetObj.AddComponent<Model>();
        string description = "A global communications network that enables computers to share data. Source of external data packets, including cryptocurrency and cyber threats. The number represents the number of data packets that can be delivered in a unit of time (a day, for example).";
        string spanishName = "Internet";
        string descriptionSpanish = "Una red de comunicación global que permite a las computadoras compartir datos. Fuente de paquetes de datos externos, incluyendo criptodivisas y ciberamenazas. El número que se muestra representa la cantidad de paquetes de datos que pueden entregarse en una unidad de tiempo (por ejemplo, un día).";
		internet = ObjectFactory.CreateRouterModel(ItemType.Internet, internetObj.name, 0, 0, description, spanishName, descriptionSpanish);
		internet.icon = SpriteLoader.GetSpriteFromName("Internet");
		internet.gameObject = internetObj;
		model.data = internet;
		

		// Eight slots per computer type fill both rows of four.
		for (int i = 0; i < 8; i++)
		{
			AddPositionToMap(ItemType.Desktop, i, GenerateComputerPosition(ItemType.Desktop, i));
			AddPositionToMap(ItemType.Laptop, i, GenerateComputerPosition(ItemType.Laptop, i));
		}
		// Every other device has a single slot at its fixed position.
		AddPositionToMap(ItemType.IDS, 0, intrusionDetectionPosition);
		AddPositionToMap(ItemType.Firewall, 0, firewallPosition);
		AddPositionToMap(ItemType.WiredRouter, 0, wiredRouterPosition);
		AddPositionToMap(ItemType.WirelessRouter, 0, wirelessRouterPosition);
		AddPositionToMap(ItemType.Tap, 0, tapPosition);
		AddPositionToMap(ItemType.Sniffer, 0, snifferPosition);
	}

	/// <summary>
	/// Returns where the item should be placed and, for most types, creates its line and inbound
	/// Connection as a side effect. Vector3.down means the item has no place.
	/// </summary>
	public static Vector3 GetItemPosition(IPurchasable item)
	{
		List<Vector3> positions = new List<Vector3>();
		ItemType type = item.type;
        IPurchasable computer;

		switch (type)
		{
			// The line is built before the slot is taken, so it ends at the slot this item then
			// occupies.
			case ItemType.Desktop:
                item.inboundConnection = new Connection(item, null, CreateDynamicLine(type));
                return GetNextPositionAndOccupy(item);
		
			case ItemType.Laptop:
				item.inboundConnection = new Connection(item, null, CreateDynamicLine(type));
                return GetNextPositionAndOccupy(item);

			// The IDS and the firewall get their line as their inbound connection, so returning them
			// takes it away.
			case ItemType.IDS:
				// Device lines start at the internet and run through every device position
				// upstream of the target, so the wireless router's line goes internet → IDS →
				// firewall → wired router → wireless router.
				positions.Add(internetPosition);
				positions.Add(intrusionDetectionPosition);
				line_InternetToIntrusionDetectionSystem = CreateStaticLine(positions);
				item.inboundConnection = new Connection(item, null, line_InternetToIntrusionDetectionSystem);
				return intrusionDetectionPosition;

			case ItemType.Firewall:
				positions.Add(internetPosition);
				positions.Add(intrusionDetectionPosition);
				positions.Add(firewallPosition);
				line_InternetToFirewall = CreateStaticLine(positions);
				item.inboundConnection = new Connection(item, null, line_InternetToFirewall);
				return firewallPosition;

			case ItemType.WiredRouter:
				positions.Add(internetPosition);
				positions.Add(intrusionDetectionPosition);
				positions.Add(firewallPosition);
				positions.Add(wiredRouterPosition);
				line_InternetToWiredRouter = CreateStaticLine(positions);
                item.inboundConnection = new Connection(item, null, line_InternetToWiredRouter);
				return wiredRouterPosition;

			case ItemType.WirelessRouter:
				positions.Add(internetPosition);
				positions.Add(intrusionDetectionPosition);
				positions.Add(firewallPosition);
				positions.Add(wiredRouterPosition);
				positions.Add(wirelessRouterPosition);
				line_InternetToWirelessRouter = CreateStaticLine(positions);
                item.inboundConnection = new Connection(item, null, line_InternetToWirelessRouter);
				return wirelessRouterPosition;

			// The tap gets a position but no line or connection.
			case ItemType.Tap:
				return tapPosition;

			case ItemType.Sniffer:
				positions.Add(internetPosition);
				positions.Add(intrusionDetectionPosition);
				positions.Add(firewallPosition);
				positions.Add(wiredRouterPosition);
				positions.Add(wirelessRouterPosition);
				positions.Add(snifferPosition);
				line_WirelessRouterToSniffer = CreateStaticLine(positions);

                // Like laptop lines, the sniffer's line is dotted and redrawn after texturing.
                Texture dashedLineTexture = SpriteLoader.GetTextureFromName("dot");
                line_WirelessRouterToSniffer.textureScale = 10f;
                line_WirelessRouterToSniffer.texture = dashedLineTexture;
                line_WirelessRouterToSniffer.Draw3D();
                item.inboundConnection = new Connection(item, null, line_WirelessRouterToSniffer);

				return snifferPosition;

			// Software goes onto the position of a computer that lacks that software; with no such
			// computer it returns Vector3.down.
			case ItemType.AntiVirus:
			case ItemType.DataBackup:
			case ItemType.Adblock:
			case ItemType.Encryption:
				SoftwareType softwareType = Inventory.GetSoftwareTypeFromItemType(type);
				computer = Inventory.GetComputerWithoutSoftware(softwareType);
				if (computer == null)
				{
					return Vector3.down;
				}

				return computer.gameObject.transform.position;

			default:
				break;
		}
		
		return Vector3.down;
	}
}
