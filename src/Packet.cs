/*
 * Moves a game item along a queue of waypoints, triggers effects at the network nodes it lands on,
 * and settles its outcome at its destination computer. Each frame, Update calls Move, which steps
 * toward nextPoint, runs CheckAction for the spot just reached and then CheckForNewPoint to pick
 * the next waypoint. Node and computer actions change the packet's type, value and sprite, and
 * call GameManager, SoundController and ParticleSystemManager. They also set shouldDestroy, and
 * the following Update then fires the registered observers once. Player clicks go through
 * HandleClick, which counts clicks and uncovers the sprite step by step by breakage level.
 */
using System.Collections.Generic;
using System;
using UnityEngine;

/// <summary>
/// A packet represents an item that is moving from the inbound node on the playing field to a computer node on the field. 
/// </summary>
public class Packet : ITransmittable, IUpdatable, IModelable
{

	/// <summary>
	/// The waypoint being approached; Vector3.zero means there is none, so Update stops moving the
	/// packet while it holds zero.
	/// </summary>
	Vector3 nextPoint;
	/// <summary>
	/// The computer whose position ends the route and whose installedSoftware decides the outcome
	/// in ActionAtComputer.
	/// </summary>
	IPurchasable destination;

	//Observer
	Action<Packet> onDestroy;

	/// <summary>
	/// Set by a node or computer action, or by SetToDestroy; once true the packet never moves again
	/// and Update notifies the observers.
	/// </summary>
	bool shouldDestroy = false;

	public Packet (Queue<Vector3> points, IPurchasable destination, Packet prototype)
	{
	
		// The first waypoint is taken off the queue at once, so a non-null queue must hold at
		// least one point, since Queue.Dequeue throws on an empty queue; a null queue leaves the
		// packet with no target.
		this.points = points;
		if (this.points == null) {
			nextPoint = Vector3.zero;

		} else {
			nextPoint = this.points.Dequeue ();
		}

		movementPercentage = 0.0f;
		this.destination = destination;
		this.displayName = prototype.displayName;
		this.description = prototype.description;
		this.speed = prototype.speed;
		this.offspringRemaining = prototype.offspringRemaining;
		this.currencyValue = prototype.currencyValue;
		this.icon = prototype.icon;
		this.clickMultiplier = prototype.clickMultiplier;
		this.numClicks = prototype.numClicks;
		this.isObfuscated = prototype.isObfuscated;
		this.descriptionSpanish = prototype.descriptionSpanish;
		this.nameSpanish = prototype.nameSpanish;

	}

	public Packet(
		string displayName,
		string description,
		Sprite icon,
		Queue<Vector3> points, 
		float speed, 
		IPurchasable destination,
		int offspring, 
		int currencyValue,
		int clickMultiplier,
		string spanishName,
		string spanishDescription,
		bool isObfuscated = true) {

		this.displayName = displayName;
		this.points = points;
		if (this.points == null) {
			nextPoint = Vector3.zero;

		} else {
			nextPoint = this.points.Dequeue ();
		}
		this.description = description;
		this.movementPercentage = 0.0f;
		this.speed = speed;
		this.destination = destination;
		this.offspringRemaining = offspring;
		this.currencyValue = currencyValue;
		this.icon = icon;
		this.clickMultiplier = clickMultiplier;
		this.numClicks = 0;
		this.isObfuscated = isObfuscated;
		this.nameSpanish = spanishName; 
		this.descriptionSpanish = spanishDescription;

	}

	/// <summary>
	/// Determines breakage level of the packet. 
	/// Breakage level is defined by the number of times the player has clicked on a packet instance. 
	/// Will hardcode the breakage levels for now: 
	/// Root = 0; Half = clickMultiplier; Full = clickMultiplier * 2;
	/// </summary>
	public int DetermineBreakageLevel() {
	
		// With clickMultiplier 3, clicks 0-2 give ROOT, 3-5 give HALF and 6 or more give COMPLETE;
		// NEAR is never returned here. A multiplier of 0 gives COMPLETE at once.
		int halfBreakage = clickMultiplier;
		int fullBreakage = clickMultiplier * 2;

		if (numClicks < halfBreakage) {
			return (int)BreakageLevel.ROOT;
		} else if (numClicks < fullBreakage) {
			return (int)BreakageLevel.HALF;
		} 

		return (int)BreakageLevel.COMPLETE;
	}

