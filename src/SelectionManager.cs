/*
 * Fills a details panel with the icon, name, description, cost and stats of a selected item, a
 * selected packet, or an item being bought, and recolours the panel to match. Each selection
 * setter stores its own kind of data and clears the other kind. Language changes redraw whichever
 * selection is held, plus the purchase view when one is in progress. In purchase mode
 * UpdateButtonDisplay shows or hides the increment and decrement buttons from the player's
 * balance, the inventory count and the purchase limit. Balance changes refresh those buttons until
 * Deactivate clears the purchase.
 */
using UnityEngine;
using UnityEngine.UI;

public class SelectionManager : MonoBehaviour
{ 
    public Button closeButton;
    public Image imageIcon;
    public Text textCost;
    public Text textName;
    public Text textDescription;
    public Image bandwidthBonusIcon;
    public Text bandwidthBonusText;
    public Image currencyIcon1;
    public Image currencyIcon2;
    public Image currencyIcon3;
    public Image currencyIcon4;
    /// <summary>
    /// Cleared whenever an item is selected, so the language setters and Destroy act on the latest
    /// kind of selection.
    /// </summary>
    public ITransmittable threatData;
    public Button destroyButton;
    public ShopType shopType;

    // Visual changes to be made when things are being purchased and the window color mus change
    public Image itemDetailContainer;
    public Image buttonDetailContainer;
    public Text textInventoryCount;
    public Button infoButton;
    public PurchaseButton incrementButton;
    public PurchaseButton decrementButton;

    // The data for the item that is currently being purchased
    private IPurchasable itemPurchasingData;    
    /// <summary>
    /// Checked before threatData by the language setters, which is why selecting a packet clears
    /// it.
    /// </summary>
    private IPurchasable itemSelectionData;

    public void SetLanguageToEnglish()
    {
        // An item selection takes precedence; a packet is redrawn only when no item is held. The
        // purchase view is refreshed separately, since it can be held alongside a selection.
        if(itemSelectionData != null)
        {
            SetSelectionData(itemSelectionData);
        }
        else if (threatData != null)
        {
            SetSelectionData(threatData);
        }

        if (itemPurchasingData != null)
        {
            SetPurchaseData(itemPurchasingData);
        }
    }
    
    /// <summary>
    /// Does the same refresh as SetLanguageToEnglish; the setters read
    /// Settings.instance.languageIsEnglish, so that flag must already be false when this runs.
    /// </summary>
    public void SetLanguageToSpanish()
    {
        if (itemSelectionData != null)
        {
            SetSelectionData(itemSelectionData);
        }
        else if (threatData != null)
        {
            SetSelectionData(threatData);
        }

        if (itemPurchasingData != null)
        {
            SetPurchaseData(itemPurchasingData);
        }
    }

    public void Deactivate()
    {
        // Only the purchase is cleared; selection data stays, so later language switches still
        // redraw the selection.
        itemPurchasingData = null;
    }

    void Start()
    {
        if (closeButton != null)
        {
            // Closing only hides the panel; stored selection and purchase data are kept.
            closeButton.onClick.AddListener(delegate {
                this.gameObject.SetActive(false);
            });
        }

    }

    /// <summary>
    /// Private and called from the destroy button's listener; runs the teardown on whichever of the
    /// two selections is held, then hides the panel.
    /// </summary>
    private void Destroy()
    {
        if (threatData != null)
        {
            threatData.SetToDestroy();
        }

        if (itemSelectionData != null)
        {
            itemSelectionData.Destroy(false);
        }

        this.gameObject.SetActive(false);
    }

    public void SetPurchaseData(IPurchasable itemData)
    {
        int inventoryCount = Inventory.GetInventoryNameCount(itemData.name);
        imageIcon.sprite = itemData.icon;

        if (Settings.instance.languageIsEnglish)
        {
            textName.text = itemData.name;
            textDescription.text = itemData.description;
        }
        else
        {
            textName.text = itemData.spanishName;
            textDescription.text = itemData.spanishDescription;
        }

        // Must be stored before UpdateInventoryCount below, because UpdateButtonDisplay reads its
        // cost and name.
        this.itemPurchasingData = itemData;
        this.buttonDetailContainer.color = GameManager.purchaseGreen;

        // UpdateCost sets the cost text colour first; UpdateButtonDisplay then overrides it with
        // red or gray depending on funds.
        this.UpdateCost(itemData.cost);
        this.UpdateInventoryCount(inventoryCount);
        this.UpdateStats(itemData);
    }

