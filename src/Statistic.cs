/*
 * Holds one row of the statistics table, either a currency packet kind or a malware kind, and
 * draws it into Unity UI text fields. One of the two public Initialize overloads sets the kind,
 * shows the columns that kind uses and hides the others. AddToStats then adds deltas through
 * SetStats, which recomputes the total value and redraws. UpdateText writes every column, hidden
 * ones included, and picks the name by the language setting at the moment it runs.
 */
using UnityEngine;
using UnityEngine.UI;

public class Statistic : MonoBehaviour {
    public StatisticType type;
    public Image icon;
	public Text nameText;
    public Text quantityText; // for currency!!!
    public Text valueText;
    public Text attemptsText; // for malware!!!
    public Text successesText;
    public Text percentageText;

    public string statName { get; set; }
    public string statNameSpanish { get; set; }
    public int quantity { get; set; } // currency only
    public int baseUnitValue { get; set; } // the latest packet's for currency, as corrupted packets differ in value
    public int totalValue { get; set;  } // value of multiple packets (the sum of each one's unit value for currency)
    public int numAttempts { get; set; } // malware only
    public int numSuccesses { get; set; } // malware only
    public float percentage { get; set; } // malware only

    /// <summary>
    /// Shared setup for both kinds; it sets no type, counts or totalValue, which the public
    /// overloads fill in after calling it.
    /// </summary>
    private void Initialize(Sprite icon, string name, string spanishName, int baseUnitValue) {
        this.icon.sprite = icon;
        this.statName = name;
        this.baseUnitValue = baseUnitValue;
        this.statNameSpanish = spanishName;
    }
    
    // currency
    public void Initialize(Sprite icon, string name, string spanishName, int quantity, int baseUnitValue) {
        Initialize(icon, name, spanishName, baseUnitValue);
        this.quantity = quantity;
        totalValue = this.quantity * this.baseUnitValue;
        type = StatisticType.Currency;
        quantityText.gameObject.SetActive(true);
        attemptsText.gameObject.SetActive(false);
        successesText.gameObject.SetActive(false);
        percentageText.gameObject.SetActive(false);
        UpdateText();
    }
    // malware
    public void Initialize(Sprite icon, string name, string spanishName, int numAttempts, int numSuccesses, int baseUnitValue) {
        Initialize(icon, name, spanishName, baseUnitValue);
        this.numAttempts = numAttempts;
        this.numSuccesses = numSuccesses;
        // Malware value counts only successes: 4 attempts with 3 successes at a unit value of 200
        // gives 600.
        totalValue = this.numSuccesses * this.baseUnitValue;
        type = StatisticType.Malware;
        quantityText.gameObject.SetActive(false);
        attemptsText.gameObject.SetActive(true);
        successesText.gameObject.SetActive(true);
        percentageText.gameObject.SetActive(true);
        UpdateText();
    }

    public void AddToStats(int quantity) {
        SetStats(this.quantity + quantity);
    }

    public void AddToStats(int numAttempts, int numSuccesses) {
        SetStats(this.numAttempts + numAttempts, this.numSuccesses + numSuccesses);
    }

    public void SetStats(int quantity) {
        // Only the change in quantity is valued at the current baseUnitValue, so units counted
        // earlier keep their old value: 3 units at 100 make 300, then with baseUnitValue 50,
        // adding 2 gives 300 + 2 * 50 = 400.
        this.totalValue += (quantity - this.quantity) * baseUnitValue;
        this.quantity = quantity;
        UpdateText();
    }
    
    public void SetStats(int numAttempts, int numSuccesses) {
        this.numAttempts = numAttempts;
        this.numSuccesses = numSuccesses;
        // With zero attempts this division gives no finite number, and UpdateText shows N/A in
        // that case instead of the percentage.
        this.percentage = ((float)numSuccesses / numAttempts) * 100f;
        this.totalValue = this.numSuccesses * baseUnitValue;
        UpdateText();
    }

    public void UpdateText() {
        // set name text
        if (Settings.instance.languageIsEnglish) {
            nameText.text = statName;
        } else {
            nameText.text = statNameSpanish;
        }
        // set currency data text
        quantityText.text = quantity.ToString();
        // Color follows the sign of totalValue while the text shows only its magnitude, so -250 is
        // drawn as $250 in dark red.
        if (totalValue == 0) {
            valueText.color = GameManager.textGray;
        } else if (totalValue > 0) {
            valueText.color = GameManager.darkGreen;
        } else {
            valueText.color = GameManager.darkRed;
        }
        valueText.text = "$" + Mathf.Abs(totalValue).ToString();
        // set malware data text
        attemptsText.text = numAttempts.ToString();
        successesText.text = numSuccesses.ToString();
        if (numAttempts == 0)
            percentageText.text = "N/A";
        else
            percentageText.text = percentage.ToString("F1") + "%";
    }
}