	/// <summary>
	/// ClickAction runs before the count rises, so it sees the state from before this click: with
	/// clickMultiplier 3 the sixth click reveals the icon, and only the seventh opens the UI.
	/// </summary>
	public void HandleClick() {
		ClickAction ();
		numClicks++;
		int breakLevel = DetermineBreakageLevel ();
		// Passing the field keeps an already revealed packet on its real icon whatever the level.
		SetSpriteState (breakLevel, isObfuscated);
	}

	private void ClickAction() {
	
		if (!isObfuscated) {
			GameManager.instance.DisplayUI (this);
		}
	}

	/// <summary>
	/// Takes effect on the next Update, which notifies observers and stops movement.
	/// </summary>
	public void SetToDestroy() {
		this.shouldDestroy = true;
	}

	#region IUPDATABLE
		
	public void Update (float deltaTime) {
		
		// Observers are invoked and then dropped, so later frames with shouldDestroy still set
		// have nothing to call; removing the packet is left to them.
		if (shouldDestroy) {
			if (onDestroy != null) {
				onDestroy (this);
			}
			this.onDestroy = null;
		}

		if (nextPoint != Vector3.zero && !shouldDestroy) {
			Move (deltaTime);

		}

	}
		
	/// <summary>
	/// Each axis is clamped to deltaTime * speed on its own, so the packet lands exactly on
	/// nextPoint instead of overshooting, and a diagonal step can cover about 1.41 times that
	/// distance. Example: speed 5 and deltaTime 0.02 give 0.1; with 0.25 left on x it moves 0.1,
	/// with 0.04 left it moves 0.04.
	/// </summary>
	private void Move(float deltaTime) {
		
		Vector3 packetPosition = this.gameObject.transform.position;
		float distToTraverse = deltaTime * speed;

		// The movement sound is requested on every frame the packet moves.
		if (SoundController.instance != null) 
			SoundController.instance.PlayMovementSFX (AudioType.MOVE1);

		float distX = nextPoint.x - packetPosition.x;
		float distY = nextPoint.y - packetPosition.y;
		float moveX = Mathf.Clamp (distX, -distToTraverse, distToTraverse);
		float moveY = Mathf.Clamp (distY, -distToTraverse, distToTraverse);

		// z is always reset to 0 whatever the waypoint's z.
		this.gameObject.transform.position = new Vector3 (packetPosition.x + moveX, packetPosition.y + moveY, 0.0f);

		// CheckAction runs before CheckForNewPoint, so it still sees the arrival position and the
		// remaining queue; the computer action needs points.Count to be 0 at that moment.
		CheckAction ();
		CheckForNewPoint (packetPosition);
	}

	#endregion



	/// <summary>
	/// Sets the state of the sprite.
	/// </summary>
	/// <param name="breakageLevel">Breakage level.</param>
	public void SetSpriteState(int breakageLevel, bool isObfuscated) {

		//Handles non-obfuscated version of packet.
		if (!isObfuscated) {
			// The parameter, not the field, decides here: passing false shows the real icon and
			// marks the packet revealed whatever the breakage level.
			this.gameObject.GetComponent<SpriteRenderer> ().sprite = icon;
			this.isObfuscated = false;
			return;
		}

		// Only ROOT, HALF, NEAR and COMPLETE change the sprite; any other value leaves it as it
		// is. NEAR comes only from a caller passing it, since DetermineBreakageLevel never returns
		// it.
		switch (breakageLevel) {
		case ((int)BreakageLevel.ROOT):
			this.gameObject.GetComponent<SpriteRenderer> ().sprite = SpriteLoader.GetSpriteFromName ("packetCover1");
			break;
		case ((int)BreakageLevel.HALF):
			this.gameObject.GetComponent<SpriteRenderer> ().sprite = SpriteLoader.GetSpriteFromName ("packetCover2");
			break;
		case ((int)BreakageLevel.NEAR):
			this.gameObject.GetComponent<SpriteRenderer> ().sprite = SpriteLoader.GetSpriteFromName ("packetCover3");
			break;
		case ((int)BreakageLevel.COMPLETE):
			this.gameObject.GetComponent<SpriteRenderer> ().sprite = icon;
			this.isObfuscated = false;
			break;
		}
	}

