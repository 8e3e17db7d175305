/*
 * Builds and spawns the game's packets, both currency and threats, from a table of prototypes
 * created once when the first PacketGenerator is constructed. Creating each prototype also
 * registers its info entry with GameManager. If the prototype has a positive spawn weight,
 * creating it also appends that many slots to a roll table that maps integers to packet types.
 * GeneratePacket rolls into that table, trimmed on earlier days, and turns a generic currency roll
 * into a concrete coin tier based on the destination computer's currency level. It then clones the
 * matching prototype into a new GameObject that is registered for updates and destruction
 * callbacks. GenerateWormOffspring builds a waypoint path from one device to another and spawns a
 * worm along it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Used to generate packets/threats.
/// </summary>
public class PacketGenerator
{
    /// <summary>
    /// Set by the first constructor call only; later constructions neither initialize their own
    /// tables nor replace it.
    /// </summary>
    public static PacketGenerator instance;
	/// <summary>
	/// Movement speed handed to every prototype created below.
	/// </summary>
	private float packetSpeed = 2.1f;
    /// <summary>
    /// Spawn weight for each type that has one; Dictionary.Add throws on a repeated key, so each
    /// type can register only once.
    /// </summary>
    public Dictionary<PacketType, int> packetGenerationPower;
    /// <summary>
    /// Roll table: each key from 0 to maxRollPower - 1 points to one type, and a type of weight w
    /// owns w consecutive keys.
    /// </summary>
    public Dictionary<int, PacketType> packetGenerationLookup;
    /// <summary>
    /// Total of all registered weights, which is also the next free key in the lookup.
    /// </summary>
    public int maxRollPower;
    public Dictionary<PacketType, Packet> packetPrototypes;

	/// <summary>
	/// Initialize runs before instance is assigned, so code reached during prototype creation still
	/// sees instance as null.
	/// </summary>
	public PacketGenerator() {
        if (instance == null) {
            Initialize();
            instance = this;
        }
    }

    /// <summary>
    /// Sets up a dictionary loaded with packet prototypes that can be used by a factory to generate variable packets.
    /// </summary>
    private void Initialize() {
        maxRollPower = 0;
        packetPrototypes = new Dictionary<PacketType, Packet>();
        packetGenerationPower = new Dictionary<PacketType, int>();
        packetGenerationLookup = new Dictionary<int, PacketType>();
        CreatePacketPrototypes();
    }

    /// <summary>
    /// Appends power consecutive slots starting at the current maxRollPower, so types added earlier
    /// take lower keys. Example: with maxRollPower at 28, adding WORM with power 2 fills keys 28
    /// and 29 and raises the total to 30. GeneratePacket relies on this order when it trims the top
    /// of the range on earlier days.
    /// </summary>
    public void AddPacketGenerationType(PacketType type, int power) {
        packetGenerationPower.Add(type, power);
        for (int i = maxRollPower, end = maxRollPower + power; i < end; i++) {
            packetGenerationLookup.Add(i, type);
        }
        maxRollPower += power;
    }

    /// <summary>
    /// Currency worth carried by a packet of each type. Threats are negative, so they take money,
    /// and any type not listed is worth 0.
    /// </summary>
    private int GetPacketTypeValue(PacketType type) {
        switch (type) {
        case PacketType.NULL:
            return 0;
        case PacketType.CURRENCY_NULL:
            return 0;
        case PacketType.CURRENCY_BRONZE:
            return 50;
        case PacketType.CURRENCY_SILVER:
            return 100;
        case PacketType.CURRENCY_GOLD:
            return 150;
        case PacketType.CURRENCY_DIAMOND:
            return 200;
        case PacketType.TROJAN:
            return -250;
        case PacketType.HACKER:
            return -500;
        case PacketType.WORM:
            return -75;
        case PacketType.RANSOMWARE:
            return -1000;
        case PacketType.ADWARE:
            return -300;
        }
        return 0;
    }

    /// <summary>
    /// Returns whether packets are obfuscated based on user settings and day.
    /// </summary>
    /// <returns></returns>
    private bool LevelObfuscationSetting() {
        // Hiding is possible only from the level-3 day on, and even then the neverHidePackets
        // setting turns it off; before that day packets are always shown.
        if (Timer.instance.day >= Settings.instance.dayLevel3StuffAvailable) {
            if (Settings.instance.neverHidePackets) {
                return false;
            }
            else {
                return true;
            }
        }
        else {
            return false;
        }
    }

    /// <summary>
    /// Creates a packet prototype of the specified type and adds it to the active list.
    /// </summary>
    private void CreatePrototype(PacketType type, string description, int spawnPower, InfoEntry info, string displayName, 
        string iconFilename, float speed, int offspring, int clickMultiplier, string spanishName, string spanishDescription, bool obfuscate = true) {
        // The info entry is registered under the type's name for every type, including those that
        // never spawn by roll.
        GameManager.AddInfoEntry(type.ToString(), info);
        // Types with zero weight, like the concrete coin tiers, get no roll slots. They are
        // reached only when named explicitly or picked in place of CURRENCY_NULL.
        if (spawnPower > 0) {
            AddPacketGenerationType(type, spawnPower);
        }
        // The prototype keeps whether the type may be hidden; the day decides it for each new packet.
        packetPrototypes.Add(type, new Packet(displayName, description, SpriteLoader.GetSpriteFromName(iconFilename),
            null, speed, null, offspring, GetPacketTypeValue(type), clickMultiplier, spanishName, spanishDescription, obfuscate));
    }

    /// <summary>
    /// Generates the basic packet types available in the game.
    /// </summary>
    private void CreatePacketPrototypes() {
        // Generate packet types.
        packetPrototypes = new Dictionary<PacketType, Packet>();
        // Shared working variables; the coin tiers below reuse the description, Spanish
        // description and info entry set up for CURRENCY_NULL.
        string desc, descEs, displayName, spanishName;
        PacketType type;
        InfoEntry info;

        // The generic currency entry is created first and takes all 28 currency slots, keys 0 to
        // 27.
        type = PacketType.CURRENCY_NULL;
        desc = "A digital currency that uses encryption as the foundation for generating and transferring monetary units. " +
            "This particular cryptocurrency comes in three unit types: bronze, silver, and gold, valued at $50, $100, and $150 respectively.";
        descEs = "Una divisa digital que usa cifrado como base para generar y transferir unidades monetarias. " +
            "Esta criptodivisa en particular viene en tres tipos de unidad: bronce, plata y oro, valuadas en $50, $100 y $150 respectivamente.";
        // CURRENCY_NULL is worth 0, so its name reads "$0 Cryptocoin". It is given no icon file,
        // and the PacketType-first GeneratePacket replaces this type with a concrete tier before
        // cloning.
        displayName = "$" + GetPacketTypeValue(type).ToString() + " Cryptocoin";
        spanishName = "$" + GetPacketTypeValue(type).ToString() + " Criptoicono";
        string packetName = type.ToString();
        string scientificName = "TR: " + type.ToString();
        string disguisedName = "Cryptocurrency";
        string disguisedNameSpanish = "Criptodivisas";
        info = new InfoEntry(packetName, disguisedName, desc, scientificName, disguisedNameSpanish, descEs);
        CreatePrototype(type, desc, GetSpawnRate(type), info, displayName, null, packetSpeed,
            0, 1, spanishName, descEs);

        // Coin tiers are built with weight 0 and differ only in name, value and icon. The name is
        // derived from the value; for example, silver gives "$100 Cryptocoin".
        type = PacketType.CURRENCY_BRONZE;
        displayName = "$" + GetPacketTypeValue(type).ToString() + " Cryptocoin";
        spanishName = "$" + GetPacketTypeValue(type).ToString() + " Criptoicono";
        CreatePrototype(type, desc, GetSpawnRate(type), info, displayName, "currency_bronze", packetSpeed,
            0, 1, spanishName, descEs);

        type = PacketType.CURRENCY_SILVER;
        displayName = "$" + GetPacketTypeValue(type).ToString() + " Cryptocoin";
        spanishName = "$" + GetPacketTypeValue(type).ToString() + " Criptoicono";
        CreatePrototype(type, desc, GetSpawnRate(type), info, displayName, "currency_silver", packetSpeed,
            0, 1, spanishName, descEs);

        type = PacketType.CURRENCY_GOLD;
        displayName = "$" + GetPacketTypeValue(type).ToString() + " Cryptocoin";
        spanishName = "$" + GetPacketTypeValue(type).ToString() + " Criptoicono";
        CreatePrototype(type, desc, GetSpawnRate(type), info, displayName, "currency_gold", packetSpeed,
            0, 1, spanishName, descEs);

        type = PacketType.CURRENCY_DIAMOND;
        displayName = "$" + GetPacketTypeValue(type).ToString() + " Cryptocoin";
        spanishName = "$" + GetPacketTypeValue(type).ToString() + " Criptoicono";
        CreatePrototype(type, desc, GetSpawnRate(type), info, displayName, "currency_diamond", packetSpeed,
            0, 1, spanishName, descEs);

        // Threats are added after currency in a fixed order that fixes their roll keys: WORM
        // 28-29, TROJAN 30-31, HACKER 32-33, ADWARE 34-35, RANSOMWARE 36-37, for a total of 38.
        type = PacketType.WORM;
        desc = "A program that copies itself quickly and sends itself to as many network-connected devices as possible. " +
            "This variant seems to try and minimize detection by only propagating to one additional machine.";
        descEs = "Un programa que hace copias de sí mismo rápidamente y se envía a tantos dispositivos conectados a la red como puede. " +
            "Esta variante parece intentar minimizar la detección propagándose únicamente a una sola máquina.";
        string packetNameW = type.ToString();
        string scientificNameW = "TR: " + type.ToString();
        string disguisedNameW = "Duplicator";
        string disguisedNameSpanishW = "Duplicador";
        displayName = "Worm";
        spanishName = "Gusano";
        info = new InfoEntry(packetNameW, disguisedNameW, desc, scientificNameW, disguisedNameSpanishW, descEs);
        // The worm is the only prototype created with one offspring; every other type is created
        // with none.
        CreatePrototype(type, desc, GetSpawnRate(type), info, displayName, "Worm", packetSpeed,
            1, 1, spanishName, descEs);

        type = PacketType.TROJAN;
        string packetNameT = type.ToString();
        string scientificNameT = "TR: " + type.ToString();
        string disguisedNameT = "The Hidden Threat";
        string disguisedNameSpanishT = "La amenaza oculta";
        displayName = "Trojan";
        spanishName = "Caballo de Troya";
        desc = "This type of malware is named after the historic \"Trojan Horse\", which is famous for hiding a threatening payload inside of something " +
            "that looks harmless. After the target allows the seemingly harmless object past their defenses, the hidden threat may then attack the system.";
        descEs = "Este tipo de software malicioso lleva el nombre del histórico “caballo” que fue famoso por usarse para esconder una amenaza adentro " +
			"de algo de apariencia inofensiva. Después de que el objetivo permite que este objeto aparentemente inofensivo pase sus defensas, la amenaza " +
			"oculta puede atacar el sistema.";
        info = new InfoEntry(packetNameT, disguisedNameT, desc, scientificNameT, disguisedNameSpanishT, descEs);
        CreatePrototype(type, desc, GetSpawnRate(type), info, displayName, "trojan", packetSpeed,
            0, 1, spanishName, descEs);

        type = PacketType.HACKER;
        string packetNameH = type.ToString();
        string scientificNameH = "TR: " + type.ToString();
        string disguisedNameH = "Human Attacker (Black Hat)";
        string disguisedNameSpanishH = "Atacante humano (Sombrero negro)";
        displayName = "Hacker";
        spanishName = "Pirata informático";
        desc = "Some hackers work to help improve network security or to perform normally unintended tasks. This “black hat” hacker is malicious " +
            "and is attempting to access your system. Steals $500 from your account when able to successfully hack into your systems.";
        descEs = "Algunos piratas informáticos trabajan para ayudar a mejorar la seguridad de una red o para realizar tareas normalmente sin " +
            "planificación. Este pirata informático de \"sombrero negro\" tiene mala intención y intentará acceder a tu sistema. Roba $500 de tu cuenta cuando " +
            "logra acceder ilegalmente a tus sistemas.";
        info = new InfoEntry(packetNameH, disguisedNameH, desc, scientificNameH, disguisedNameSpanishH, descEs);
        CreatePrototype(type, desc, GetSpawnRate(type), info, displayName, "hacker", packetSpeed,
            0, 1, spanishName, descEs);

        // ADWARE and RANSOMWARE are the last two weighted types added, so they hold the top four
        // keys that GeneratePacket cuts off on earlier days.
        type = PacketType.ADWARE;
        string packetNameA = type.ToString();
        string scientificNameA = "TR: " + type.ToString();
        string disguisedNameA = "Persistent Advertising Nuisance";
        string disguisedNameSpanishA = "Publicidades molestas persistentes";
        displayName = "Adware";
        spanishName = "Software de publicidad";
        desc = "Disrupts normal operation of the device by generating advertisements, often as pop-up windows. On the internet, some advertisements may " +
            "have code embedded within them that runs or installs a program without the knowledge or consent of the user.";
        descEs = "Afecta el funcionamiento normal del dispositivo al generar publicidades, generalmente usando ventanas emergentes. " +
			"En Internet, algunas publicidades pueden incluir un código que ejecuta o instala un programa sin que el usuario lo sepas o lo autorice.";
        info = new InfoEntry(packetNameA, disguisedNameA, desc, scientificNameA, disguisedNameSpanishA, descEs);
        CreatePrototype(type, desc, GetSpawnRate(type), info, displayName, "adware", packetSpeed,
            0, 1, spanishName, descEs);

        type = PacketType.RANSOMWARE;
        string packetNameR = type.ToString();
        string scientificNameR = "TR: " + type.ToString();
        string disguisedNameR = "Malicious File Encryptor";
        string disguisedNameSpanishR = "Cifrado malicioso de archivos";
        displayName = "Ransomware";
        spanishName = "Software de restricción de acceso";
        desc = "Encrypts your files and makes them inaccessible to you. Most forms of ransomware will destroy your files if you don't pay the fee. " +
            "This form of ransomware discovers cryptocurrency accounts and extracts the fee automatically.";
        descEs = "Cifra tus archivos y evita que tú tengas acceso a ellos. La mayoría de los tipos de software de restricción de acceso destruirán tus archivos " +
            "si no pagas una tarifa. Esta forma de software de restricción de acceso descubre cuentas de criptodivisas y extrae la tarifa automáticamente.";
        info = new InfoEntry(packetNameR, disguisedNameR, desc, scientificNameR, disguisedNameSpanishR, descEs);
        CreatePrototype(type, desc, GetSpawnRate(type), info, displayName, "Ransomware", packetSpeed,
            0, 1, spanishName, descEs);
    }


    /// <summary>
    /// Returns the chance probability of a packet to spawn.
    /// </summary>
    /// <returns></returns>
    private int GetSpawnRate(PacketType type) {
        // Weights are relative. With 28 for generic currency and 2 for each of the five threats, a
        // full-range roll yields currency 28 times in 38 and each threat 2 times in 38.
        switch (type) {
        case PacketType.CURRENCY_NULL:
            return 28;
        case PacketType.CURRENCY_BRONZE:
            return 0; 
        case PacketType.CURRENCY_SILVER:
            return 0;
        case PacketType.CURRENCY_GOLD:
            return 0;
        case PacketType.CURRENCY_DIAMOND:
            return 0;
        case PacketType.TROJAN:
            return 2;
        case PacketType.HACKER:
            return 2;
        case PacketType.WORM:
            return 2;
        case PacketType.RANSOMWARE:
            return 2;
        case PacketType.ADWARE:
            return 2;
        }
        return 0;
    }

    /// <summary>
    /// Spawns a worm that travels from currentItem to another laptop or desktop and has one
    /// offspring fewer than currentPacket. If neither kind of device is found, it returns without
    /// spawning anything.
    /// </summary>
    public void GenerateWormOffspring(IPurchasable currentItem, ITransmittable currentPacket) {
        // Create path for packet.
        // Path should include the position of the item it's currently at (as well as the source, since it will be generated at the source).
        /*
         * Find a random item of the same type to move to.
         * Device -> Wired Router -> Wired Router -> Device -> Device
         * Device -> Wired Router -> Wired Router -> Device
         * Device -> Device
         * If there are no items of the same type, try the other type.
         * If there are no items at all, just die I guess.
         */
        Queue<Vector3> nextPath = new Queue<Vector3>();
        // Add the current object's position.
        nextPath.Enqueue(currentItem.gameObject.transform.position);
        // Try to find a device.
        IPurchasable laptop = Inventory.GetRandomInventoryItemOfType(ItemType.Laptop, currentItem);
        IPurchasable desktop = Inventory.GetRandomInventoryItemOfType(ItemType.Desktop, currentItem);
        // Randomize so we don't favor one over the other all the time.
        IPurchasable nextDevice;
        // Random.Range with integer bounds excludes the upper bound, so this is an even choice
        // between 0 and 1. Each branch tries its own device kind first and falls back to the
        // other.
        if (Random.Range(0, 2) == 0) {
            if (laptop != null) {
                nextDevice = laptop;
            }
            else if (desktop != null) {
                nextDevice = desktop;
            }
            else {
                // There are no devices, just ignore it.
                return;
            }
        }
        else {
            if (desktop != null) {
                nextDevice = desktop;
            }
            else if (laptop != null) {
                nextDevice = laptop;
            }
            else {
                // There are no devices, just ignore it.
                return;
            }
        }
        Vector3 midpointOriginal;
        Vector3 midpointNext;
        // Desktops route along a line one unit below the base desktop row, and laptops along a
        // line one unit above the base laptop row. The worm therefore leaves its device vertically
        // and then runs horizontally along that line.
        if (currentItem.type == ItemType.Desktop) {
            midpointOriginal = new Vector3(currentItem.gameObject.transform.position.x, PlayingField.baseDesktopPosition.y - 1f, 0);
            if (nextDevice.type != ItemType.Desktop) {
                // When heading for the other device kind, the worm first runs along its own line
                // to the point below the wired router rather than toward the target.
                midpointNext = new Vector3(PlayingField.wiredRouterPosition.x, PlayingField.baseDesktopPosition.y - 1f, 0);
            } else {
                midpointNext = new Vector3(nextDevice.gameObject.transform.position.x, PlayingField.baseDesktopPosition.y - 1f, 0);
            }
        }
        else {
            midpointOriginal = new Vector3(currentItem.gameObject.transform.position.x, PlayingField.baseLaptopPosition.y + 1f, 0);
            if (nextDevice.type != ItemType.Laptop) {
                midpointNext = new Vector3(PlayingField.wirelessRouterPosition.x, PlayingField.baseLaptopPosition.y + 1f, 0);
            }
            else {
                midpointNext = new Vector3(nextDevice.gameObject.transform.position.x, PlayingField.baseLaptopPosition.y + 1f, 0);
            }
        }
        nextPath.Enqueue(midpointOriginal);
        nextPath.Enqueue(midpointNext);
        // Example, desktop to laptop: current position, below current on the desktop line, below
        // the wired router, the wired router, the wireless router, above the wireless router on
        // the laptop line, above the target, then the target itself. Desktop to desktop is just
        // current, below current, below target, target.
        if (currentItem.type != nextDevice.type) {
            // Need to cross the router boundary.
            if (currentItem.type == ItemType.Desktop) {
                nextPath.Enqueue(PlayingField.wiredRouterPosition);
                nextPath.Enqueue(PlayingField.wirelessRouterPosition);
                nextPath.Enqueue(new Vector3(PlayingField.wirelessRouterPosition.x, PlayingField.baseLaptopPosition.y + 1f, 0));
                nextPath.Enqueue(new Vector3(nextDevice.gameObject.transform.position.x, PlayingField.baseLaptopPosition.y + 1f, 0));
            }
            else {
                nextPath.Enqueue(PlayingField.wirelessRouterPosition);
                nextPath.Enqueue(PlayingField.wiredRouterPosition);
                nextPath.Enqueue(new Vector3(PlayingField.wiredRouterPosition.x, PlayingField.baseDesktopPosition.y - 1f, 0));
                nextPath.Enqueue(new Vector3(nextDevice.gameObject.transform.position.x, PlayingField.baseDesktopPosition.y - 1f, 0));
            }
        }
        // Finally, position above the device.
        Vector3 initialPosition = currentItem == null ? PlayingField.internetPosition : currentItem.gameObject.transform.position;
        nextPath.Enqueue(nextDevice.gameObject.transform.position);
        Path path = new Path(nextPath, nextDevice);
        // Passing WORM explicitly bypasses the roll. Subtracting one means a worm with one
        // offspring spawns a child with none, so the chain stops after one copy.
        GeneratePacket(path, initialPosition, PacketType.WORM, currentPacket.offspringRemaining - 1, currentPacket.currencyValue);
    }

    /// <summary>
    /// Generate a packet.
    /// </summary>
    /// <param name="path"></param>
    /// <param name="initialPosition"></param>
    /// <param name="type"></param>
    /// <param name="offspring"></param>
    public void GeneratePacket(Path path, Vector3 initialPosition, PacketType type = PacketType.NULL, int offspring = 0, int currencyValue = 0) {
        // Picks a type by roll when none is given, then delegates to the PacketType-first
        // overload.
        PacketType packetType = PacketType.NULL;
        int offspringDuplicator = offspring;
        if (type == PacketType.NULL) {
            int roll;
            // Selection currently dictates the end game.
            if (Timer.instance.day >= Settings.instance.dayLevel3StuffAvailable) {
                // From the level-3 day, the whole table, keys 0-37, can be rolled.
                roll = Random.Range(0, maxRollPower);
            }
            else if (Timer.instance.day >= Settings.instance.dayLevel2StuffAvailable) {
                // Dropping the top 2 keys removes RANSOMWARE, leaving keys 0-35.
                roll = Random.Range(0, maxRollPower - 2);
            }
            else {
                // Dropping the top 4 keys also removes ADWARE, leaving keys 0-33: currency 28
                // times in 34, and each of the three remaining threats 2 times in 34.
                roll = Random.Range(0, maxRollPower - 4);
            }
            // Every key in the rolled range is present, since the table has no gaps from 0 to
            // maxRollPower - 1.
            packetType = packetGenerationLookup[roll];
            if (packetType == PacketType.WORM) {
                // A worm that comes from a roll always gets one offspring, whatever value was
                // passed in.
                offspringDuplicator = 1;
            }
        }
        else {
            packetType = type;
        }
        GeneratePacket(packetType, initialPosition, path, offspringDuplicator, currencyValue);
    }

    /// <summary>
    /// Rolls below a ceiling set by the destination's currency level, and the thresholds 50, 80 and
    /// 95 split the roll into tiers. Example: a SILVER computer rolls 0-79, giving bronze for 0-49
    /// (50 in 80) and silver for 50-79 (30 in 80). Only DIAMOND reaches 95-99, so diamond coins
    /// come 5 times in 100. A BRONZE computer always gets bronze.
    /// </summary>
    private PacketType GetRandomCurrencyType(Computer destination) {
        CurrencyLevel currencyLevel = destination.currencyLevel;
        int range = 0;
        switch (currencyLevel) {
        case CurrencyLevel.BRONZE:
            range = 50;
            break;
        case CurrencyLevel.SILVER:
            range = 80;
            break;
        case CurrencyLevel.GOLD:
            range = 95;
            break;
        case CurrencyLevel.DIAMOND:
            range = 100;
            break;
        }
        int roll = Random.Range(0, range);
        if (roll < 50) {
            return PacketType.CURRENCY_BRONZE;
        }
        else if (roll < 80) {
            return PacketType.CURRENCY_SILVER;
        }
        else if (roll < 95) {
            return PacketType.CURRENCY_GOLD;
        }
        else {
            return PacketType.CURRENCY_DIAMOND;
        }
    }

    // Used to generate a new packet.
    public void GeneratePacket(PacketType type, Vector3 initialPosition, Path path, int offspring, int currencyValue) {
        PacketType newType;
        if (type == PacketType.CURRENCY_NULL) {
            // Generic currency becomes a concrete tier chosen by the destination computer. Because
            // path.destination is read here, this case needs a path.
            newType = GetRandomCurrencyType(path.destination as Computer);
        }
        else {
            newType = type;
        }
        // Other types accept a null path, which gives a packet with no points or destination.
        Queue<Vector3> source = path == null ? null : path.points;
        IPurchasable destination = path == null ? null : path.destination;
        // Clones the prototype, then overrides its type, name and offspring count for this
        // instance.
        Packet packet = new Packet(source, destination, packetPrototypes[newType]);
        packet.type = newType;
        packet.name = packet.type.ToString();
        packet.offspringRemaining = offspring;
        packet.instanceID = 0;
        // Each packet gets its own GameObject with a collider, a Model whose data is the packet,
        // and a SpriteRenderer, and the packet keeps a reference to that object.
        GameObject item = new GameObject();
        item.name = packet.name;
        item.transform.position = initialPosition;
        item.AddComponent<BoxCollider2D>();
        item.AddComponent<Model>().data = packet;
        item.AddComponent<SpriteRenderer>();
        packet.gameObject = item;
        // A type that may be hidden is hidden or not by the current day and settings.
        if (packet.isObfuscated) {
           packet.isObfuscated = LevelObfuscationSetting();
        }
        // The sprite is set after the hiding decision, so the drawn state matches the final flag.
        packet.SetSpriteState(packet.DetermineBreakageLevel(), packet.isObfuscated);
        // GameManager hookups are skipped when its instance or update list is absent, so a packet
        // can still be built without them.
        if (GameManager.instance != null) {
            packet.RegisterPacketDestroyedObserver(GameManager.instance.HandlePacketDestroyed);
        }
        if (GameManager.updatableObjects != null) {
            GameManager.updatableObjects.Add(packet);
        }
    }
}
