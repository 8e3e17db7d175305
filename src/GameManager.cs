/*
 * Runs one level of the game. Start wires the HUD and menu buttons, then Reset sets the singleton,
 * the language, fresh update lists and observer registrations, and enters the Purchasing state. In
 * the Simulation state, and only while not paused, Update advances every registered IUpdatable
 * each frame and counts down a speed-scaled timer that calls Timer.instance.Tick when it runs out.
 * Each assignment to gameState invokes the registered observers; HandleGameStateChanged shows or
 * hides HUD text and panels for that state and, on GameOver, ranks the level total against the
 * stored leaderboard. Help, info and menu share previousPauseState so that closing them restores
 * whichever pause state was active when they opened.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

/// <summary>
/// Manages game state and events throughout the course of the game's execution. Invoked infrequently -- only as often
/// as the game changes states, as well as every frame when running the simulation.
/// </summary>
public class GameManager : MonoBehaviour
{
	#region Custom colors
	public static Color darkGreen	= new Color(
		r: 0,
		g: 128f / 255,
		b: 22f / 255,
		a: Color.green.a);

	/// <summary>
	/// Lowers each channel of pure red by 0.2, so the red channel ends at 0.8 while alpha stays at
	/// Color.red's.
	/// </summary>
	public static Color darkRed		= new Color(
		r: Color.red.r - 0.2f,
		g: Color.red.g - 0.2f,
		b: Color.red.b - 0.2f,
		a: Color.red.a);

	public static Color textGray	= new Color(50f / 255.0f, 50f / 255.0f, 50f / 255.0f, 1.0f);
	public static Color cloudBlue	= new Color(39f / 255.0f, 163f / 255.0f, 222f / 255.0f, 1.0f);
	/// <summary>
	/// All colour channels are zero and alpha is 37/255, about 0.145, so this is a faint
	/// translucent black rather than an opaque gray.
	/// </summary>
	public static Color lightGray	= new Color(0f / 255.0f, 0f / 255.0f, 0f / 255.0f, 37f / 255.0f);
	public static Color purchaseGreen = new Color(36f / 255.0f, 178f / 255.0f, 0f / 255.0f, 1.0f);
	public static Color helpPurple	= new Color(176f / 255.0f, 0f / 255.0f, 204f / 255.0f, 1.0f);
	#endregion

	/// <summary>
	/// Reset assigns this only while it is still null, so the first GameManager to run Reset keeps
	/// the slot; InputController reaches DisplayUI through it.
	/// </summary>
	public static GameManager instance;

	// Manages buying items.
	public Purchasing purchasing;

	// Manages resource generation over a single cycle.
	[SerializeField] StatisticsManager statsOneDay;

	// Manages resource generation over an entire level.
	[SerializeField] StatisticsManager statsAllTime;

	/// <summary>
	/// Multiplies Time.deltaTime when counting updateTimer down, so a larger value makes cycles
	/// tick sooner in real time.
	/// </summary>
	private float currentGameSpeed = 8.0f;
	/// <summary>
	/// The value updateTimer is reset to after each tick: at speed 8, a tick fires every 6 / 8 =
	/// 0.75 real seconds.
	/// </summary>
	private float timeUntilNextCycle = 6.0f;
	private float updateTimer;

	public ReactiveText playerBalanceText;
	public ReactiveText balanceDeltaText;
	public ReactiveText currentCyclesText;
	public ReactiveText cyclesDeltaText;

	public Text currentDayText;
	public string levelName;
	public bool isPaused;

    #region State-Related Variables

    /// <summary>
    /// Backing field for gameState; assign through the property instead, or the observers will not
    /// run.
    /// </summary>
    private State _gameState;

	/// <summary>
	/// Gets and sets the current game state. The get returns the last state that was set.
	/// </summary>
	public State gameState
    {
		get
        {
			return _gameState;
        }
		// Observers are invoked on every assignment, even when the new state equals the old one;
		// the null check covers the period before any observer has been registered.
		set
        {
			_gameState = value;

			if(notifyGameStateObservers != null)
            {
				notifyGameStateObservers(gameState);
            }
        }
    }

    /// <summary>
    /// Recreated empty by Reset. Update walks this list by index on every Simulation frame.
    /// </summary>
    public static List<IUpdatable> updatableObjects;
	/// <summary>
	/// Holds removals queued by HandlePacketDestroyed. They are applied only after Update's loop
	/// over updatableObjects finishes, so the list never shrinks while that loop is walking it.
	/// </summary>
	public static List<IUpdatable> objectsToDestroy;
	/// <summary>
	/// Emptied by ClearAlertMemory each time the Simulation state begins.
	/// </summary>
	private HashSet<string> alertedThisRound;
	/// <summary>
	/// Filled by NeverShowAgain and recreated empty on each Reset.
	/// </summary>
	private HashSet<string> neverShowAlert;
	/// <summary>
	/// Maps a name to its info pages, keyed 0, 1, 2 in the order they were added, which is the
	/// index range Info.Display accepts. It is static and created lazily, so entries added before
	/// Reset are kept.
	/// </summary>
	public static Dictionary<string, Dictionary<int, InfoEntry>> objectInfo;

    #endregion

    #region UI Objects

    [Header("Menu Panels")]
	public GameObject gameOverPanel;
	public GameObject alertPanel;
	public GameObject itemSelectionPanel;

	[Header("Game Over Panel UI")]
	public StarAwardDisplay gameOverStars;
	public Text gameOverTotal;
	public Text gameOverHint;
	public Text gameOverMessage;
	public Text gameOverLeaderboardInputMessage;

	[Header("Info/Alert Boxes")]
	[SerializeField] private Info info;
	private Alert alert;

	/// <summary>
	/// Multicast delegate built up by RegisterGameStateObserver; the gameState setter invokes it.
	/// </summary>
	private System.Action<State> notifyGameStateObservers;
	private bool alertUIHidden;

	[Header("Leaderboard UI")]
	public GameObject leaderboardInputGroup;
	public InputField leaderboardInputField;
	public Button leaderboardConfirmButton;

	[Header("Buttons")]
	public Button helpButton;
	public Button helpHide;
	public Button menuButton;
	public Button resumeGame;
	public Button options;
	public Button optionsHide;
	public Button endGame;

	[Header("Other Panels")]
	public PausePanel menuPanel;
	public GameObject optionsPanel;
	public ObjectInfoPanel objectInfoPanel;

	public AlertManager alertManager;

    #endregion

    #region Scenario data

    private ScenarioManager scenarioManager;
	/// <summary>
	/// The isPaused value saved when help, the menu or an info dialog forces a pause; the matching
	/// close handlers copy it back into isPaused.
	/// </summary>
	private bool previousPauseState;

    #endregion

	/// <summary>
	/// Filled by IsNewLeaderboardEntry with a placeholder inserted at the player's rank.
	/// UpdateNewLeaderboardEntryData later overwrites that slot with the named entry.
	/// </summary>
	private List<LeaderboardEntryData> leaderboardEntryData;

    #region Game Setup

    /// <summary>
    /// Relabels the first Text child of each HUD and shop button. Reset chooses this method or the
    /// Spanish one from Settings.instance.languageIsEnglish.
    /// </summary>
    public void SetLanguageToEnglish()
	{
		menuButton.GetComponentInChildren<Text>().text = "Menu";
		helpButton.GetComponentInChildren<Text>().text = "Tips";
		resumeGame.GetComponentInChildren<Text>().text = "Resume Game";
		options.GetComponentInChildren<Text>().text = "Options";
		endGame.GetComponentInChildren<Text>().text = "End Game";
		purchasing.buttonConfirm.GetComponentInChildren<Text>().text = "Ready!";
		purchasing.shopComputers.GetComponentInChildren<Text>().text = "Computers";
		purchasing.shopNetworking.GetComponentInChildren<Text>().text = "Networking";
		purchasing.shopSoftware.GetComponentInChildren<Text>().text = "Software";
	}

	public void SetLanguageToSpanish()
	{
		menuButton.GetComponentInChildren<Text>().text = "Menú";
		helpButton.GetComponentInChildren<Text>().text = "Consejos";
		resumeGame.GetComponentInChildren<Text>().text = "Jugar";
		options.GetComponentInChildren<Text>().text = "Opciones";
		endGame.GetComponentInChildren<Text>().text = "Finalizar juego";
		purchasing.buttonConfirm.GetComponentInChildren<Text>().text = "¡Listo!";
		purchasing.shopComputers.GetComponentInChildren<Text>().text = "Computadoras";
		purchasing.shopNetworking.GetComponentInChildren<Text>().text = "Redes";
		purchasing.shopSoftware.GetComponentInChildren<Text>().text = "Software";
	}

	/// <summary>
	/// Each listener that opens an overlay saves isPaused before forcing a pause. If the game was
	/// already paused, closing the overlay therefore leaves it paused instead of resuming it.
	/// </summary>
	void Start()
	{
		scenarioManager = GetComponent<ScenarioManager>();

		helpButton.onClick.AddListener(delegate
		{
			previousPauseState = isPaused;
			
			objectInfoPanel.gameObject.SetActive(true);
			isPaused = true;
		});

		helpHide.onClick.AddListener(delegate
		{
			isPaused = previousPauseState;
		});

		// Restores the pause state saved by the help button or by DisplayMoreInfo.
		info.confirmButton.onClick.AddListener(delegate
		{
			isPaused = previousPauseState;
		});

		menuButton.onClick.AddListener(delegate
		{
			previousPauseState = isPaused;
			isPaused = true;
			menuPanel.gameObject.SetActive(true);
		});

		options.onClick.AddListener(delegate
		{
			optionsPanel.gameObject.SetActive(true);
		});

		optionsHide.onClick.AddListener(delegate
		{
			optionsPanel.gameObject.SetActive(false);
		});

		resumeGame.onClick.AddListener(delegate
		{
			isPaused = previousPauseState;
			optionsPanel.gameObject.SetActive(false);
			menuPanel.gameObject.SetActive(false);
		});

		// Cleans up before the scene load so that static Player observers and the inventory do not
		// carry over into the main menu.
		endGame.onClick.AddListener(delegate
		{
			GameOverCleanup();
			SceneManager.LoadSceneAsync("MainMenu");
		});

		Reset();
	}

	/// <summary>
	/// An early return while paused also freezes the cycle countdown, so no ticks build up during a
	/// pause.
	/// </summary>
	void Update()
	{
		if (isPaused) 
		{
			return;
		}

		if (gameState == State.Simulation)
		{
			// Example: with speed 8 and a 60 fps frame (about 0.0167 s), about 0.133 is taken from
			// the 6.0 budget, so a tick arrives after about 45 frames.
			updateTimer -= Time.deltaTime * currentGameSpeed;

			// Update all managed objects.
			for (int i = 0; i < updatableObjects.Count; i++)
			{
				// Objects get raw Time.deltaTime, not multiplied by currentGameSpeed; only the
				// cycle countdown is scaled.
				updatableObjects[i].Update(Time.deltaTime);
			}

			// Tick the simulation forward.
			if (updateTimer <= 0.0f)
			{
				Timer.instance.Tick();
				// Any overshoot below zero is dropped, so each cycle restarts from the full
				// interval.
				updateTimer = timeUntilNextCycle;
			}

			// Deferred removal: packets destroyed during the loop above are unlinked only now.
			foreach (IUpdatable updatable in objectsToDestroy)
			{
				updatableObjects.Remove(updatable);
			}

			objectsToDestroy.Clear();
		}
	}

	/// <summary>
	/// The order matters. The lists are built and the state observer is registered before gameState
	/// is assigned, so the Purchasing setup runs for the first state. The Timer observers are
	/// attached before Timer.instance.Initialize, so they are in place for any notification
	/// Initialize raises.
	/// </summary>
	private void Reset()
	{
		if (instance == null)
		{
			instance = this;
		}

		levelName = SceneManager.GetActiveScene().name;
		Camera.main.backgroundColor = Settings.instance.bgColor;

        if (Settings.instance.languageIsEnglish)
        {
			SetLanguageToEnglish();
        }
		else
        {
			SetLanguageToSpanish();
        }

		// A PacketGenerator is constructed only when none exists yet.
		if (PacketGenerator.instance == null)
		{
			new PacketGenerator();
		}
			
		purchasing.Reset();

		updatableObjects = new List<IUpdatable>();
		objectsToDestroy = new List<IUpdatable>();
		neverShowAlert = new HashSet<string>();
		alertedThisRound = new HashSet<string>();
		updateTimer = timeUntilNextCycle;

		RegisterGameStateObserver(HandleGameStateChanged);
		gameState = State.Purchasing;

		statsAllTime.Initialize();
		statsOneDay.Initialize();

		InitializePlayer();

		Timer.instance.RegisterDayObserver(HandleDayChanged);
		Timer.instance.RegisterCycleObserver(HandleCyclesChanged);
		Timer.instance.Initialize(Settings.instance.totalNumberOfDays, Settings.instance.baseCycles);

		scenarioManager.Initialize();
	}

	/// <summary>
	/// Registers the balance observer before Initialize(0), so a notification raised while setting
	/// the starting balance can reach the HUD.
	/// </summary>
	public void InitializePlayer()
	{
		Player.RegisterBalanceObserver(HandlePlayerBalanceChanged);
		Player.Initialize( 0 );
	}

    #endregion

    #region GUI Controls

    public void DisplayUI(IPurchasable item)
	{
		itemSelectionPanel.GetComponent<SelectionManager>().SetSelectionData(item);
		itemSelectionPanel.SetActive(true);
	}

	public void DisplayUI(ITransmittable threat)
	{
		itemSelectionPanel.GetComponent<SelectionManager>().SetSelectionData(threat);
		itemSelectionPanel.SetActive(true);
	}

	/// <summary>
	/// Both trackers receive the same update. The per-day tracker is cleared at every Purchasing
	/// state, while the all-time one keeps the level total.
	/// </summary>
	public void AddToStats(Packet packet, int quantity)
	{
		statsOneDay.UpdateStatistic(packet, quantity);
		statsAllTime.UpdateStatistic(packet, quantity);
	}

	public void AddToStats(Packet packet, int numAttempts, int numSuccesses)
	{
		statsOneDay.UpdateStatistic(packet, numAttempts, numSuccesses);
		statsAllTime.UpdateStatistic(packet, numAttempts, numSuccesses);
	}

	/// <summary>
	/// Keys each new page with the current page count, so the keys stay contiguous. Example: three
	/// calls with the same name store pages 0, 1 and 2.
	/// </summary>
	public static void AddInfoEntry(string name, InfoEntry infoEntry)
	{
		if (objectInfo == null)
		{
			objectInfo = new Dictionary<string, Dictionary<int, InfoEntry>>();
		}

		if (!objectInfo.ContainsKey(name))
		{
			objectInfo.Add(name, new Dictionary<int, InfoEntry>());
			objectInfo[name].Add(0, infoEntry);
		}
		else
		{
			objectInfo[name].Add(objectInfo[name].Count, infoEntry);
		}
	}

	private void ClearAlertMemory()
	{
		alertedThisRound.Clear();
	}

	public void DisplayAlert(AlertType alertType, string objectType, string title, string body)
	{
		alertManager.CreateAlert(alertType, body, title);
	}

	public void RestoreUIFromAlert()
	{
		if (alertUIHidden)
		{
			itemSelectionPanel.SetActive(true);
		}
	}

	/// <summary>
	/// An unknown name only logs a warning and leaves the pause state alone. A known name loads the
	/// pages and pauses, and Info's confirm button later restores the saved state.
	/// </summary>
	public void DisplayMoreInfo(string name)
	{
		if (objectInfo == null)
		{
			objectInfo = new Dictionary<string, Dictionary<int, InfoEntry>>();
		}

		if (!objectInfo.ContainsKey(name))
		{
			Debug.LogWarning("No info given for " + name);
		}
		else
		{
			info.LoadPages(objectInfo[name]);
			previousPauseState = isPaused;
			isPaused = true;
		}
	}

	/// <summary>
	/// Held in a HashSet, so adding the same type twice has no further effect.
	/// </summary>
	public void NeverShowAgain(string type)
	{
		neverShowAlert.Add(type);
	}

	public int GetUpdatableObjectCount()
	{
		return updatableObjects.Count;
	}

	/// <summary>
	/// A change is applied only if the result stays above zero, and a rejected change is dropped
	/// rather than clamped. Example: with 3 cycles, -2 leaves 1, but -3 leaves the count at 3.
	/// </summary>
	public void ModifyCycles(int cyclesDelta)
	{
		if (Timer.instance.cycles + cyclesDelta > 0)
		{
			Timer.instance.cycles += cyclesDelta;
		}
	}

	/// <summary>
	/// Player.bonusCycles changes even when ModifyCycles rejects the cycle change; HandleDayChanged
	/// sets it back to zero each day.
	/// </summary>
	public void ModifyBonusCycles(int cyclesDelta)
	{
		Player.bonusCycles += cyclesDelta;
		ModifyCycles(cyclesDelta);
	}

    #endregion

    #region Event handlers

    private void HandleCyclesChanged(int cycles, int changedByAmount)
	{
		currentCyclesText.normalColor = cloudBlue;

		string cyclesText = "";

		if (changedByAmount < 0)
		{
			cyclesText += "- ";
		}
		else if (changedByAmount > 0)
		{
			cyclesText += "+ ";
		}

		cyclesText += Mathf.Abs(changedByAmount).ToString("N0");

		// The sign of the change picks the animation; a zero change just sets the text. The total
		// is shown with N0 grouping, e.g. 12345 becomes "12,345" in an en-US culture.
		if (changedByAmount < 0)
		{
			currentCyclesText.NegativeReaction(cycles.ToString("N0"));
		}
		else if (changedByAmount > 0)
		{
			currentCyclesText.PositiveReaction(cycles.ToString("N0"));
		}
		else
		{
			currentCyclesText.text = cycles.ToString("N0");
		}
	}

	public void HandleDayChanged(int day)
	{
		// Bonus cycles last only until the next day begins.
		Player.bonusCycles = 0;

		if (Settings.instance.languageIsEnglish)
		{
			currentDayText.text = "Day " + day.ToString();
		}
		else
		{
			currentDayText.text = "Día " + day.ToString();
		}
	}

	/// <summary>
	/// Formats the absolute value with C0 and adds the minus sign by hand. Example, in a US-dollar
	/// culture: balance -250 changed by -50 shows "-$250" in darkRed with the negative reaction,
	/// and the delta "- $50". A zero change still builds "+ $0" but only fades the delta text.
	/// </summary>
	private void HandlePlayerBalanceChanged(int balance, int changedByAmount)
	{
		string text = "";
		string changedByText = "";

		if (balance < 0)
		{
			text += "-";
			playerBalanceText.normalColor = darkRed;
		}
		else
		{
			playerBalanceText.normalColor = darkGreen;
		}

		text += Mathf.Abs(balance).ToString("C0");

		if (changedByAmount < 0)
		{
			changedByText += "- ";
		}
		else
		{
			changedByText += "+ ";
		}

		changedByText += Mathf.Abs(changedByAmount).ToString("C0");

		if (changedByAmount > 0)
		{
			playerBalanceText.PositiveReaction(text);
			balanceDeltaText.PositiveAppearAndFade(changedByText);
		}
		else if (changedByAmount < 0)
		{
			playerBalanceText.NegativeReaction(text);
			balanceDeltaText.NegativeAppearAndFade(changedByText);
		}
		else
		{
			playerBalanceText.text = text;
			balanceDeltaText.Fade();
		}
	}

	private void HandleGameStateChanged(State currentState)
	{
		// Hides all HUD text first, so each case re-enables only what its state shows. Summary and
		// GameOver enable none of it.
		HideAllText();

		switch (currentState)
		{
			case State.ThreatInformation:
				currentDayText.enabled = true;
				break;
			case State.Purchasing:
				currentDayText.enabled = true;
				currentCyclesText.enabled = true;
				playerBalanceText.enabled = true;

				purchasing.SetWindowActive(true);

				// The per-day statistics are wiped at the start of each Purchasing phase, before
				// the next simulation adds to them.
				statsOneDay.ClearAllStats();
				statsOneDay.SetWindowActive(false);
				statsAllTime.SetWindowActive(false);

				purchasing.InitializeBandwidth();

				break;

			case State.Simulation:
				ClearAlertMemory();

				currentDayText.enabled = true;
				playerBalanceText.enabled = true;
				currentCyclesText.enabled = true;

				// Entering Simulation always clears the pause, whatever was saved earlier.
				isPaused = false;

				Timer.instance.StartSimulation();

				break;

			case State.Summary:
				if (Settings.instance.languageIsEnglish)
				{
					statsOneDay.SummarizeResult("Day " + Timer.instance.day + " Summary", false);
					statsAllTime.SummarizeResult("Overall Summary", true);
				}
				else
				{
					statsOneDay.SummarizeResult("Resumen del Día " + Timer.instance.day, false);
					statsAllTime.SummarizeResult("Resumen general", true);
				}
				
				itemSelectionPanel.SetActive(false);

				if (Settings.instance.languageIsEnglish)
				{
					statsOneDay.SetLanguageToEnglish(true);
				}
				else
				{
					statsOneDay.SetLanguageToSpanish(true);
				}
				
				statsOneDay.SetWindowActive(true);

				break;

			case State.GameOver:
				SetGameOver();

				int entryRank = IsNewLeaderboardEntry();

				// Ranks 0 through 9 are the top ten, and -1 means the total did not place. Only a
				// placing total waits for a name; otherwise the transition starts after 10
				// seconds.
				if (entryRank >= 0 && entryRank < 10)
                {
					leaderboardInputGroup.SetActive(true);

					leaderboardConfirmButton.onClick.AddListener(delegate
					{
						leaderboardConfirmButton.gameObject.SetActive(false);
						leaderboardInputGroup.SetActive(false);
						this.UpdateNewLeaderboardEntryData(entryRank);
					});
				}
				else
                {
					leaderboardInputGroup.SetActive(false);
					StartCoroutine(Timer.instance.TransitionFromGameOver(10.0f));
				}

				break;

			default:
				break;
		}
	}

	/// <summary>
	/// The parsed list is sorted and then reversed, and the scan below treats it as highest
	/// earnings first. A total below every stored entry is appended at the first free slot. A total
	/// equal to an entry goes after all equal entries. A higher total is inserted before the first
	/// smaller one. Example: earnings [500, 300, 300, 100] with a total of 300 gives an insertion
	/// at index 3.
	/// </summary>
	public int IsNewLeaderboardEntry()
    {
		leaderboardEntryData = XML.ParseXML();

		// When nothing was parsed, a rank inside the top ten is returned without building a list;
		// UpdateNewLeaderboardEntryData then starts a new one.
		if (leaderboardEntryData == null)
		{
			return 1;
		}

		leaderboardEntryData.Sort();
		leaderboardEntryData.Reverse();

		for (int i = 0; i < 10; i++)
		{
			if (i >= leaderboardEntryData.Count)
            {
				leaderboardEntryData.Add(new LeaderboardEntryData(i, "", statsAllTime.GetTotal(), StarLevel.NULL));
				return i;
			}
			else if (leaderboardEntryData[i].earnings == statsAllTime.GetTotal())
            {
				i++;

				// A tie at the tenth slot falls outside the top ten, so an equal total does not
				// displace the entries already there.
				if (i == 10)
                {
					return -1;
				}

				while (i < 10 && i < leaderboardEntryData.Count && leaderboardEntryData[i].earnings == statsAllTime.GetTotal())
                {
					i++;
				}

				leaderboardEntryData.Insert(i, new LeaderboardEntryData(i, "", statsAllTime.GetTotal(), StarLevel.NULL));
				return i;
			}
			else if (leaderboardEntryData[i].earnings < statsAllTime.GetTotal())
			{
				leaderboardEntryData.Insert(i, new LeaderboardEntryData(i, "", statsAllTime.GetTotal(), StarLevel.NULL));
				return i;
			}
        }

		return -1;
    }

	/// <summary>
	/// Overwrites the placeholder at the given rank with the trimmed name, or "&lt;not entered&gt;"
	/// when the name is blank, plus the stars for this level. It then writes every entry to XML and
	/// starts a 3-second transition.
	/// </summary>
	public void UpdateNewLeaderboardEntryData(int rank)
    {
		int total = statsAllTime.GetTotal();
		string inputName = leaderboardInputField.text.Trim();

		if (inputName.Length == 0)
        {
			inputName = "<not entered>";
        }

		if (leaderboardEntryData != null)
		{
			leaderboardEntryData[rank] = new LeaderboardEntryData(rank, inputName, total, statsAllTime.DetermineStarsForLevel(levelName, total));
		}
		else
        {
			leaderboardEntryData = new List<LeaderboardEntryData>();
			leaderboardEntryData.Add(new LeaderboardEntryData(rank, inputName, total, statsAllTime.DetermineStarsForLevel(levelName, total)));
		}

		Dictionary<int, LeaderboardEntryData> levels = new Dictionary<int, LeaderboardEntryData>();

		for (int i = 0; i < leaderboardEntryData.Count; i++)
        {
			// The XML keys are 1-based positions, so list index 0 is written as key 1.
			levels.Add(i + 1, leaderboardEntryData[i]);
		}

		XML.WriteToXML(levels);

		StartCoroutine(Timer.instance.TransitionFromGameOver(3.0f));
	}

	public int GetLevelNumber()
    {
		return 1;
    }

	/// <summary>
	/// Shared by the End Game button and SetGameOver, so both paths unregister the balance
	/// observers and reset the inventory, the playing field and the menu.
	/// </summary>
	public void GameOverCleanup()
    {
		Player.UnregisterAllBalanceObservers();
		Inventory.Reset();
		PlayingField.instance.Reset();
		menuPanel.GameOverCleanup();
	}

	/// <summary>
	/// The colour and wording follow the sign of the level total. Example: -120 shows "Total loss"
	/// in darkRed, and 0 shows the breakeven text in black.
	/// </summary>
	public void SetGameOver()
	{
		statsOneDay.SetWindowActive(false);
		statsAllTime.SetWindowActive(false);

		gameOverPanel.SetActive(true);

		GameOverCleanup();

		int overall = statsAllTime.GetTotal();

		if (overall < 0)
		{
            if (Settings.instance.languageIsEnglish)
            {
				gameOverTotal.text = "Total loss: " + Mathf.Abs(overall).ToString("C0");
            }
			else
            {
				gameOverTotal.text = "Pérdida total: " + Mathf.Abs(overall).ToString("C0");
			}
			
			gameOverTotal.color = darkRed;
        }
		else if (overall > 0)
        {
            if (Settings.instance.languageIsEnglish)
            {
				gameOverTotal.text = "Total profit: " + overall.ToString("C0");
            }
			else
            {
				gameOverTotal.text = "Ganancia total: " + overall.ToString("C0");
			}

            gameOverTotal.color = darkGreen;
        }
        else
        {
            if (Settings.instance.languageIsEnglish)
            {
				gameOverTotal.text = "Breakeven -- no profit or loss";
            }
			else
            {
				gameOverTotal.text = "Empate – sin ganancia ni pérdida";
			}

			gameOverTotal.color = Color.black;
        }

		if (Settings.instance.languageIsEnglish)
        {
			gameOverMessage.text = "Game Over";
			gameOverLeaderboardInputMessage.text = "(Limit of 10 characters)";
			leaderboardConfirmButton.GetComponentInChildren<Text>().text = "Done!";
		}
		else
        {
			gameOverMessage.text = "Juego terminado (Game Over)";
			gameOverLeaderboardInputMessage.text = "(Límite de 10 caracteres)";
			leaderboardConfirmButton.GetComponentInChildren<Text>().text = "¡Bueno!";
		}

		StarLevel awardedStars = statsAllTime.DetermineStarsForLevel(levelName, overall);

		gameOverStars.SetAwardDisplay(awardedStars);

		// Relies on StarLevel's numeric order: BRONZE and any value above it get the praise hint,
		// and lower values get the advice hint.
		if (awardedStars >= StarLevel.BRONZE)
        {
            if (Settings.instance.languageIsEnglish)
			{
				gameOverHint.text = "Great job! You truly are a Packet Protector!";
			}
			else
            {
				gameOverHint.text = "¡Buen trabajo! ¡Eres un verdadero Protector de paquetes!";
			}
			
			gameOverHint.gameObject.SetActive(true);
        }
		else
        {
            if (Settings.instance.languageIsEnglish)
			{
				gameOverHint.text = "Remember to secure your network and buy more computers when you can afford them!";
			}
			else
            {
				gameOverHint.text = "Recuerda asegurar tu red y comprar más computadoras cuando tengas fondos.";
			}

			gameOverHint.gameObject.SetActive(true);
		}
	}

	/// <summary>
	/// Swaps which statistics window is visible, using the day window's activeSelf as the toggle,
	/// and relabels the incoming window before showing it.
	/// </summary>
	public void SwitchStatsView()
	{
		if (statsOneDay.gameObject.activeSelf == true)
		{
			statsOneDay.SetWindowActive(false);

			if (Settings.instance.languageIsEnglish)
			{
				statsAllTime.SetLanguageToEnglish(false);
			}
			else
			{
				statsAllTime.SetLanguageToSpanish(false);
			}
			
			statsAllTime.SetWindowActive(true);
		}
		else
		{
			statsAllTime.SetWindowActive(false);

			if (Settings.instance.languageIsEnglish)
			{
				statsOneDay.SetLanguageToEnglish(true);
			}
			else
			{
				statsOneDay.SetLanguageToSpanish(true);
			}
			
			statsOneDay.SetWindowActive(true);
		}
	}

	/// <summary>
	/// Removal from updatableObjects waits until the end of the current Update, so a packet may
	/// call this from its own update without shifting the loop's indices.
	/// </summary>
	public void HandlePacketDestroyed(Packet packet)
	{
		GameObject.Destroy(packet.gameObject);		// The actual destruction of the object in the simulation.
		objectsToDestroy.Add(packet);				// The logical destruction of the object in the simulation.
	}

	private void HideAllText()
	{
        playerBalanceText.enabled = false;
        currentCyclesText.enabled = false;
        currentDayText.enabled = false;
	}

	#endregion

	#region Observer Methods

	/// <summary>
	/// Delegates are combined with +=, so each callback runs in the order it was registered, and a
	/// callback added twice runs twice.
	/// </summary>
	public void RegisterGameStateObserver(System.Action<State> callback)
	{
		notifyGameStateObservers += callback;
	}

	#endregion

	#region Resource Generation

	/// <summary>
	/// The sound follows the sign of the change: a gain plays the coin sound and a loss plays the
	/// malware sound. A zero change plays nothing, and nothing plays when no SoundController
	/// exists.
	/// </summary>
	public void ModifyPlayerBalance(int currencyValue)
	{
		Player.balance += currencyValue;

		if (currencyValue > 0)
		{
            if (SoundController.instance != null)
            {
				SoundController.instance.PlaySFX(AudioType.COINS_GAINED, 1.0f);
			}
		}
		else if (currencyValue < 0)
        {
            if (SoundController.instance != null)
            {
				SoundController.instance.PlaySFX(AudioType.MALWARE, 1.0f);
			}
		}
	}

	/// <summary>
	/// Scales the charge or reward by the number of items owned. Example: 4 desktops with a
	/// multiplier of 25 add 100, and a multiplier of -10 removes 40.
	/// </summary>
	public void ModifyPlayerBalanceBasedOnDesktops(int multiplierValue)
	{
		int currencyValue = Inventory.GetInventoryTypeCount(ItemType.Desktop) * multiplierValue;
		ModifyPlayerBalance(currencyValue);
	}

	public void ModifyPlayerBalanceBasedOnLaptops(int multiplierValue)
	{
		int currencyValue = Inventory.GetInventoryTypeCount(ItemType.Laptop) * multiplierValue;
		ModifyPlayerBalance(currencyValue);
	}

	public void ModifyPlayerBalanceBasedOnAntivirus(int multiplierValue)
	{
		int currencyValue = Inventory.GetInventoryTypeCount(ItemType.AntiVirus) * multiplierValue;
		ModifyPlayerBalance(currencyValue);
	}

	public void ModifyPlayerBalanceBasedOnAdblock(int multiplierValue)
	{
		int currencyValue = Inventory.GetInventoryTypeCount(ItemType.Adblock) * multiplierValue;
		ModifyPlayerBalance(currencyValue);
	}

	public void ModifyPlayerBalanceBasedOnBackups(int multiplierValue)
	{
		int currencyValue = Inventory.GetInventoryTypeCount(ItemType.DataBackup) * multiplierValue; 
		ModifyPlayerBalance(currencyValue);
	}

	public void ModifyPlayerBalanceBasedOnSniffers(int multiplierValue)
	{
		int currencyValue = Inventory.GetInventoryTypeCount(ItemType.Sniffer) * multiplierValue;
		ModifyPlayerBalance(currencyValue);
	}

	public void ModifyPlayerBalanceBasedOnTaps(int multiplierValue)
	{
		int currencyValue = Inventory.GetInventoryTypeCount(ItemType.Tap) * multiplierValue;
		ModifyPlayerBalance(currencyValue);
	}

	/// <summary>
	/// General form of the per-item helpers above, for any ItemType.
	/// </summary>
	public void ModifyPlayerBalanceBasedOnInventoryCount(ItemType inventoryType, int multiplier)
	{
		int currencyValue = Inventory.GetInventoryTypeCount(inventoryType) * multiplier;
		ModifyPlayerBalance(currencyValue);
	}

    #endregion
}