	/// <summary>
	/// Advances to the next point once the packet reaches a node or stops moving.
	/// </summary>
	private void CheckForNewPoint(Vector3 prevPos) {
	
		// Unity's Vector3 == compares within a small tolerance, while prevPos.Equals is exact. At
		// the six node positions the next waypoint is taken at once; at any other waypoint it is
		// taken the frame after arrival, when a zero move leaves the position equal to prevPos.
		Vector3 packetPosition = this.gameObject.transform.position;

		//Kind of shabby; original problem was packets don't move after they tap, but still need to get two seperate, 
		//Different events.
		if (packetPosition == PlayingField.intrusionDetectionPosition || 
			packetPosition == PlayingField.firewallPosition || 
			packetPosition == PlayingField.wiredRouterPosition || 
			packetPosition == PlayingField.tapPosition  || 
			packetPosition == PlayingField.wirelessRouterPosition ||
			packetPosition == PlayingField.snifferPosition ||
			prevPos.Equals(this.gameObject.transform.position)) {
		
			// An empty queue sets nextPoint to zero, which ends movement in Update.
			if (points.Count > 0) {
				nextPoint = points.Dequeue ();
			} else {
				nextPoint = Vector3.zero;
			}
			movementPercentage = 0.0f;
		}
	}

	private void CheckAction() {
		Vector3 packetPosition = this.gameObject.transform.position;

		// Node branches are tried in order, and each one except the routers needs the matching
		// item in Inventory; without it the packet passes the node with no effect, and the chain
		// may go on to the computer check.
		if (packetPosition == PlayingField.intrusionDetectionPosition &&
			Inventory.GetInventoryTypeCount (ItemType.IDS) > 0) {
			//Do late checks if we've reached corresponding game entities.
			ActionAtIDS ();
			return;
		} 
		else if (packetPosition == PlayingField.firewallPosition &&
			Inventory.GetInventoryTypeCount (ItemType.Firewall) > 0) {
			ActionAtFirewall ();
			return;
		} 
		else if (packetPosition == PlayingField.wiredRouterPosition) {
			//NOTHING NOW

			return;
		} 
		else if (packetPosition == PlayingField.tapPosition &&
			Inventory.GetInventoryTypeCount (ItemType.Tap) > 0) {
			ActionAtTap ();
			return;
		} 
		else if (packetPosition == PlayingField.wirelessRouterPosition) {
			//NOTHING NOW
			return;
		} 
		else if (packetPosition == PlayingField.snifferPosition &&
			Inventory.GetInventoryTypeCount (ItemType.Sniffer) > 0) {
			ActionAtSniffer ();
			return;
		} 
		//IF we're at last point, trigger computer action.
		else if (points.Count == 0 && packetPosition == destination.gameObject.transform.position) {
		
			// The computer acts only when the queue is empty and the packet sits on the
			// destination's position, so the last waypoint has to be that position.
			ActionAtComputer ();
		}
	}