    public void SetSelectionData(IPurchasable itemData)
    {
        imageIcon.sprite = itemData.icon;

        if (Settings.instance.languageIsEnglish)
        {
            textName.text = itemData.name;
            textDescription.text = itemData.description;
            closeButton.GetComponentInChildren<Text>(true).text = "Close";
            destroyButton.GetComponentInChildren<Text>(true).text = "Destroy!";
        }
        else
        {
            textName.text = itemData.spanishName;
            textDescription.text = itemData.spanishDescription;
            closeButton.GetComponentInChildren<Text>(true).text = "Ocultar";
            destroyButton.GetComponentInChildren<Text>(true).text = "¡Destruir!";
        }

        this.itemSelectionData = itemData;
        this.threatData = null;

        // Only Tap and Sniffer items get the red panel and a working destroy button.
        if (itemData.type == ItemType.Tap || itemData.type == ItemType.Sniffer)
        {
            this.itemDetailContainer.color = GameManager.darkRed;
            this.buttonDetailContainer.color = GameManager.darkRed;

            if(this.destroyButton != null)
            {
                // Listeners are cleared first so that selecting items repeatedly doesn't stack
                // several Destroy calls onto one click.
                destroyButton.onClick.RemoveAllListeners();
                destroyButton.onClick.AddListener(delegate
                {
                    Destroy();
                });
                destroyButton.gameObject.SetActive(true);
            }
        }
        else
        {
            this.itemDetailContainer.color = GameManager.cloudBlue;
            this.buttonDetailContainer.color = GameManager.cloudBlue;

            if (this.destroyButton != null)
            {
                destroyButton.onClick.RemoveAllListeners();
                destroyButton.gameObject.SetActive(false);
            }
        }

        // Only packet types have info pages.
        infoButton.onClick.RemoveAllListeners();
        infoButton.gameObject.SetActive(false);

        UpdateCost(itemData.cost);
        this.UpdateStats(itemData);
    }

    public void SetSelectionData(ITransmittable threatData)
    {
        imageIcon.sprite = threatData.icon;

        if (Settings.instance.languageIsEnglish)
        {
            textName.text = threatData.displayName;
            textDescription.text = threatData.description;
            closeButton.GetComponentInChildren<Text>(true).text = "Close";
            destroyButton.GetComponentInChildren<Text>(true).text = "Destroy";
        }
        else
        {
            textName.text = threatData.nameSpanish;
            textDescription.text = threatData.descriptionSpanish;
            closeButton.GetComponentInChildren<Text>(true).text = "Ocultar";
            destroyButton.GetComponentInChildren<Text>(true).text = "¡Destruir!";
        }
        this.threatData = threatData;
        this.itemSelectionData = null;

        // NULL and every currency packet show green, and all other packet types show red.
        if(threatData.type == PacketType.NULL || threatData.type == PacketType.CURRENCY_NULL
            || threatData.type == PacketType.CURRENCY_BRONZE || threatData.type == PacketType.CURRENCY_SILVER
            || threatData.type == PacketType.CURRENCY_GOLD || threatData.type == PacketType.CURRENCY_DIAMOND)
        {
            this.itemDetailContainer.color = GameManager.purchaseGreen;
            this.buttonDetailContainer.color = GameManager.purchaseGreen;
        }
        else
        {
            this.itemDetailContainer.color = GameManager.darkRed;
            this.buttonDetailContainer.color = GameManager.darkRed;
        }
        destroyButton.gameObject.SetActive(false);

        // The info page is looked up by the enum name of the packet type, for example
        // PacketType.NULL gives "NULL".
        string infoName = threatData.type.ToString();
        infoButton.onClick.RemoveAllListeners();
        infoButton.onClick.AddListener(() => GameManager.instance.DisplayMoreInfo(infoName));
        infoButton.gameObject.SetActive(true);

        // A packet's currency value goes in the cost field, so a negative value shows in red
        // through UpdateCost; passing null hides every stat.
        this.UpdateCost(threatData.currencyValue);
        this.UpdateStats(null);
    }
    
    /// <summary>
    /// Hides every stat element first, so a packet or a non-computer item leaves none of the
    /// previous item's stats on screen.
    /// </summary>
    private void UpdateStats(IPurchasable itemData)
    {
        bandwidthBonusIcon.gameObject.SetActive(false);
        bandwidthBonusText.gameObject.SetActive(false);
        currencyIcon1.gameObject.SetActive(false);
        currencyIcon2.gameObject.SetActive(false);
        currencyIcon3.gameObject.SetActive(false);
        currencyIcon4.gameObject.SetActive(false);

        if (itemData == null)
        {
            return;
        }

        if(itemData.type != ItemType.Desktop && itemData.type != ItemType.Laptop)
        {
            return;
        }
        
        bandwidthBonusIcon.gameObject.SetActive(true);
        bandwidthBonusText.gameObject.SetActive(true);
        // Only Desktop and Laptop items reach this point, and they are read as Computer for their
        // bandwidth bonus and currency level.
        Computer device = itemData as Computer;
        // For example, a bonus of 3 shows "+3", 0 shows "+0" and -2 shows "-2".
        string bonusSign = (device.bandwidthBonus < 0) ? "-" : "+" ;
        bandwidthBonusText.text = bonusSign + Mathf.Abs(device.bandwidthBonus).ToString();
        // One currency icon per level: BRONZE shows one, SILVER two, GOLD three, DIAMOND four,
        // NULL none.
        switch(device.currencyLevel)
        {
            case CurrencyLevel.NULL:
                break;
            case CurrencyLevel.BRONZE:
                currencyIcon1.gameObject.SetActive(true);
                break;
            case CurrencyLevel.SILVER:
                currencyIcon1.gameObject.SetActive(true);
                currencyIcon2.gameObject.SetActive(true);
                break;
            case CurrencyLevel.GOLD:
                currencyIcon1.gameObject.SetActive(true);
                currencyIcon2.gameObject.SetActive(true);
                currencyIcon3.gameObject.SetActive(true);
                break;
            case CurrencyLevel.DIAMOND:
                currencyIcon1.gameObject.SetActive(true);
                currencyIcon2.gameObject.SetActive(true);
                currencyIcon3.gameObject.SetActive(true);
                currencyIcon4.gameObject.SetActive(true);
                break;
        }

    }

