using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A record class for data associated with the user's score, such as cryptocurrency.
/// </summary>
public static class Player
{
    /// <summary>
    /// Levels 1 to 3 are keyed by number, and only level 1 starts unlocked.
    /// </summary>
    public static Dictionary<int, bool> levelUnlocked = new Dictionary <int, bool>() {{1, true}, {2, false}, {3, false}};
    public static Dictionary<int, StarLevel> levelStars = new Dictionary <int, StarLevel>() {{1, StarLevel.NULL}, {2, StarLevel.NULL}, {3, StarLevel.NULL}};
    private static System.Action<int, int> notifyBalanceObservers;
    private static int _balance;
    public static int balance {
        get {
            return _balance;
        }
        set {
            // Observers receive the new balance and the change. Going from 100 to 350 reports
            // (350, 250).
            int delta = value - _balance;
            _balance = value;
            if (notifyBalanceObservers != null) {
                notifyBalanceObservers(balance, delta);
            }
        }
    }
    // Used to temporarily grant the player extra daily cycles.
    public static int bonusCycles = 0;

    // Called at the beginning of the scene to reset the balance to default, in the event that it remained from a previous playthrough.
    public static void Initialize(int startingBalance) {
        // Setting the balance through the property notifies observers with a delta measured from
        // the old balance.
        balance = startingBalance;
    }
    public static void RegisterBalanceObserver(System.Action<int, int> callback) {
        notifyBalanceObservers += callback;
    }
    public static void UnregisterBalanceObserver(System.Action<int, int> callback) {
        notifyBalanceObservers -= callback;
    }
    public static void UnregisterAllBalanceObservers() {
        notifyBalanceObservers = null;
    }
    public static void UpdateLevelStarStatus(int levelNum, StarLevel newLevel) {
        // Avoid decreasing number of stars
        if (levelStars[levelNum] < newLevel) {
            levelStars[levelNum] = newLevel;
        }
    }   
}