	private void ActionAtTap() {
		if (this.type == PacketType.TROJAN ||
			this.type == PacketType.CURRENCY_NULL ||
			this.type == PacketType.CURRENCY_BRONZE||
			this.type == PacketType.CURRENCY_SILVER ||
			this.type == PacketType.CURRENCY_GOLD || 
			this.type == PacketType.CURRENCY_DIAMOND) {
			// Tapped currency and trojans become malware with a negative value, so their later
			// payout is a loss of the same amount: a coin's 50 becomes -50, a trojan's -250 stays.
			this.type = PacketType.CURRENCY_MALWARE;

			// The name shows the positive amount.
			this.displayName = "$" + Mathf.Abs(this.currencyValue) + " Malcoin";
			this.currencyValue = -Mathf.Abs(this.currencyValue);
			this.icon = SpriteLoader.GetSpriteFromName ("currency_mal");
			// Passing false reveals the packet at once so the malware icon shows, whatever the
			// click count.
			SetSpriteState(DetermineBreakageLevel(), false);

			// Only description is rewritten, in the language active now; descriptionSpanish and
			// nameSpanish keep their old text.
			if (Settings.instance.languageIsEnglish)
			{
				this.description = "Corrupted cryptocurrency.";
			}
			else
			{
				this.description = "Criptodivisa corrompido.";
			}
		}
	}

	/// <summary>
	/// Same conversion as ActionAtTap, except displayName is left as it was.
	/// </summary>
	private void ActionAtSniffer() {
		if (this.type == PacketType.TROJAN ||
			this.type == PacketType.CURRENCY_NULL ||
			this.type == PacketType.CURRENCY_BRONZE||
			this.type == PacketType.CURRENCY_SILVER ||
			this.type == PacketType.CURRENCY_GOLD || 
			this.type == PacketType.CURRENCY_DIAMOND) {
			this.type = PacketType.CURRENCY_MALWARE;

			this.currencyValue = -Mathf.Abs(this.currencyValue);
			this.icon = SpriteLoader.GetSpriteFromName ("currency_mal");
			SetSpriteState(DetermineBreakageLevel(), false);

			if (Settings.instance.languageIsEnglish)
			{
				this.description = "Corrupted cryptocurrency.";
			}
			else
			{
				this.description = "Criptodivisa corrompido.";
			}
		}
	}



	/// <summary>
	/// Actions to be taken at IDS node.
	/// </summary>
	private void ActionAtIDS() {

		// Passing false reveals the packet whatever its click count; the breakage level only
		// matters for hidden packets.
		SetSpriteState (DetermineBreakageLevel (), false);

	}

	/// <summary>
	/// Currently only implemented for hackers.
	/// </summary>
	private void ActionAtFirewall() {
	
		// Only HACKER packets are stopped here; every other type passes the firewall unchanged.
		string message = "";
		string itemUsed = "";

		switch (type) {
		case(PacketType.HACKER):

			if (Settings.instance.languageIsEnglish)
			{
				message = "Stopped a hacker!";
				itemUsed = "Firewall";
			}
			else
			{
				message = "Detenido un hacker!";
				itemUsed = "Cortafuegos";
			}

			GameManager.instance.DisplayAlert (AlertType.SUCCESS, ItemType.Firewall.ToString (), itemUsed, message);

			// Flagging the hacker here keeps it from ever reaching ActionAtComputer; the observers
			// fire on the next Update.
			this.shouldDestroy = true;
			// The third AddToStats argument is 0 on every path in this file where a packet is
			// stopped and 1 on every path where it does damage.
			GameManager.instance.AddToStats (this, 1, 0);

			ParticleSystemManager.instance.PlayParticleSystem (this.type, this.gameObject.transform.position, true);
			SoundController.instance.PlaySFX (AudioType.STOPPED_MALWARE, 1.0f);
			break;
		}
	}

