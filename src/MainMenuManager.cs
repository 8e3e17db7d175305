using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The main menu's own labels. Settings calls SetEnglishText or SetSpanishText on a language change.
/// </summary>
public class MainMenuManager : MonoBehaviour
{
	public static MainMenuManager instance;

	public Text titleText;
	public Text languageText;

	void Awake()
	{
		// Each load of the main menu replaces the destroyed instance of the last one.
		instance = this;
	}

	void Start()
	{
		if (Settings.instance.languageIsEnglish)
		{
			SetEnglishText();
		}
		else
		{
			SetSpanishText();
		}
	}

	public void SetEnglishText()
	{
		titleText.text = "Main Menu";
		languageText.text = "Language";
	}

	public void SetSpanishText()
	{
		titleText.text = "Menú principal";
		languageText.text = "Idioma";
	}
}
