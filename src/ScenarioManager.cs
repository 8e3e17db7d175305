using System;
using System.Collections.Generic;
using Containers;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// Shows the scenarios of the xml data in the scenario panel: the title, the pages one at a time
/// and, on the last page, one button per choice, whose effects run when it is clicked.
/// </summary>
public class ScenarioManager : MonoBehaviour
{
	public static ScenarioManager instance;

	public GameObject scenarioPanel;
	public Text titleText;
	public Text bodyText;
	public Button nextButton;
	public GameObject buttonContainer;
	public GameObject buttonPrefab;

	private Dictionary<int, Scenario> scenarios;

	// The IDs LoadRandomScenario may still pick.
	private List<int> randomScenarioIDs;

	private List<string> pages;
	private List<ScenarioButton> buttons;
	private int pageIndex;

	// The buttons made for the panel as it is now; they go when it changes.
	private List<GameObject> buttonObjects = new List<GameObject>();

	void Awake()
	{
		instance = this;
		nextButton.onClick.AddListener(ShowNextPage);
	}

	/// <summary>
	/// Reads every scenario and opens the introduction, which is left out of the random ones.
	/// </summary>
	public void Initialize()
	{
		// XML builds the scenarios through instance, so it must be this one first.
		instance = this;
		scenarios = XML.ParseScenarioXML();

		randomScenarioIDs = new List<int>(scenarios.Keys);
		randomScenarioIDs.Remove((int)ScenarioType.Introduction);

		LoadScenario((int)ScenarioType.Introduction);
	}

	/// <summary>
	/// The language is chosen here, so a change while the scenario shows applies to the next one.
	/// </summary>
	public void LoadScenario(int id)
	{
		Scenario scenario = scenarios[id];
		Text nextLabel = nextButton.GetComponentInChildren<Text>(true);

		if (Settings.instance.languageIsEnglish)
		{
			titleText.text = scenario.titleEnglish;
			pages = scenario.pagesEnglish;
			buttons = scenario.buttonsEnglish;
			nextLabel.text = "Next";
		}
		else
		{
			titleText.text = scenario.titleSpanish;
			pages = scenario.pagesSpanish;
			buttons = scenario.buttonsSpanish;
			nextLabel.text = "Siguiente";
		}

		pageIndex = 0;
		scenarioPanel.SetActive(true);
		ShowPage();
	}

	public void RemoveScenario(int id)
	{
		randomScenarioIDs.Remove(id);
	}

	public void LoadRandomScenario()
	{
		if (randomScenarioIDs.Count == 0)
		{
			return;
		}

		// Range with int arguments excludes the maximum, so every index can be picked.
		LoadScenario(randomScenarioIDs[UnityEngine.Random.Range(0, randomScenarioIDs.Count)]);
	}

	/// <summary>
	/// One button per button text, with its response or null. XML calls this once per scenario
	/// and language.
	/// </summary>
	public List<ScenarioButton> CreateScenarioButtons(Dictionary<string, Dictionary<Action<int>, int>> effectsByButtonText,
		Dictionary<string, ScenarioButtonResponse> responsesByButtonText)
	{
		List<ScenarioButton> scenarioButtons = new List<ScenarioButton>();

		foreach (string buttonText in effectsByButtonText.Keys)
		{
			ScenarioButtonResponse response = null;

			if (responsesByButtonText != null && responsesByButtonText.ContainsKey(buttonText))
			{
				response = responsesByButtonText[buttonText];
			}

			scenarioButtons.Add(new ScenarioButton(buttonText, effectsByButtonText[buttonText], response));
		}

		return scenarioButtons;
	}

	public Scenario CreateScenario(string titleEnglish, List<string> pagesEnglish, List<ScenarioButton> buttonsEnglish,
		string titleSpanish, List<string> pagesSpanish, List<ScenarioButton> buttonsSpanish)
	{
		return new Scenario(titleEnglish, pagesEnglish, buttonsEnglish, titleSpanish, pagesSpanish, buttonsSpanish);
	}

	private void ShowPage()
	{
		ClearButtons();
		bodyText.text = pages[pageIndex];

		// The last page trades the next button for the choices.
		bool isLastPage = (pageIndex == pages.Count - 1);
		nextButton.gameObject.SetActive(!isLastPage);

		if (isLastPage)
		{
			foreach (ScenarioButton button in buttons)
			{
				ScenarioButton choice = button;
				CreateButton(choice.text, delegate
				{
					HandleChoice(choice);
				});
			}
		}
	}

	private void ShowNextPage()
	{
		pageIndex++;
		ShowPage();
	}

	private void HandleChoice(ScenarioButton button)
	{
		foreach (KeyValuePair<Action<int>, int> effect in button.effects)
		{
			effect.Key(effect.Value);
		}

		if (button.response == null)
		{
			ClosePanel();
			return;
		}

		ClearButtons();
		titleText.text = button.response.title;
		bodyText.text = button.response.text;
		CreateButton(button.response.buttonText, ClosePanel);
	}

	private void CreateButton(string text, UnityAction onClick)
	{
		GameObject buttonObject = Instantiate(buttonPrefab);
		// Passing false keeps the prefab's local layout under the container.
		buttonObject.transform.SetParent(buttonContainer.transform, false);
		buttonObject.GetComponentInChildren<Text>(true).text = text;
		buttonObject.GetComponent<Button>().onClick.AddListener(onClick);
		buttonObject.SetActive(true);
		buttonObjects.Add(buttonObject);
	}

	private void ClearButtons()
	{
		foreach (GameObject buttonObject in buttonObjects)
		{
			Destroy(buttonObject);
		}

		buttonObjects.Clear();
	}

	private void ClosePanel()
	{
		ClearButtons();
		scenarioPanel.SetActive(false);
	}
}
