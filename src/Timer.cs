/*
 * Runs a day-and-cycle simulation loop: each Tick spends one cycle, may spawn a physical threat,
 * and sends a packet from the internet position along a waypoint path to a random desktop or
 * laptop. Initialize must run before StartSimulation, because it resets the counters and
 * subscribes HandleCyclesChanged to cycle changes. When the count reaches zero while ticking, that
 * handler stops the loop and starts a coroutine that waits for every updatable object to finish
 * before switching the game state to Summary. TransitionToPurchasing then advances the day and
 * chooses game over, purchasing, or a scenario. Day and cycle changes are pushed to any registered
 * observers.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;
using UnityEngine.SceneManagement;

public class Timer : MonoBehaviour
{
    /// <summary>
    /// Set by the first Timer to wake; later instances leave it unchanged.
    /// </summary>
    public static Timer instance;
    /// <summary>
    /// Every assignment notifies day observers, even when the value is unchanged.
    /// </summary>
    public int day
    {
        get
        {
            return _day;
        }
        set
        {
            _day = value;
            if (notifyDayObservers != null)
                notifyDayObservers(day);
        }
    }

    /// <summary>
    /// Observers receive the new count and the change, so 5 set to 4 sends (4, -1).
    /// </summary>
    public int cycles
    {
        get
        {
            return _cycles;
        }
        set
        {
            int oldValue = _cycles;
            _cycles = value;
            int cycleDelta = _cycles - oldValue;
            if (notifyCycleObservers != null)
                notifyCycleObservers(cycles, cycleDelta);
        }
    }

    private Action<int> notifyDayObservers;
    private Action<int, int> notifyCycleObservers;

    private int totalDaysInGame, totalCyclesPerSimulation, _day, _cycles;
    private bool isTicking;
    /// <summary>
    /// Polled by WaitUntil in TransitionToSummary.
    /// </summary>
    private Func<bool> checkIfZero;

    void Awake()
    {
        if (instance == null)
            instance = this;
    }

    public void Initialize(int totalDays, int baseCycles)
    {
        totalCyclesPerSimulation = baseCycles;
        HandleCyclesChanged(cycles, baseCycles - cycles);
        cycles = totalCyclesPerSimulation;
        totalDaysInGame = totalDays;
        day = 1;
        isTicking = false;
        RegisterCycleObserver(HandleCyclesChanged);
        checkIfZero += IsUpdatableObjectCountZero;
    }

    public void StartSimulation()
    {
        isTicking = true;
    }

    /// <summary>
    /// The route always passes intrusion detection, firewall and wired router. Desktops then travel
    /// along a row one unit below the desktop base height, and laptops go via the wireless router
    /// and a row one unit above the laptop base height. Both end at the chosen device.
    /// </summary>
    private Path PreparePath(ItemType type)
    {
        Queue<Vector3> waypoints = new Queue<Vector3>();
        waypoints.Enqueue(PlayingField.intrusionDetectionPosition);
        waypoints.Enqueue(PlayingField.firewallPosition);
        waypoints.Enqueue(PlayingField.wiredRouterPosition);
        IPurchasable chosenInventoryItem = Inventory.GetRandomInventoryItemOfType(type);
        if (type == ItemType.Desktop)
        {
            waypoints.Enqueue(new Vector3(PlayingField.wiredRouterPosition.x, PlayingField.baseDesktopPosition.y - 1, 0));
            waypoints.Enqueue(new Vector3(chosenInventoryItem.gameObject.transform.position.x, PlayingField.baseDesktopPosition.y - 1, 0));
        }
        else
        {
            waypoints.Enqueue(PlayingField.wirelessRouterPosition);
            waypoints.Enqueue(new Vector3(PlayingField.wirelessRouterPosition.x, PlayingField.baseLaptopPosition.y + 1, 0));
            waypoints.Enqueue(new Vector3(chosenInventoryItem.gameObject.transform.position.x, PlayingField.baseLaptopPosition.y + 1, 0));
        }
        waypoints.Enqueue(chosenInventoryItem.gameObject.transform.position);   // this should be the last item in the queue
        return new Path(waypoints, chosenInventoryItem);
    }

    /// <summary>
    /// Range(0, 2000) gives 0 to 1999. From the level-3 day, 1996 to 1999 spawns a tap and 1992 to
    /// 1995 a sniffer, each 4 in 2000. From the level-2 day the odds are 3 in 2000 each. Earlier
    /// days spawn nothing. Level 3 is checked first, so it wins.
    /// </summary>
    private void GeneratePhysicalThreat()
    {
        int number;
        if (instance.day >= Settings.instance.dayLevel3StuffAvailable)
        {
            number = UnityEngine.Random.Range(0, 2000);
            if (number >= 1996)
            {
                ObjectFactory.CreateMalwareObject(ItemType.Tap);
            }
            else if (number >= 1992)
            {
                //create sniffer
                ObjectFactory.CreateMalwareObject(ItemType.Sniffer);
            }
            return;
        }
        if (instance.day >= Settings.instance.dayLevel2StuffAvailable)
        {
            number = UnityEngine.Random.Range(0, 2000);
            if (number >= 1997)
            {
                ObjectFactory.CreateMalwareObject(ItemType.Tap);
            }
            else if (number >= 1994)
            {
                //create sniffer
                ObjectFactory.CreateMalwareObject(ItemType.Sniffer);
            }
            return;
        }
    }

    public void Tick()
    {
        // only proceeds when isTicking is true.
        if (!isTicking)
            return;

        // prevent continued ticking once the remaining cycle count reaches 0
        if (cycles == 0)
            return;

        // Runs before the router and computer checks, so threats can appear even when no packet is
        // sent.
        GeneratePhysicalThreat();

        // Reaching 0 here triggers HandleCyclesChanged at once, but the rest of this Tick still
        // runs and may send one last packet.
        cycles--;

        int numDesktops = Inventory.GetInventoryTypeCount(ItemType.Desktop);
        int numLaptops = Inventory.GetInventoryTypeCount(ItemType.Laptop);
        bool isValidDesktopPath = Inventory.GetInventoryTypeCount(ItemType.WiredRouter) > 0 && numDesktops > 0;
        bool isValidLaptopPath = Inventory.GetInventoryTypeCount(ItemType.WirelessRouter) > 0 && numLaptops > 0;

        // Do not generate packets if there are not routers or computers
        if (!isValidDesktopPath && !isValidLaptopPath)
        {
            return;
        }

        Path path = null;
        if (isValidDesktopPath && isValidLaptopPath)
        {
            // Range(0, 2) yields 0 or 1, so each path is equally likely.
            int roll = UnityEngine.Random.Range(0, 2);
            if (roll == 0)
            {
                path = PreparePath(ItemType.Desktop);
            }
            else
            {
                path = PreparePath(ItemType.Laptop);
            }
        }
        else if (isValidDesktopPath)
        {
            path = PreparePath(ItemType.Desktop);
        }
        else if(isValidLaptopPath)
        {
            path = PreparePath(ItemType.Laptop);
        }

        PacketGenerator.instance.GeneratePacket(path, PlayingField.internetPosition, PacketType.NULL);
    }

    private bool IsUpdatableObjectCountZero()
    {
        return GameManager.instance.GetUpdatableObjectCount() == 0;
    }

    private IEnumerator TransitionToSummary()
    {
        // Wait for all updatable objects to finish all operations before notifying game state manager
        yield return new WaitUntil(checkIfZero);
        yield return new WaitForSeconds(2f);
        GameManager.instance.gameState = State.Summary;
        yield return null;
    }

    /// <summary>
    /// The day is incremented first, so with 5 total days, finishing day 5 makes day 6 and ends the
    /// game.
    /// </summary>
    public void TransitionToPurchasing()
    {
        day += 1;
        if (day > totalDaysInGame)
        {
            GameManager.instance.gameState = State.GameOver;
            return;
        }
        GameManager.instance.gameState = State.Purchasing;
        // This block does not return, so later days still fall through to the one-in-three random
        // roll.
        if (instance.day > Settings.instance.dayLevel3StuffAvailable)
        {
            ScenarioManager.instance.RemoveScenario((int)ScenarioType.SnifferTap);
            ScenarioManager.instance.RemoveScenario((int)ScenarioType.JackSniffer);
        }
        if (instance.day == Settings.instance.dayLevel3StuffAvailable)
        {
            ScenarioManager.instance.LoadScenario((int)ScenarioType.SnifferTap);
            ScenarioManager.instance.RemoveScenario((int)ScenarioType.JackSniffer);
            return;
        }
        if (instance.day == Settings.instance.dayLevel2StuffAvailable)
        {
            ScenarioManager.instance.LoadScenario((int)ScenarioType.JackSniffer);
            return;
        }
        // Only move to scenario in one of 3 chances
        int roll = UnityEngine.Random.Range(0, 3);
        if (roll != 0)
            return;

        ScenarioManager.instance.LoadRandomScenario();
    }

    private void TransitionToSimulation()
    {
        // The setter reports a positive change here, which HandleCyclesChanged ignores.
        cycles = totalCyclesPerSimulation;
        isTicking = true;
    }

    public IEnumerator TransitionFromGameOver(float delay)
    {
        yield return new WaitForSeconds(delay);
        SceneManager.LoadSceneAsync("MainMenu");
        yield return null;
    }

    /// <summary>
    /// The isTicking guard ensures only one summary coroutine starts per run.
    /// </summary>
    private void HandleCyclesChanged(int currentNumberOfCycles, int cycleDelta)
    {
        if (currentNumberOfCycles == 0 && isTicking)
        {
            isTicking = false;
            StartCoroutine(TransitionToSummary());
        }
    }

    /// <summary>
    /// Callbacks accumulate, and registering the same one twice calls it twice.
    /// </summary>
    public void RegisterDayObserver(Action<int> callback)
    {
        notifyDayObservers += callback;
    }

    public void RegisterCycleObserver(Action<int, int> callback)
    {
        notifyCycleObservers += callback;
    }
}
