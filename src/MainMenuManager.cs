using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// The main menu's own labels and its Play button. Settings calls SetEnglishText or SetSpanishText on a
/// language change.
/// </summary>
public class MainMenuManager : MonoBehaviour
{
	public static MainMenuManager instance;

	public Text titleText;
	public Text languageText;
	public Text playText;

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
		playText.text = "Play";
	}

	public void SetSpanishText()
	{
		titleText.text = "Menú principal";
		languageText.text = "Idioma";
		playText.text = "Jugar";
	}

	// The Play button's listener: starts the level.
	public void PlayGame()
	{
		SceneManager.LoadSceneAsync("Level1");
	}
}
