/*
 * Runs the in-game shop. It builds a catalog of item prototypes keyed by name and creates one
 * toggle button for each prototype with a nonzero purchase limit, grouped by shop tab. It also
 * wires the detail panel's increment and decrement buttons to Buy and Sell for whichever item is
 * selected. Start calls Initialize, and Reset rebuilds the same state later; both create
 * prototypes before buttons and bandwidth, because those steps index itemPrototypes. Each
 * successful buy or sell notifies the static observers, then refreshes the shown count, the tip
 * window and the cycle count written to Timer. Day-based availability matches prototypes by
 * literal name strings, so renaming a prototype also means editing GetItemAvailability.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System;

public class Purchasing : MonoBehaviour
{
    /// <summary>
    /// Set by whichever component runs Initialize or Reset first; later calls leave an existing
    /// instance in place.
    /// </summary>
    public static Purchasing instance;

    /// <summary>
    /// Tab whose buttons are showing; NULL means no tab is open. SetWindowActive reopens this tab.
    /// </summary>
    public ShopType currentShopType;
    public GameObject itemButtonContainerWindow;
    public GameObject itemButtonPrefab;
    public GameObject itemDetailsWindow;
    public Button buttonConfirm;

    public BandwidthType currentBandwidthType;

    // Item prototypes dictionary, keyed by item name.
    public Dictionary<string, IPurchasable> itemPrototypes;

    /// <summary>
    /// Static multicast delegate shared by every instance. Buy invokes it with the prototype it
    /// bought; Sell invokes it with the inventory instance it removed. Computer prototypes
    /// subscribe to it when they are created.
    /// </summary>
    private static Action<IPurchasable> onItemPurchased;

    // Dictionary which contains each ItemButton instance, keyed by their shop type (Computer, etc).
    public Dictionary<ShopType, List<ItemButton>> itemButtons;

    public GameObject tipWindow;
    /// <summary>
    /// Looked up among tipWindow's children during setup; SetTipWindow writes into it.
    /// </summary>
    private Text tipText;

    public ShopButton shopComputers;
    public ShopButton shopNetworking;
    public ShopButton shopSoftware;

    /// <summary>
    /// Initialize overwrites this with the SelectionManager on itemDetailsWindow; Reset keeps
    /// whatever is already assigned.
    /// </summary>
    public SelectionManager details;

    /// <summary>
    /// Rebuilds the shop in place. Unlike Initialize, it drops every purchase observer, strips
    /// earlier confirm-button listeners and unhooks the detail panel before building new prototypes
    /// and buttons.
    /// </summary>
    public void Reset()
    {
        if (instance == null)
        {
            instance = this;
        }

        currentShopType = ShopType.NULL;
        // Clearing must happen before CreateItemPrototypes, which re-subscribes the new computer
        // prototypes. Observers registered from elsewhere are lost here and have to register
        // again.
        onItemPurchased = null;

        tipText = tipWindow.GetComponentInChildren<Text>();
        // Without this, each Reset would stack another confirm handler on the same button.
        buttonConfirm.onClick.RemoveAllListeners();
        // Confirming returns the game to simulation, closes the detail panel and hides the shop.
        buttonConfirm.onClick.AddListener(() =>
        {
            GameManager.instance.gameState = State.Simulation;
            details.Deactivate();
            SetWindowActive(false);
        });

        // Removes Buy and Sell lambdas bound to the old prototypes before those prototypes are
        // replaced.
        ClearItemDetailsWindow();
        // Must run first: LoadButtons and UpdateBandwidth both index itemPrototypes by name.
        CreateItemPrototypes();
        LoadButtons();
        InitializeBandwidth();

        UpdateTipWindow();
    }

    /// <summary>
    /// Shows or hides the shop, then re-runs ShowItemsOfType for the remembered tab, so the
    /// day-based availability filter is applied again each time.
    /// </summary>
    public void SetWindowActive(bool active)
    {
        itemButtonContainerWindow.SetActive(active);
        gameObject.SetActive(active);
        ShowItemsOfType(currentShopType, currentShopType != ShopType.NULL);
    }

    /// <summary>
    /// Hides and unchecks every button and closes the details panel. If isActive is true, it shows
    /// only the buttons of the given type whose item is available today and records that type as
    /// current; otherwise it clears the current tab. NULL has no list in itemButtons, so NULL is
    /// only valid with isActive false, which SetWindowActive ensures.
    /// </summary>
    private void ShowItemsOfType(ShopType type, bool isActive)
    {
        // itemButtons is null until LoadButtons has run once.
        if (itemButtons == null) { return; }

        foreach (ShopType key in itemButtons.Keys)
        {
            foreach (ItemButton button in itemButtons[key])
            {
                button.gameObject.SetActive(false);
                button.isOn = false;
            }
        }

        SetItemDetailsWindow(null, false);

        if (isActive == true)
        {

            foreach (ItemButton button in itemButtons[type])
            {
                if (GetItemAvailability(button.itemData.name))
                {
                    button.gameObject.SetActive(true);
                }
            }
            itemButtonContainerWindow.SetActive(true);
            currentShopType = type;
        }
        else
        {
            currentShopType = ShopType.NULL;
        }
    }
    /// <summary>
    /// Tells the tutorial about the click first. A toggled-off tab button hides every item and
    /// clears the current tab.
    /// </summary>
    public void HandleShopButtonClicked(ShopButton button)
    {
        Tutorial.instance.HandleShopButtonClicked(button);
        ShowItemsOfType(button.shopType, button.isOn);
    }

    /// <summary>
    /// Public entry point for setting Timer's cycle count from the current inventory.
    /// </summary>
    public void InitializeBandwidth()
    {
        UpdateBandwidth();
    }

    /// <summary>
    /// Cycles are baseCycles plus Player.bonusCycles, plus each owned desktop or laptop's
    /// bandwidthBonus. For example, with base 10, no bonus, two Desktop Computers (bonus 4) and one
    /// Laptop Computer Pro (bonus 4), the result is 10 + 8 + 4 = 22. If the inventory map is null,
    /// it returns before writing, so Timer keeps its previous value.
    /// </summary>
    private void UpdateBandwidth()
    {
        int cycles = Settings.instance.baseCycles;

        cycles += Player.bonusCycles;

        if (Inventory.nameToTypeMap == null)
        {
            return;
        }

        foreach (string name in Inventory.nameToTypeMap.Keys)
        {
            if (Inventory.nameToTypeMap[name] == ItemType.Desktop || Inventory.nameToTypeMap[name] == ItemType.Laptop)
            {
                // Desktop and laptop prototypes are built as Computer by CreateComputerPrototype.
                // Every name in the inventory map must also exist in itemPrototypes, or the
                // indexer throws.
                Computer computerPrototype = itemPrototypes[name] as Computer;
                cycles += Inventory.GetInventoryNameCount(name) * computerPrototype.bandwidthBonus;
            }
        }

        Timer.instance.cycles = cycles;
    }

    /// <summary>
    /// Returns how many of this name may be owned: the prototype's limit minus the units of the
    /// same ItemType owned under other names. For example, Desktop Computer has limit 8; owning 2
    /// of it and 3 Desktop Computer Pro gives 8 - (5 - 2) = 5. Buy then checks 2 &lt; 5, which
    /// keeps all desktops together at or below 8.
    /// </summary>
    public int GetPurchaseLimit(string name)
    {
        int numberOwned = Inventory.GetInventoryNameCount(name);
        int recountedInventoryTypeCount = Inventory.GetInventoryTypeCount(itemPrototypes[name].type);

        // Note: When GetPurchaseLimit() is called before the item is placed in the inventory, the
        // recounted stock does not increment when itself is added; this keeps the indexes correctly
        // ordered.

        return itemPrototypes[name].purchaseLimit - (recountedInventoryTypeCount - numberOwned);
    }

    private void UpdatePurchaseLimits()
    {
        foreach (string name in itemPrototypes.Keys)
        {
            GetPurchaseLimit(name);
        }
    }

    /// <summary>
    /// Computers also subscribe their HandleInventoryChanged to onItemPurchased, so they hear about
    /// every buy and sell. Dictionary.Add throws on a duplicate name, so prototype names must be
    /// unique.
    /// </summary>
    private void CreateComputerPrototype(ItemType type, string name, int cost, int purchaseLimit, string description, CurrencyLevel currencyLevel, int bandwidthBonus, string spanishName, string spanishDescription)
    {
        Computer newComputerModel = ObjectFactory.CreateComputerModel(type, name, cost, purchaseLimit, description, currencyLevel, bandwidthBonus, spanishName, spanishDescription);
        RegisterPurchaseChangeObserver(newComputerModel.HandleInventoryChanged);
        itemPrototypes.Add(newComputerModel.name, newComputerModel);
    }

    /// <summary>
    /// Routers are registered by name like computers but subscribe no observer.
    /// </summary>
    private void CreateRouterPrototype(ItemType type, string name, int cost, int purchaseLimit, string description, string spanishName, string spanishDescription)
    {
        Router newRouterModel = ObjectFactory.CreateRouterModel(type, name, cost, purchaseLimit, description, spanishName, spanishDescription);
        itemPrototypes.Add(newRouterModel.name, newRouterModel);
    }

    /// <summary>
    /// Software prototypes are registered the same way, also without an observer.
    /// </summary>
    private void CreateSoftwarePrototype(ItemType type, string name, int cost, int purchaseLimit, string description, string spanishName, string spanishDescription)
    {
        Software newSoftwareModel = ObjectFactory.CreateSoftwareModel(type, name, cost, purchaseLimit, description, spanishName, spanishDescription);
        itemPrototypes.Add(newSoftwareModel.name, newSoftwareModel);
    }

    /// <summary>
    /// Replaces the whole prototype dictionary. The constructor arguments are type, name, cost,
    /// purchase limit and description; computers add a currency level and the bandwidthBonus that
    /// UpdateBandwidth adds per owned unit.
    /// </summary>
    private void CreateItemPrototypes()
    {
        itemPrototypes = new Dictionary<string, IPurchasable>();

        // Nominally, whenever you add a new type of network device, you need
        // to check several parts of the code, including here, but most of these
        // methods assume a certain order of input and output. You will have to
        // take both GetItemAvailability and itemPrototypes[] into consideration
        // in order to correctly define your items' names, costs, purchase limits, etc.

        string name = "Desktop Computer";
        string spanishName = "Computadora de escritorio";
        string description = "A basic computer with minimal cryptocurrency processing capabilities. " +
            "Connect this to a wired router to enable access to the internet. This allows the machine to " +
            "perform cryptocurrency mining and other network activities.";

        string spanishDescription = "Una computadora básica con capacidades mínimas de procesamiento de criptodivisas. " +
            "Conecta esto a un enrutador con cable para tener acceso a Internet. Esto permite que la " +
            "máquina realice minería de criptodivisas y otras actividades de red.";


        // Base desktop: cost 1000, limit 8, bonus 4. The Pro and Extreme desktops share the limit
        // of 8 through GetPurchaseLimit's per-type count.
        CreateComputerPrototype(ItemType.Desktop, name, 1000, 8, description, CurrencyLevel.BRONZE, 4, spanishName, spanishDescription);

        name = "Desktop Computer Pro";
        spanishName = "Computadora de escritorio profesional";
        description = "A mid-range computer with considerable cryptocurrency processing capabilities. " +
            "Connect this to a wired router to enable access to the internet. This allows the machine to " +
            "perform cryptocurrency mining and other network activities.";

        spanishDescription = "Una computadora de medio rango con capacidades considerables de " +
            "procesamiento de criptodivisas. Conecta esto a un enrutador con cable para tener acceso a Internet. Esto permite que " +
            "la máquina realice minería de criptodivisas y otras actividades de red.";

        CreateComputerPrototype(ItemType.Desktop, name, 1500, 8, description, CurrencyLevel.SILVER, 5, spanishName, spanishDescription);

        name = "Desktop Computer Extreme";
        spanishName = "Computadora de escritorio extrema";
        description = "A cutting-edge computer with state-of-the-art cryptocurrency processing capabilities. " +
            "Connect this to a wired router to enable access to the internet. This allows the machine to " +
            "perform cryptocurrency mining and other network activities.";

        spanishDescription = "Una computadora de última generación con " +
            "capacidades ultramodernas de procesamiento de criptodivisas. Conecta esto a un enrutador " +
            "con cable para tener acceso a Internet. Esto permite que la máquina realice minería de " +
            "criptodivisas y otras actividades de red.";


        CreateComputerPrototype(ItemType.Desktop, name, 2000, 8, description, CurrencyLevel.GOLD, 5, spanishName, spanishDescription);

        name = "Laptop Computer";
        spanishName = "Computadora portátil";
        description = "A basic computer with minimal cryptocurrency processing capabilities. " +
            "Connect this to a wireless router to enable access to the internet. This allows the machine to " +
            "perform cryptocurrency mining and other network activities.";

        spanishDescription = "Una computadora básica con capacidades " +
            "mínimas de procesamiento de criptodivisas. Conecta esto a un enrutador inalámbrico para tener " +
            "acceso a Internet. Esto permite que la máquina realice minería de criptodivisas y otras " +
            "actividades de red.";


        // Laptops cost less than their desktop counterparts and give one less bandwidth at each
        // tier.
        CreateComputerPrototype(ItemType.Laptop, name, 750, 8, description, CurrencyLevel.BRONZE, 3, spanishName, spanishDescription);

        name = "Laptop Computer Pro";
        spanishName = "Computadora portátil profesional";
        description = "A mid-range computer with considerable cryptocurrency processing capabilities. " +
            "Connect this to a wireless router to enable access to the internet. This allows the machine to " +
            "perform cryptocurrency mining and other network activities.";

        spanishDescription = "Una computadora de medio rango con capacidades considerables de procesamiento " +
            "de criptodivisas. Conecta esto a un enrutador inalámbrico para tener acceso a Internet.  Esto permite que la máquina " +
            "realice minería de criptodivisas y otras actividades de red.";

        CreateComputerPrototype(ItemType.Laptop, name, 1250, 8, description, CurrencyLevel.SILVER, 4, spanishName, spanishDescription);

        name = "Laptop Computer Extreme";
        spanishName = "Computadora portátil extrema";
        description = "A cutting-edge computer with state-of-the-art cryptocurrency processing capabilities. " +
            "Connect this to a wireless router to enable access to the internet. This allows the machine to " +
            "perform cryptocurrency mining and other network activities.";

        spanishDescription = "Una computadora de última generación con capacidades ultramodernas " +
            "de procesamiento de criptodivisas. Conecta esto a un enrutador inalámbrico para tener acceso a Internet.  Esto " +
            "permite que la máquina realice minería de criptodivisas y otras actividades de red.";

        CreateComputerPrototype(ItemType.Laptop, name, 1750, 8, description, CurrencyLevel.GOLD, 4, spanishName, spanishDescription);

        name = "Wired Router";
        spanishName = "Enrutador con cable";
        description = "A standard 8-port router with a built-in modem. The router forwards packets to the \"next hop\", sending packets " +
            "to or nearer to their destination. Information about the data being sent and who it is being sent to are contained within each packet.";

        spanishDescription = "Un enrutador estándar de 8 puertos con un módem integrado. El enrutador encamina paquetes al \"siguiente salto\", " +
            "enviando paquetes a su destino final o más cerca de este. Cada paquete incluye información sobre los datos que se envía y quién los envía.";


        // Routers have a limit of 1 each, since each is the only name of its ItemType.
        CreateRouterPrototype(ItemType.WiredRouter, name, 200, 1, description, spanishName, spanishDescription);

        name = "Wireless Router";
        spanishName = "Enrutador inalámbrico";
        description = "A standard wireless router with a built-in modem. The router forwards packets to the \"next hop\", sending packets " +
            "to or nearer to their destination. Information about the data being sent and who it is being sent to are contained within each packet.";

        spanishDescription = "Un enrutador inalámbrico estándar con un módem integrado. El enrutador encamina paquetes al \"siguiente salto\", " +
            "enviando paquetes a su destino final o más cerca de este. Cada paquete incluye información sobre los datos que se envía y quién los envía.";

        CreateRouterPrototype(ItemType.WirelessRouter, name, 200, 1, description, spanishName, spanishDescription);

        name = "Firewall";
        spanishName = "Cortafuegos";
        description = "Scans each packet coming into the network and can allow or deny network traffic based on a set of customizable rules. This " +
            "particular device is set up to deny brute-force attacks from hackers.";

        spanishDescription = "Escanea cada paquete que llega a la red y puede permitir o denegar el tráfico de red basándose en un conjunto " +
            "personalizable de reglas. Este dispositivo particular está configurado para denegar el acceso de ataques de fuerza bruta de piratas informáticos.";

        CreateRouterPrototype(ItemType.Firewall, name, 500, 1, description, spanishName, spanishDescription);

        name = "Intrusion Detection System";
        spanishName = "Sistema de detección de intrusión";
        description = "Inspects all data packets that pass through this device, performing packet analysis, logging activities, and alerting network administrators " +
            "of potential threats, but it does not block network traffic. This device will identify all packets that pass through it.";

        spanishDescription = "Inspecciona todos los paquetes de datos que pasan por este dispositivo, y lleva a cabo análisis de datos, actividades " +
            "de registro y emite alertas sobre posibles amenazas a los administradores de redes, pero no bloquea el tráfico de red. Este dispositivo " +
            "identifica todos los paquetes que pasan por él.";

        CreateRouterPrototype(ItemType.IDS, name, 750, 1, description, spanishName, spanishDescription);

        name = "Network Tap";
        spanishName = "Punto de acceso de prueba para redes";
        description = "A physical device that listens to network traffic. Primarily a monitoring device, but can be used to manipulate packets and initiate attacks.";

        spanishDescription = "Un dispositivo físico que supervisa el tráfico de red. Es principalmente un " +
            "dispositivo de monitoreo, pero puede usarse para manipular paquetes e iniciar ataques.";

        // A purchase limit of 0 means LoadButtons makes no shop button, but the prototype stays
        // available for lookups by name.
        CreateRouterPrototype(ItemType.Tap, name, 0, 0, description, spanishName, spanishDescription);

        name = "Wi-Fi Sniffer";
        spanishName = "Husmeador de Wi-Fi";
        description = "A physical device that listens to radio signals from wireless network communications. Primarily a monitoring device, but can be used to manipulate packets and initiate attacks.";

        spanishDescription = "Un dispositivo físico que supervisa señales de radio de comunicaciones de redes inalámbricas. Es principalmente un " +
            "dispositivo de monitoreo, pero puede usarse para manipular paquetes e iniciar ataques.";

        // The literal matches name, so the dictionary key is the same as for the other entries.
        CreateRouterPrototype(ItemType.Sniffer, "Wi-Fi Sniffer", 0, 0, description, spanishName, spanishDescription);

        name = "Anti-Virus";
        spanishName = "Antivirus";
        description = "Software designed to detect and prevent malware from infecting a computer system. " +
            "This version of anti-virus software is effective at preventing some types of malware, like " +
            "trojans and worms.";

        spanishDescription = "Software diseñado para detectar software malicioso y evitar que infecte un sistema informático. " +
            "Esta versión de software antivirus es efectiva para evitar el ingreso de algunos tipos de software malicioso, como caballos " +
            "de Troya y gusanos.";

        // Software has a limit of 16, but Buy also caps each software type at the number of
        // desktops plus laptops owned.
        CreateSoftwarePrototype(ItemType.AntiVirus, name, 100, 16, description, spanishName, spanishDescription);

        name = "Data Backup";
        spanishName = "Respaldo de datos";
        description = "A copy of one or more files, and sometimes the state of an entire system, which is usually stored on a device other than the one from which the files originated. Restores compromised data " +
            "and helps to recover from a ransomware attack.";

        spanishDescription = "Una copia de uno o más archivos, y a veces del estado de un sistema completo, que generalmente se almacena en un dispositivo distinto a aquel en el que se originaron los archivos. Restaura datos comprometidos " +
            "y ayuda a recuperarse de un ataque de software de restricción de acceso, o \"ransomware\".";

        CreateSoftwarePrototype(ItemType.DataBackup, name, 100, 16, description, spanishName, spanishDescription);

        name = "Adblocker";
        spanishName = "Bloqueador de publicidad";
        description = "Software that provides content filtering and ad-blocking. Typically designed for web browsers. This software variant prevents adware from " +
            "disrupting operations.";

        spanishDescription = "Software que permite filtrar contenido y bloquear publicidades. Diseñado típicamente para navegadores web. Esta variante de software " +
            "evita que el software de publicidad afecte las operaciones.";

        CreateSoftwarePrototype(ItemType.Adblock, name, 50, 16, description, spanishName, spanishDescription);
    }

    /// <summary>
    /// First-time setup called from Start. It resolves details from itemDetailsWindow and adds the
    /// confirm listener without removing earlier ones. Its confirm handler does not deactivate
    /// details.
    /// </summary>
    private void Initialize()
    {
        if (instance == null)
        {
            instance = this;
        }

        currentShopType = ShopType.NULL;

        tipText = tipWindow.GetComponentInChildren<Text>();
        details = itemDetailsWindow.GetComponent<SelectionManager>();
        buttonConfirm.onClick.AddListener(() =>
        {
            GameManager.instance.gameState = State.Simulation;
            SetWindowActive(false);
        });

        CreateItemPrototypes();
        LoadButtons();
        InitializeBandwidth();

        UpdateTipWindow();
    }

    void Start()
    {
        Initialize();
    }

    /// <summary>
    /// Rebuilds the per-tab button lists: destroys the old button objects, creates an empty list
    /// for every ShopType except NULL, then spawns a button for each prototype whose purchase limit
    /// is nonzero.
    /// </summary>
    private void LoadButtons()
    {
        // Buttons from an earlier build of the shop are removed before the new ones are made.
        if (itemButtons != null)
        {
            foreach (List<ItemButton> buttons in itemButtons.Values)
            {
                foreach (ItemButton button in buttons)
                {
                    Destroy(button.gameObject);
                }
            }
        }

        // A key exists for every non-NULL ShopType even if no item lands in it, so ShowItemsOfType
        // can index any real tab.
        itemButtons = new Dictionary<ShopType, List<ItemButton>>();

        foreach (ShopType type in Enum.GetValues(typeof(ShopType)))
        {
            if (type != ShopType.NULL)
            {
                itemButtons.Add(type, new List<ItemButton>());
            }
        }

        foreach (IPurchasable item in itemPrototypes.Values)
        {
            if (item.purchaseLimit != 0)
            {
                GameObject itemButtonGO = Instantiate(itemButtonPrefab);
                ItemButton itemButton = itemButtonGO.GetComponent<ItemButton>();
                ShopType shopType = ShopType.NULL;

                // Tabs are chosen by exact runtime type: Computer goes to Computer, Router goes to
                // Networking, and anything else, including subclasses of those two, goes to
                // Software.
                if (item.GetType() == typeof(Computer))
                {
                    shopType = ShopType.Computer;
                }
                else if (item.GetType() == typeof(Router))
                {
                    shopType = ShopType.Networking;
                }
                else
                {
                    shopType = ShopType.Software;
                }

                itemButton.shopType = shopType;
                itemButton.Initialize(item);
                // A click on the button is routed both to the details panel and to the tutorial.
                itemButton.AddListener(SetItemDetailsWindow);
                itemButton.AddListener(Tutorial.instance.HandleItemButtonClicked);
                // Passing false keeps the prefab's local layout instead of preserving its world
                // position under the container.
                itemButton.transform.SetParent(itemButtonContainerWindow.transform, false);
                // All buttons share the container's ToggleGroup, so only one item can be selected
                // at a time.
                itemButton.group = itemButton.transform.parent.GetComponent<ToggleGroup>();
                itemButtons[shopType].Add(itemButton);
            }
        }

        // The container stays hidden until a tab is opened through ShowItemsOfType.
        itemButtonContainerWindow.SetActive(false);
    }

    /// <summary>
    /// Unlocks items in three stages by Timer day. From dayLevel3StuffAvailable everything is
    /// available. From dayLevel2StuffAvailable everything except the IDS, Data Backup and the two
    /// Extreme computers is available. Before that, the Pro computers and the Adblocker are also
    /// hidden. The level-3 check runs first, so it wins if both thresholds are met. Names not
    /// listed are always available.
    /// </summary>
    private bool GetItemAvailability(string itemName)
    {
        if (Timer.instance.day >= Settings.instance.dayLevel3StuffAvailable) { return true; }
        if (Timer.instance.day >= Settings.instance.dayLevel2StuffAvailable) {
            if (itemName == "Intrusion Detection System" || itemName == "Data Backup" || itemName == "Desktop Computer Extreme" || itemName == "Laptop Computer Extreme") { return false; }
            return true; }
        switch (itemName) {
            case "Desktop Computer Pro":
            case "Laptop Computer Pro":
            case "Intrusion Detection System":
            case "Data Backup":
            case "Adblocker":
            case "Desktop Computer Extreme":
            case "Laptop Computer Extreme":
                return false;
        }
        return true;
    }

    /// <summary>
    /// Removes every listener on the increment and decrement buttons, including any added by the
    /// tutorial, and stops balance updates to the panel. Does nothing if details is null.
    /// </summary>
    private void ClearItemDetailsWindow()
    {
        if (details == null)
        {
            return;
        }

        if (details.incrementButton != null)
        {
            details.incrementButton.onClick.RemoveAllListeners();
        }

        if (details.decrementButton != null)
        {
            details.decrementButton.onClick.RemoveAllListeners();
        }

        Player.UnregisterBalanceObserver(details.HandlePlayerBalanceChanged);
    }

    /// <summary>
    /// Hiding only deactivates the panel. Showing clears the old hooks first, then binds Buy and
    /// Sell to this item. The tutorial must re-add its handlers afterwards, because
    /// ClearItemDetailsWindow removed them.
    /// </summary>
    private void SetItemDetailsWindow(IPurchasable itemData, bool isActive)
    {
        itemDetailsWindow.SetActive(isActive);

        if (isActive == false)
        {
            return;
        }

        ClearItemDetailsWindow();
        details.SetPurchaseData(itemData);
        details.incrementButton.onClick.AddListener(() => Buy(itemData));
        details.decrementButton.onClick.AddListener(() => Sell(itemData));
        Tutorial.instance.SetPurchaseButtonHandlers();
        Player.RegisterBalanceObserver(details.HandlePlayerBalanceChanged);
    }

    /// <summary>
    /// Shows the owned count for this item's name in the details panel.
    /// </summary>
    private void UpdateCountDetail(IPurchasable item)
    {
        details.UpdateInventoryCount(Inventory.GetInventoryNameCount(item.name));
    }

    /// <summary>
    /// Checks, in order: the balance covers the cost, the owned count is under GetPurchaseLimit,
    /// software has a computer free, and the spawn succeeds. Only then does it deduct the cost. The
    /// software case returns without logging.
    /// </summary>
    private void Buy(IPurchasable item)
    {
        if (Player.balance < item.cost)
        {
            Debug.LogWarning("Unable to purchase item: player does not have enough money. " + Player.balance + " < " + item.cost);
            return;
        }

        if (Inventory.GetInventoryNameCount(item.name) >= GetPurchaseLimit(item.name))
        {
            Debug.LogWarning("Unable to purchase item: purchase limit reached for this item.");
            return;
        }

        // Software needs a computer to be installed on.
        if (Inventory.GetSoftwareTypeFromItemType(item.type) != SoftwareType.NULL) {
            // Each software type is capped at the total number of desktops plus laptops. For
            // example, with 2 desktops and 1 laptop, a fourth Anti-Virus is refused once 3 are
            // owned.
            if (Inventory.GetInventoryTypeCount(item.type) >= (Inventory.GetInventoryTypeCount(ItemType.Desktop) + Inventory.GetInventoryTypeCount(ItemType.Laptop))) {
                return;
            }
        }

        // Spawning before charging means a failed spawn costs the player nothing.
        if (ObjectFactory.SpawnItem(item) == null)
        {
            Debug.LogError("Purchasing: Failed to spawn item.");
            return;
        }

        Player.balance -= item.cost;
        if (SoundController.instance != null)
        {
            SoundController.instance.PlaySFX(AudioType.PURCHASE, 0.3f);
        }

        if (onItemPurchased != null)
        {
            // Observers receive the prototype here, not the spawned instance, because SpawnItem's
            // return value is only null-checked.
            onItemPurchased(item);
        }

        HandleInventoryChange(item);
    }

    /// <summary>
    /// Shared refresh after a buy or sell: recounts limits, updates the panel count and the tip,
    /// and recomputes Timer's cycles.
    /// </summary>
    private void HandleInventoryChange(IPurchasable item)
    {
        UpdatePurchaseLimits();
        UpdateCountDetail(item);
        UpdateTipWindow();
        UpdateBandwidth();
    }

    /// <summary>
    /// Removes one unit of this name. By default it removes the last entry in that name's inventory
    /// list.
    /// </summary>
    private void Sell(IPurchasable item)
    {
        if (Inventory.GetInventoryNameCount(item.name) <= 0)
        {
            Debug.LogWarning("Unable to return item: count of items is 0.");
            return;
        }

        int index = Inventory.GetLastIndexOf(item.name);

        // For each software type, it first looks for a computer hosting that software and
        // uninstalls it. The index is then taken from the host: a desktop's instanceID is used as
        // is, and a laptop's instanceID plus 8 is used, so a laptop with instanceID 2 gives index
        // 10. If no host is found, the last index is kept.
        if (item.type == ItemType.AntiVirus)
        {
            IPurchasable host = Inventory.GetComputerWithSoftware(SoftwareType.AntiVirus, null);
            if (host != null)
            {
                if (host.type == ItemType.Laptop)
                {
                    index = host.instanceID + 8;
                }
                else
                {
                    index = host.instanceID;
                }

                host.RemoveSoftware(SoftwareType.AntiVirus);
            }
        }
        else if (item.type == ItemType.DataBackup)
        {
            IPurchasable host = Inventory.GetComputerWithSoftware(SoftwareType.DataBackup, null);
            if (host != null)
            {
                if (host.type == ItemType.Laptop)
                {
                    index = host.instanceID + 8;
                }
                else
                {
                    index = host.instanceID;
                }

                host.RemoveSoftware(SoftwareType.DataBackup);
            }
        }
        else if (item.type == ItemType.Adblock)
        {
            IPurchasable host = Inventory.GetComputerWithSoftware(SoftwareType.Adblock, null);
            if (host != null)
            {
                if (host.type == ItemType.Laptop)
                {
                    index = host.instanceID + 8;
                }
                else
                {
                    index = host.instanceID;
                }

                host.RemoveSoftware(SoftwareType.Adblock);
            }
        }

        // The computed index must lie within the list for item.name, or this lookup throws.
        IPurchasable lastItem = Inventory.inventoryByName[item.name][index];
        ObjectFactory.DestroyItem(lastItem, true);
        if (SoundController.instance != null)
        {
            SoundController.instance.PlaySFX(AudioType.COINS_GAINED, 1.0f);
        }

        if (onItemPurchased != null)
        {
            // Unlike Buy, observers here receive the removed instance rather than the prototype.
            onItemPurchased(lastItem);
        }

        HandleInventoryChange(item);
    }

    /// <summary>
    /// Confirm is enabled only when at least one laptop or desktop counts as connected; until then
    /// the tip asks for a computer and a router. Text is chosen by Settings.languageIsEnglish.
    /// </summary>
    public void UpdateTipWindow()
    {
        if (Inventory.GetConnectedInventoryCount(ItemType.Laptop) == 0 && Inventory.GetConnectedInventoryCount(ItemType.Desktop) == 0)
        {
            if (Settings.instance.languageIsEnglish)
            {
                SetTipWindow("You will need at least one computer and one compatible router to begin!", true);
            }
            else
            {
                SetTipWindow("Necesitarás por lo menos una computadora y un enrutador compatible para comenzar.", true);
            }
            buttonConfirm.interactable = false;
            return;
        }

        if (Settings.instance.languageIsEnglish)
        {
            SetTipWindow("Looks like you're connected to the internet! Don't forget to secure your network!", true);
        } else
        {
            SetTipWindow("Parece que estás conectado a Internet. ¡Recuerda asegurar tu red!", true);
        }
        

        buttonConfirm.interactable = true;
    }

    /// <summary>
    /// Passing false only hides the window and leaves the old text in tipText.
    /// </summary>
    private void SetTipWindow(string message, bool isVisible)
    {
        tipWindow.SetActive(isVisible);

        if (isVisible == false)
        {
            return;
        }

        tipText.text = message;
    }

    /// <summary>
    /// Adding the same callback twice makes it run twice on each notification.
    /// </summary>
    public static void RegisterPurchaseChangeObserver(Action<IPurchasable> callback)
    {
        onItemPurchased += callback;
    }

    /// <summary>
    /// Removing a callback that was never added leaves the delegate unchanged.
    /// </summary>
    public static void UnregisterPurchaseChangeObserver(Action<IPurchasable> callback)
    {
        onItemPurchased -= callback;
    }
}