	private void ActionAtComputer() {
	
		// True only when installed software stops the packet; it selects the particle effect
		// played at the end.
		bool wasDestroyed = false;
		string message = "";
		string itemUsed = "";

		switch (type) {
		case(PacketType.CURRENCY_BRONZE):
		case(PacketType.CURRENCY_SILVER):
		case(PacketType.CURRENCY_GOLD):
		case(PacketType.CURRENCY_DIAMOND):
		case(PacketType.CURRENCY_MALWARE):

			// Currency and converted malware apply currencyValue with no alert. CURRENCY_NULL has
			// no case, so it only plays particles and is destroyed with no balance change.
			GameManager.instance.AddToStats (this, 1);
			// currencyValue is added as is; for a tapped packet it is negative, so it is a loss.
			GameManager.instance.ModifyPlayerBalance (this.currencyValue);
			break;
		case(PacketType.TROJAN):

			// Anti-Virus on the destination blocks the trojan; otherwise its currencyValue is
			// applied to the balance.
			if (destination.installedSoftware.ContainsKey (SoftwareType.AntiVirus)) {

				if (Settings.instance.languageIsEnglish) {
					message = "Stopped a trojan!";
					itemUsed = "Anti-Virus";
				} else {
					message = "Detenido un caballo de Troya!";
					itemUsed = "Antivirus";
				}

				GameManager.instance.DisplayAlert (AlertType.SUCCESS, SoftwareType.AntiVirus.ToString (), itemUsed, message);
				GameManager.instance.AddToStats (this, 1, 0);
				SoundController.instance.PlaySFX (AudioType.STOPPED_MALWARE, 1.0f);
				wasDestroyed = true;

			} else {
				GameManager.instance.ModifyPlayerBalance (this.currencyValue);
				if (Settings.instance.languageIsEnglish) {
					message = "Stole some money!";
					itemUsed = displayName;
				} else {
					message = "Robó algo de dinero!";
					itemUsed = nameSpanish;
				}

				GameManager.instance.DisplayAlert (AlertType.WARNING, type.ToString(), itemUsed, message);
				GameManager.instance.AddToStats (this, 1, 1);

			}

			break;
		case(PacketType.HACKER):

			// A hacker that reaches the computer always applies its value; only a firewall on the
			// way stops it.
			GameManager.instance.ModifyPlayerBalance (this.currencyValue);

			if (Settings.instance.languageIsEnglish) {
				message = "Hacked your systems!";
				itemUsed = displayName;
			} else {
				message = "Hackeado sus sistemas!";
				itemUsed = nameSpanish;
			}

			GameManager.instance.DisplayAlert (AlertType.WARNING, type.ToString(), itemUsed, message);
			GameManager.instance.AddToStats (this, 1, 1);
			break;
		case(PacketType.WORM):
			if (destination.installedSoftware.ContainsKey (SoftwareType.AntiVirus)) {
				if (Settings.instance.languageIsEnglish) {
					message = "Stopped a worm!";
					itemUsed = "Anti-Virus";
				} else {
					message = "Detenido un gusano!";
					itemUsed = "Antivirus";
				}

				GameManager.instance.DisplayAlert (AlertType.SUCCESS, SoftwareType.AntiVirus.ToString (), itemUsed, message);
				GameManager.instance.AddToStats (this, 1, 0);
				SoundController.instance.PlaySFX (AudioType.STOPPED_MALWARE, 1.0f);
				wasDestroyed = true;
			} else {
				if (Settings.instance.languageIsEnglish) {
					message = "Stole some money!";
					itemUsed = displayName;
				} else {
					message = "Robó algo de dinero!";
					itemUsed = nameSpanish;
				}
				GameManager.instance.ModifyPlayerBalance(this.currencyValue);
				GameManager.instance.DisplayAlert (AlertType.WARNING, type.ToString(), itemUsed, message);
				GameManager.instance.AddToStats (this, 1, 1);

				// Offspring come only from a worm that got through and still has
				// offspringRemaining above 0; the generator receives this packet as the parent.
				if (this.offspringRemaining > 0) {
					PacketGenerator.instance.GenerateWormOffspring (this.destination, this);
				}
			}
			break;
		case(PacketType.RANSOMWARE):
			{
				// The success text is set first and is overwritten on the failure path.
				if (Settings.instance.languageIsEnglish) {
					message = "Made ransomware ineffective!";
					itemUsed = "Data Backup";
				} else {
					message = "Ransomware hecho ineficaces!";
					itemUsed = "Respaldo de datos";
				}

				// Ransomware is blocked by DataBackup rather than Anti-Virus.
				if (destination.installedSoftware.ContainsKey (SoftwareType.DataBackup)) {
					GameManager.instance.DisplayAlert (AlertType.SUCCESS, SoftwareType.DataBackup.ToString (), itemUsed, message);
					GameManager.instance.AddToStats (this, 1, 0);
					SoundController.instance.PlaySFX (AudioType.STOPPED_MALWARE, 1.0f);
					wasDestroyed = true;
				} else {
					if (Settings.instance.languageIsEnglish) {
						message = "Stole some money!";
						itemUsed = displayName;
					} else {
						message = "Robó algo de dinero!";
						itemUsed = nameSpanish;
					}
					GameManager.instance.ModifyPlayerBalance (this.currencyValue);
					GameManager.instance.DisplayAlert (AlertType.WARNING, type.ToString(), itemUsed, message);
					GameManager.instance.AddToStats (this, 1, 1);
				}
				break;
			}
		case(PacketType.ADWARE):
			// Adware is blocked only by Adblock.
			if (destination.installedSoftware.ContainsKey (SoftwareType.Adblock)) {
				if (Settings.instance.languageIsEnglish) {
					message = "Stopped adware!";
					itemUsed = "Adblocker";
				} else {
					message = "Detenido publicidad!";
					itemUsed = "Bloqueador de publicidad";
				}

				GameManager.instance.DisplayAlert (AlertType.SUCCESS, SoftwareType.Adblock.ToString (), itemUsed, message);
				GameManager.instance.AddToStats (this, 1, 0);
				SoundController.instance.PlaySFX (AudioType.STOPPED_MALWARE, 1.0f);
				wasDestroyed = true;
			} else {
				if (Settings.instance.languageIsEnglish) {
					message = "Stole some money!";
					itemUsed = displayName;
				} else {
					message = "Robó algo de dinero!";
					itemUsed = nameSpanish;
				}
				GameManager.instance.ModifyPlayerBalance(this.currencyValue);
				GameManager.instance.DisplayAlert (AlertType.WARNING, type.ToString(), itemUsed, message);
				GameManager.instance.AddToStats (this, 1, 1);
			}
			break;
		}

		// Every packet that reaches its computer is destroyed, including types with no case here.
		ParticleSystemManager.instance.PlayParticleSystem (this.type, this.gameObject.transform.position, wasDestroyed);
		shouldDestroy = true;
	}

