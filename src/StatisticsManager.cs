/*
 * Builds and keeps the results window's statistics table, one Statistic row per packet type, and
 * turns its totals into a summary line and a star award. Packets arrive through UpdateStatistic,
 * which creates a row from the prefab the first time a type is seen, parents it under the currency
 * or malware container, and then adds the new counts. The data dictionary is the shared state.
 * SummarizeResult, GetTotal and DetermineStarsForLevel read it, ClearAllStats destroys its rows
 * and empties it, and Awake or the first update creates it. Header labels are set separately by
 * the two language methods.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System;

public class StatisticsManager : MonoBehaviour {
	public GameObject statisticPrefab;
	public GameObject currencyStatsContainer;
    public GameObject malwareStatsContainer;
    public StarAwardDisplay starsContainer;

    public Text headerText;
    public Text resultSummaryText;

    public Button confirmButton;
    public Button switchMode;

    public Text iconCurrency;
    public Text iconMalware;
    public Text nameTextCurrency;
    public Text nameTextMalware;
    public Text quantityCurrency;
    public Text quantityMalware;
    public Text attempts;
    public Text successes;
    public Text successRate;
    public Text valueCurrency;
    public Text valueMalware;
    public Text currencyHeader;
    public Text malwareHeader;

    public Dictionary<PacketType, Statistic> data;

	/// <summary>
	/// Rewrites every fixed header label; the switch button's caption depends on which view the
	/// caller says is showing.
	/// </summary>
	public void SetLanguageToEnglish(bool isSingleDayStats) {
        iconCurrency.text = "Icon";
        iconMalware.text = "Icon";
        nameTextCurrency.text = "Name";
        nameTextMalware.text = "Name";
        quantityCurrency.text = "Quantity";
        quantityMalware.text = "Quantity";
        attempts.text = "Attempts";
        successes.text = "Successes";
        successRate.text = "Success %";
        valueCurrency.text = "Value";
        valueMalware.text = "Value";
        confirmButton.GetComponentInChildren<Text>().text = "Done!";
        currencyHeader.text = "Currency";
        malwareHeader.text = "Malware";
        if (isSingleDayStats)
            switchMode.GetComponentInChildren<Text>().text = "Single Day Stats";
        else
            switchMode.GetComponentInChildren<Text>().text = "Overall Stats";
    }

    public void SetLanguageToSpanish(bool isSingleDayStats) {
        iconCurrency.text = "Icono";
        iconMalware.text = "Icono";
        nameTextCurrency.text = "Nombre";
        nameTextMalware.text = "Nombre";
        quantityCurrency.text = "Cantidad";
        quantityMalware.text = "Cantidad";
        attempts.text = "Intentos";
        successes.text = "Éxitos";
        successRate.text = "% de éxito";
        valueCurrency.text = "Valor";
        valueMalware.text = "Valor";
        confirmButton.GetComponentInChildren<Text>().text = "¡Listo!";
        currencyHeader.text = "Moneda";
        malwareHeader.text = "Amenazas";
        if (isSingleDayStats)
            switchMode.GetComponentInChildren<Text>().text = "Estadísticas de un día";
        else
            switchMode.GetComponentInChildren<Text>().text = "Estadísticas generales";
    }

    // refreshes each statistic's text, then shows or hides the window
    public void SetWindowActive(bool isActive) {
        // Before Initialize has run there are no rows, and the window is then neither shown nor
        // hidden.
        if (data == null) return;
        foreach (PacketType type in data.Keys) {
            // Refreshing each row first lets it pick up a language change made since it was last
            // drawn.
            data[type].UpdateText();
        }
        gameObject.SetActive(isActive);
    }

    private void Awake() {
        if (data == null) // a failsafe to initialize before start
            Initialize();
    }

    public void Initialize() {
        // Starts a fresh, empty table.
        data = new Dictionary<PacketType, Statistic>();

        // Removing listeners first keeps repeated calls from attaching the same handler again,
        // which would run each action more than once per click.
        confirmButton.onClick.RemoveAllListeners();
        switchMode.onClick.RemoveAllListeners();
        confirmButton.onClick.AddListener(() =>
        {
            Timer.instance.TransitionToPurchasing();
        });
        switchMode.onClick.AddListener(() =>
        {
            GameManager.instance.SwitchStatsView();
        });
    }

    public void UpdateStatistic(Packet packet, int quantity) {
        if (data == null)
            Initialize();
        // see if packet type has been recorded yet
        if (!data.ContainsKey(packet.type)) {
            // The row starts at zero so that AddToStats below does the counting and recomputes the
            // value. Corrupted packets keep names of their own, so their row takes the corruption's.
            if (packet.type == PacketType.CURRENCY_MALWARE)
                AddStatistic(packet.type, packet.icon, "Corrupted cryptocurrency", "Criptodivisa corrompida", 0, packet.currencyValue);
            else
                AddStatistic(packet.type, packet.icon, packet.displayName, packet.nameSpanish, 0, packet.currencyValue);
        }
        // Set before adding so that the added quantity is valued at this packet's currency value;
        // for a row that already exists, its earlier total stays as it was and only the new units
        // use this value.
        data[packet.type].baseUnitValue = packet.currencyValue;
        data[packet.type].AddToStats(quantity);
    }

    // for malware
    public void UpdateStatistic(Packet packet, int numAttempts, int numSuccesses) {
        if (data == null)
            Initialize();
        // see if packet type has been recorded yet
        if (!data.ContainsKey(packet.type)) {
            // New malware rows start at zero attempts and successes; the real counts arrive
            // through AddToStats below.
            AddStatistic(packet.type, packet.icon, packet.displayName, packet.nameSpanish, 0, 0, packet.currencyValue);
        }
        data[packet.type].AddToStats(numAttempts, numSuccesses);
    }

    // for currency
    public void AddStatistic(PacketType type, Sprite icon, string name, string spanishName, int quantity, int value) {
        // Each type may be added only once, since Dictionary.Add throws for a key already present;
        // UpdateStatistic checks ContainsKey before calling here.
        GameObject statObj = Instantiate(statisticPrefab);
        Statistic statistic = statObj.GetComponent<Statistic>();
        statistic.Initialize(icon, name, spanishName, quantity, value);
		// Passing false to SetParent keeps the prefab's local layout values instead of preserving
		// its world position.
		statObj.transform.SetParent(currencyStatsContainer.transform, false);
		// Put the object into a dictionary
        data.Add(type, statistic);
    }

    // for malware
    public void AddStatistic(PacketType type, Sprite icon, string name, string spanishName, int attempts, int successes, int value) {
        GameObject statObj = Instantiate(statisticPrefab);
        Statistic statistic = statObj.GetComponent<Statistic>();
        statistic.Initialize(icon, name, spanishName, attempts, successes, value);
        statObj.transform.SetParent(malwareStatsContainer.transform, false);
        // Put the object into a dictionary
        data.Add(type, statistic);
    }

    public void ClearAllStats() {
        if (data == null) return;
        foreach (Statistic stat in data.Values) {
            // Rows are removed from the scene, and then the dictionary is emptied so no entry
            // still refers to them.
            Destroy(stat.gameObject);
        }
        data.Clear();
    }

    /// <summary>
    /// Sums totalValue over currency and malware rows alike, where a malware row counts successes
    /// times its unit value. Unlike the null-checked methods, this needs data to exist.
    /// </summary>
    public int GetTotal() {
        int total = 0;
        foreach (Statistic stat in data.Values) {
            total += stat.totalValue;
        }
        return total;
    }

    public void SummarizeResult(string headerText, bool isLastTurn) {
        this.headerText.text = headerText;
        int numCurrencyStats = 0;
        int numMalwareStats = 0;
        int total = GetTotal();
        // Hide empty categories, and count the non-empty ones
        foreach (Statistic statistic in data.Values) {
            // Any row whose type is not Currency is counted as malware.
            if (statistic.type == StatisticType.Currency)
                numCurrencyStats++;
            else
                numMalwareStats++;
        }
        if (numCurrencyStats == 0) currencyStatsContainer.SetActive(false);
        else currencyStatsContainer.SetActive(true);
        if (numMalwareStats == 0) malwareStatsContainer.SetActive(false);
        else malwareStatsContainer.SetActive(true);
        // A loss shows its magnitude in the current culture's currency format with no decimals, so
        // -1500 appears as a loss of 1,500 in dark red.
        if (total < 0) {
            if (Settings.instance.languageIsEnglish)
                resultSummaryText.text = "Total loss: " + Mathf.Abs(total).ToString("C0");
            else
                resultSummaryText.text = "Pérdida total: " + Mathf.Abs(total).ToString("C0");
            resultSummaryText.color = GameManager.darkRed;
        } else if (total > 0) {
            if (Settings.instance.languageIsEnglish)
                resultSummaryText.text = "Total profit: " + total.ToString("C0");
            else
                resultSummaryText.text = "Ganancia total: " + total.ToString("C0");
            resultSummaryText.color = GameManager.darkGreen;
        } else {
            if (Settings.instance.languageIsEnglish)
                resultSummaryText.text = "Breakeven -- no profit or loss";
            else
                resultSummaryText.text = "Empate – sin ganancia ni pérdida";
            resultSummaryText.color = Color.black;
        }
        if (isLastTurn) {
            // Stars are settled only on the last turn. The display then shows what
            // Player.levelStars holds for this level after UpdateLevelStarStatus, which is read
            // back rather than taken from starLevel.
            StarLevel starLevel = DetermineStarsForLevel(SceneManager.GetActiveScene().name, total);
            int currentLevel = GameManager.instance.GetLevelNumber();
            Player.UpdateLevelStarStatus(currentLevel, starLevel);
            starsContainer.SetAwardDisplay(Player.levelStars[currentLevel]);
            starsContainer.SetWindowActive(true);
        }
    }

    /// <summary>
    /// Scores a level by points. It gives one point for any profit and one more for each threshold
    /// from 2,000, doubling up to 512,000, that the total reaches. For each of four malware types
    /// it adds the blocked attempts, meaning attempts minus successes, clamped to 0 through 10. A
    /// profit of 5,000 earns 1 + 2 = 3, and 6 blocked worm attacks bring that to 9, which is
    /// Bronze.
    /// </summary>
    public StarLevel DetermineStarsForLevel(string levelName, int totalProfitOrLoss) {
        int pointValue = 0;
        // assign points for profitability (1 star if profitable)
        if (totalProfitOrLoss > 0)
            pointValue++;
        // assign *additional* points for high profitability (+1 point for each doubling of profits from $2k upward)
        for (int i = 1; i < 10; i++) {
            // The thresholds are 2^i * 1000 for i from 1 to 9; rounding turns the float from
            // Mathf.Pow into an exact integer for the comparison.
            if (totalProfitOrLoss >= Mathf.RoundToInt(Mathf.Pow(2, i) * 1000)) {
                pointValue++;
            }
        }
        // assign points for avoiding malware
        Statistic malwareStat;
        if (data.ContainsKey(PacketType.HACKER)) {
            malwareStat = data[PacketType.HACKER];
            // The clamp keeps more successes than attempts from taking points away and caps each
            // malware type at 10 points.
            pointValue += Mathf.Clamp(malwareStat.numAttempts - malwareStat.numSuccesses, 0, 10);
        }
        if (data.ContainsKey(PacketType.WORM)) {
            malwareStat = data[PacketType.WORM];
            pointValue += Mathf.Clamp(malwareStat.numAttempts - malwareStat.numSuccesses, 0, 10);
        }
        if (data.ContainsKey(PacketType.TROJAN)) {
            malwareStat = data[PacketType.TROJAN];
            pointValue += Mathf.Clamp(malwareStat.numAttempts - malwareStat.numSuccesses, 0, 10);
        }
        if (data.ContainsKey(PacketType.RANSOMWARE)) {
            malwareStat = data[PacketType.RANSOMWARE];
            pointValue += Mathf.Clamp(malwareStat.numAttempts - malwareStat.numSuccesses, 0, 10);
        }
        // Up to 5 points gives no star, 6 to 15 gives Bronze, 16 to 25 gives Silver, and 26 or
        // more gives Gold; the most that can be reached is 1 + 9 + 40 = 50.
        if (pointValue <= 5) {
            return StarLevel.NULL;
        } else if (pointValue <= 15) {
            return StarLevel.BRONZE;
        } else if (pointValue <= 25) {
            return StarLevel.SILVER;
        } else {
            return StarLevel.GOLD;
        }
    }

}
