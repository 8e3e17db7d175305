/*
 * Declares the phases of play as an enum, with Introduction as the zero default.
 */
using UnityEngine;
using UnityEngine.UI;

public enum State {
    Introduction,
    ThreatInformation,
    Purchasing,
    Simulation,
    Summary,
    GameOver
}
