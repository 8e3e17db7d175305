using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Tutorial : MonoBehaviour
{
	// singleton
	public static Tutorial instance;

	public GameObject canvas;
    public GameObject tipWindow; // UI element pointing at buttons
    public GameObject tipWindow2;
    public Text tipText;

    public ShopButton shopComputersButton;
    public ShopButton shopNetworkingButton;
    public ShopButton shopSoftwareButton;

    public List<Phase> tutorialPhases;

    public Phase currentPhase; // flag details that user is currently working towards
    /// <summary> if the tutorial is for first-time/new players</summary>
    public bool isTutorialActive = false; 

    //for description boxes. will situationally highlight some of these texts.
    public Text cyclesText;
    public Text daysText;
    public Text balanceText;
    public Text fieldText;

    public void SetLanguageToEnglish()
    {
        cyclesText.text = "# packets available";
        daysText.text = "# rounds played";
        balanceText.text = "cryptocurrency balance";
        fieldText.text = "playing field\n\n" +
            "(click on packets and devices that appear here for additional information)";
    }

    public void SetLanguageToSpanish()
    {
        cyclesText.text = "# de paquetes disponibles";
        daysText.text = "# de juegos jugados";
        balanceText.text = "saldo de criptodivisas";
        fieldText.text = "campo de juego\n\n(haz clic en los paquetes y equipos" +
            " que aparecen aquí para ver más información)";
    }

    public void Awake()
    {
        // make sure the singleton is the same as the object that owns this script
        if (Tutorial.instance == null)
        {
            // Only the first instance becomes the singleton; later copies still initialize their
            // own fields but are not reachable through instance.
            Tutorial.instance = this;
        }

        // initialize canvas text
        if (Settings.instance.languageIsEnglish)
        {
            SetLanguageToEnglish();
        }
        else
        {
            SetLanguageToSpanish();
        }

        // initialize phase list
        tutorialPhases = new List<Phase>();
        
        // first phase
        Dictionary<ItemType, int> itemList = new Dictionary<ItemType, int>();
        itemList.Add(ItemType.Desktop, 1);
        itemList.Add(ItemType.Laptop, 1);
        tutorialPhases.Add(new Phase(itemList, ShopType.Computer));

        // second phase
        itemList = new Dictionary<ItemType, int>();
        itemList.Add(ItemType.WiredRouter, 1);
        itemList.Add(ItemType.WirelessRouter, 1);
        tutorialPhases.Add(new Phase(itemList, ShopType.Networking));
    }

    /// <summary>
    /// A negative index turns the tutorial off and hides the tips. Otherwise the index must be
    /// within tutorialPhases or indexing throws.
    /// </summary>
    public void InitializePhase(int phaseIndex = 0)
    {
        // disable any further highlighting
        if (phaseIndex < 0)
        {
            currentPhase = null; // set the current phase to null

            isTutorialActive = false;

            tipWindow.SetActive(false);
            tipWindow2.SetActive(false);

            return;
        }

        isTutorialActive = true;

        // Only the computer and networking categories have a tip window; a phase in any other
        // category is set current without highlighting.
        currentPhase = tutorialPhases[phaseIndex];

        // there's still a phase left, so initialize it if it should be initialized
        if (!currentPhase.completed)
        {
            switch (currentPhase.shoppingCategory)
            {
                case ShopType.Computer:
                    if (!shopComputersButton.isOn)
                    {
                        shopComputersButton.StartHighlighting();
                    }

                    tipWindow.SetActive(true);
                    tipWindow2.SetActive(false);
                    break;
                case ShopType.Networking:
                    if (!shopNetworkingButton.isOn)
                    {
                        shopNetworkingButton.StartHighlighting();
                    }

                    tipWindow.SetActive(false);
                    tipWindow2.SetActive(true);
                    break;
            }
        }
        else
        {
            tipWindow.SetActive(false);
            tipWindow2.SetActive(false);
            // Reached when the requested phase is already done; this also hides the canvas, which
            // nothing here turns back on.
            canvas.SetActive(false); // disable the stuff in the canvas until first iteration is done
        }
    }
    
    private void ShopButtonClicked(bool phaseFlag, ShopButton buttonTarget, ShopType shopTypeTarget)
    {
        if (!isTutorialActive)
        {
            return;
        }

        // exit the function if the phase is already complete
        if (phaseFlag)
        {
            return;
        }

        if (buttonTarget.shopType == shopTypeTarget)
        {
            // start highlighting the item buttons also
            if (buttonTarget.isOn)
            {
                buttonTarget.StopHighlighting();
                // Opening the right tab moves the highlight from the tab to the items still
                // needed, e.g. a Laptop stays highlighted while one is owned of one required only
                // if the count is below 1.
                SetItemButtonHighlights(shopTypeTarget, currentPhase.requiredItems, true);
                StopPurchaseButtonHighlights();
            }
            // the shopping tab of the current phase was closed, so highlight its button again
            else
            {
                buttonTarget.StartHighlighting();
                StopPurchaseButtonHighlights();
            }
        }
    }

    private void StopShopButtonHighlights()
    {
        shopComputersButton.StopHighlighting();
        shopNetworkingButton.StopHighlighting();
        shopSoftwareButton.StopHighlighting();
    }

    private void StopItemButtonHighlights()
    {
        foreach (ShopType type in Enum.GetValues(typeof(ShopType)))
        {
            SetItemButtonHighlights(type, null, false);
        }
    }

    private void StopPurchaseButtonHighlights()
    {
        GameManager.instance.purchasing.details.incrementButton.StopHighlighting();
        GameManager.instance.purchasing.details.decrementButton.StopHighlighting();
    }

    /// <summary>
    /// May only be called when all phases are complete or tutorial mode is disabled.
    /// </summary>
    private void StopAllHighlights()
    {
        StopShopButtonHighlights();
        StopItemButtonHighlights();
        StopPurchaseButtonHighlights();

        tipWindow.SetActive(false);
        tipWindow2.SetActive(false);
    }

    private void ItemButtonClicked(ItemButton button, Dictionary<ItemType, int> affectedItemButtonTypes,
        ShopType shoppingCategory)
    {
        if (!isTutorialActive)
        {
            return;
        }

        // item has been activated, so do not highlight
        if (button.isOn)
        {
            button.StopHighlighting();

            foreach (ItemType type in affectedItemButtonTypes.Keys)
            {
                if (button.itemData.type == type)
                {
                    // Once a needed item is selected, all item highlights in the tab go off and
                    // the highlight passes to the increment button.
                    foreach (ItemButton itemButton in GameManager.instance.purchasing.itemButtons[shoppingCategory])
                    {
                        itemButton.StopHighlighting();
                    }

                    // set the delegate linked to the purchase final button
                    SetPurchaseButtonHandlers();

                    GameManager.instance.purchasing.details.incrementButton.StartHighlighting();
                }
            }
        }
        else
        {
            // disable any purchasing button highlighting as user stopped pressing item button
            SetItemButtonHighlights(shoppingCategory, affectedItemButtonTypes, true);
            GameManager.instance.purchasing.details.incrementButton.StopHighlighting();
        }
    }

    public void SetPurchaseButtonHandlers()
    {
        // Removing before adding keeps each handler registered once, however many times this is
        // called.
        GameManager.instance.purchasing.details.incrementButton.onClick.RemoveListener(HandlePurchaseIncrementButtonClicked);
        GameManager.instance.purchasing.details.decrementButton.onClick.RemoveListener(HandlePurchaseDecrementButtonClicked);

        GameManager.instance.purchasing.details.incrementButton.onClick.AddListener(HandlePurchaseIncrementButtonClicked);
        GameManager.instance.purchasing.details.decrementButton.onClick.AddListener(HandlePurchaseDecrementButtonClicked);
    }

    //highlight the item buttons if the inventory count is less than the count required, if tutorial enabled
    private void SetItemButtonHighlights(ShopType type, Dictionary<ItemType, int> validItems, bool highlightActive)
    {
        if (!isTutorialActive)
        {
            return;
        }

        if (!GameManager.instance.purchasing.itemButtons.ContainsKey(type))
        {
            return;
        }

        foreach (ItemButton button in GameManager.instance.purchasing.itemButtons[type])
        {
            bool shouldHighlight = false;

            if (validItems != null)
            {
                foreach (ItemType itemType in validItems.Keys)
                {
                    if (button.itemData.type == itemType && Inventory.GetInventoryTypeCount(itemType) < validItems[itemType])
                    {
                        shouldHighlight = true;

                        break;
                    }
                }
            }

            if (highlightActive && shouldHighlight)
            {
                button.StartHighlighting();
            }
            else
            {
                button.StopHighlighting();
            }
        }
    }

    /// <summary>
    /// Handler for when a shopping button is pressed by the player.
    /// </summary>
    /// <param name="button">The ShopButton that was pressed.</param>
    public void HandleShopButtonClicked(ShopButton button)
    {
        if (!isTutorialActive)
        {
            return;
        }

        if (currentPhase == null)
        {
            return;
        }

        if (!currentPhase.completed)
        {
            ShopButtonClicked(currentPhase.completed, button, currentPhase.shoppingCategory);
        }
    }

    /// <summary>
    /// Similar to HandleShopButtonClicked, except for ItemButtons.
    /// </summary>
    /// <param name="button">The ItemButton that was pressed.</param>
    public void HandleItemButtonClicked(ItemButton button)
    {
        if (!isTutorialActive)
        {
            return;
        }

        if (currentPhase == null)
        {
            return;
        }

        if (!currentPhase.completed)
        {
            ItemButtonClicked(button, currentPhase.requiredItems, currentPhase.shoppingCategory);
        }
    }

    private void CompletePhase(int phaseIndex, Action<int> nextPhaseFunction)
    {
        tutorialPhases[phaseIndex].completed = true;
        StopAllHighlights();
        // Another phase may be started, not necessarily the one after phaseIndex; once none
        // remain, -1 keeps the tutorial highlights off.
        int index = GetIndexOfFirstIncompletePhase();

        if (nextPhaseFunction != null && index >= 0)
        {
            nextPhaseFunction(index);
        }
    }

    private void UncompletePhase(int phaseIndex)
    {
        tutorialPhases[phaseIndex].completed = false;

        // phase must be found, and is the earliest incomplete phase
        if (IsThisFlagIndexTheEarliestUnmetFlag(phaseIndex))
        {
            StopAllHighlights();
            
            // enable any further highlighting if necessary
            InitializePhase(phaseIndex);

            // enable purchasing icon/user is at purchasing window when flag is uncompleted
            // then highlight accordingly
            if (GameManager.instance.purchasing.currentShopType == currentPhase.shoppingCategory)
            {
                GameManager.instance.purchasing.details.incrementButton.StartHighlighting();
            }
        }
    }

    /// <summary>
    /// Runs only after the player has actually purchased a device, i.e. when ModifyInventory is triggered.
    /// </summary>
    public void HandlePurchaseIncrementButtonClicked()
    {
        if (!isTutorialActive)
        {
            return;
        }

        // Every incomplete phase is checked, so one purchase can complete several phases in one
        // pass.
        for (int i = 0; i < tutorialPhases.Count; i++)
        {
            Phase phase = tutorialPhases[i];

            if (!phase.completed)
            {
                // phase must count all items in the flag_item list. if 1 item not found in
                // inventory, phase is not complete
                bool allItemsOwned = true;

                foreach (ItemType type in phase.requiredItems.Keys)
                {
                    if (Inventory.GetInventoryTypeCount(type) < phase.requiredItems[type])
                    {
                        allItemsOwned = false;

                        break;
                    }
                }

                if (allItemsOwned)
                {
                    CompletePhase(i, InitializePhase);
                }
            }
        }
    }

    public void HandlePurchaseDecrementButtonClicked()
    {
        if (!isTutorialActive)
        {
            return;
        }

        for (int i = 0; i < tutorialPhases.Count; i++)
        {
            Phase phase = tutorialPhases[i];
            bool stopHighlightFlag = false;

            // user sold a device when the flag is marked complete. must check for then changes since
            // it completes it right after purchase, sometimes before the user actually has the
            // purchased item
            if (phase.completed)
            {
                // phase must count all items in the flag_item list. if 1 item not found in
                // inventory, phase is not complete
                foreach (ItemType type in phase.requiredItems.Keys)
                {
                    if (Inventory.GetInventoryTypeCount(type) < phase.requiredItems[type])
                    {
                        stopHighlightFlag = true;

                        break;
                    }
                }

                // handle marking a flag incomplete if item is sold
                if (stopHighlightFlag)
                {
                    UncompletePhase(i);
                }
            }
        }
    }

    private bool IsThisFlagIndexTheEarliestUnmetFlag(int currentIndex)
    {
        if (GetIndexOfFirstIncompletePhase() == currentIndex)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Returns the first tutorial phase that is not yet completed.
    /// </summary>
    /// <returns>Index of the first tutorial phase if a phase is not completed, -1 otherwise.</returns>
    private int GetIndexOfFirstIncompletePhase()
    {
        for (int i = 0; i < tutorialPhases.Count; i++)
        {
            if (!tutorialPhases[i].completed)
            {
                return i;
            }
        }

        // no phases are incomplete, so return -1; there are no tutorial phases left
        return -1;
    }
}

public class Phase
{
    /// <summary> List of items that are needed to complete this phase of the tutorial </summary>
    public Dictionary<ItemType, int> requiredItems;
    public ShopType shoppingCategory;
    public bool completed;

    public Phase(Dictionary<ItemType, int> requiredItems, ShopType category)
    {
        this.requiredItems = requiredItems;
        this.shoppingCategory = category;
        this.completed = false;
    }
}
