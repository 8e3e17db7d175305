/*
 * Declares the two statistic kinds, with Currency as the zero default.
 */
using UnityEngine;

public enum StatisticType {
    Currency,
    Malware
}