	//IUPDATABLE
	public int instanceID {
		get;
		set;
	}

	public PacketType type {
		get;
		set;
	}

	public Sprite icon {
		get;
		set;
	}

	public GameObject gameObject {
		get ;
		set ;
	}

	public string name { 
		get; 
		set;
	}

	public string displayName {
		get; 
		set;
	}

	public string description {
		get; 
		set;
	}

	/// <summary>
	/// The waypoints left after nextPoint; CheckForNewPoint consumes them, and ActionAtComputer
	/// needs the queue empty.
	/// </summary>
	public Queue<Vector3> points {
		get; 
		set;
	}

	public float movementPercentage {
		get; 
		set;
	}

	public float speed {
		get; 
		set;
	}

	/// <summary>
	/// Read only by the worm path to decide whether more offspring are generated; nothing in this
	/// class decrements it.
	/// </summary>
	public int offspringRemaining {
		get; 
		set;
	}

	/// <summary>
	/// Applied to the player balance as is at the computer; the tap and the sniffer force it
	/// negative.
	/// </summary>
	public int currencyValue {
		get; 
		set;
	}

	/// <summary>
	/// Together with clickMultiplier this sets the breakage level in DetermineBreakageLevel.
	/// </summary>
	public int numClicks {
		get;
		set;
	}

	public int clickMultiplier { 
		get; 
		set;
	}
		
	/// <summary>
	/// True while the cover sprite shows; only the constructors set it true, so once SetSpriteState
	/// clears it, clicks open the UI.
	/// </summary>
	public bool isObfuscated {
		get; 
		set;
	}

	public string nameSpanish {
		get;
		set;
	}

	public string descriptionSpanish {
		get;
		set;
	}

	/// <summary>
	/// Callbacks accumulate with +=; all of them run together on the Update after destruction is
	/// flagged, and the list is then cleared.
	/// </summary>
	public void RegisterPacketDestroyedObserver(Action<Packet> callback) {
		this.onDestroy += callback;
	}
}