    /// <summary>
    /// Zero clears the text and leaves its colour as it was. Positive values use the current
    /// culture's "C0" currency format with no decimals, for example 1500 gives "$1,500" under
    /// en-US. Negative values are built by hand, for example -250 gives "-$250" in dark red.
    /// </summary>
    public void UpdateCost(int cost)
    {
        if (cost == 0)
        {
            textCost.text = "";
            return;
        }

        if (cost > 0)
        {
            this.textCost.color = GameManager.textGray;
            this.textCost.text = cost.ToString("C0");
        }
        else
        {
            this.textCost.color = GameManager.darkRed;
            this.textCost.text = "-$" + Mathf.Abs(cost).ToString();   
        }
    }

    /// <summary>
    /// Decides whether the decrement button may show. It refuses only when all three conditions
    /// hold: inventory value plus balance is below 950, there is at most one desktop or laptop, and
    /// there is at most one router. For example, value 600 plus balance 300 makes 900, so with one
    /// laptop and one wired router it returns false; a balance of 400 makes 1000 and it returns
    /// true.
    /// </summary>
    private bool DetermineDecrementability()
    {
        int deviceCount = Inventory.GetInventoryTypeCount(ItemType.Desktop) + Inventory.GetInventoryTypeCount(ItemType.Laptop);
        int routerCount = Inventory.GetInventoryTypeCount(ItemType.WiredRouter) + Inventory.GetInventoryTypeCount(ItemType.WirelessRouter);

        if (Inventory.GetInventoryTotalValue() + Player.balance<950 && deviceCount <= 1 && routerCount <= 1)
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Reads itemPurchasingData without a null check, so UpdateInventoryCount must only be called
    /// after SetPurchaseData.
    /// </summary>
    private void UpdateButtonDisplay(int playerBalance, int inventoryCount)
    {
        bool hasInsufficientFunds = playerBalance < itemPurchasingData.cost;
        bool hasItemsInInventory = inventoryCount > 0 && DetermineDecrementability();
        // The limit counts as reached when the inventory holds at least as many as allowed, for
        // example a limit of 3 with 3 owned shows MAX and hides the increment button.
        bool hasReachedPurchaseLimit = Purchasing.instance.GetPurchaseLimit(itemPurchasingData.name) <= inventoryCount;
        
        if (hasInsufficientFunds || hasReachedPurchaseLimit)
        {
            // Either reason hides the increment button and turns the panel into a gray sunken one.
            incrementButton.interactable = false;
            incrementButton.gameObject.SetActive(false);
            itemDetailContainer.sprite = SpriteLoader.GetSpriteFromName("sunkenPanel");
            itemDetailContainer.color = GameManager.lightGray;
        }
        else
        {
            incrementButton.interactable = true;
            incrementButton.gameObject.SetActive(true);
            itemDetailContainer.sprite = SpriteLoader.GetSpriteFromName("glassPanel_corners");
            itemDetailContainer.color = GameManager.purchaseGreen;
        }

        if (hasItemsInInventory)
        {
            decrementButton.interactable = true;
            decrementButton.gameObject.SetActive(true);
        }
        else
        {
            decrementButton.interactable = false;
            decrementButton.gameObject.SetActive(false);
        }

        if(hasInsufficientFunds)
        {
            textCost.color = Color.red;
        }
        else
        {
            textCost.color = GameManager.textGray;
        }

        if (hasReachedPurchaseLimit)
        {
            textInventoryCount.text = "MAX";
        }
        else
        {
            textInventoryCount.text = inventoryCount.ToString();
        }
    }

    public void UpdateInventoryCount(int count)
    {
        this.UpdateButtonDisplay(Player.balance, count);
    }

    /// <summary>
    /// Refreshes the purchase buttons using the new balance and the current count of the item being
    /// bought; does nothing while no purchase is in progress.
    /// </summary>
    public void HandlePlayerBalanceChanged(int balance, int changedByAmount)
    {
        if(this.itemPurchasingData != null)
        {
            this.UpdateButtonDisplay(balance, Inventory.GetInventoryNameCount(itemPurchasingData.name));
        }
    }
}
