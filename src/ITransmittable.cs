/*
 * Declares the members of a PacketType-tagged object on top of IUpdatable and IModelable. It
 * carries a queue of Vector3 points, speed and movement fraction, English and Spanish text, click
 * counters, a currency value and a destroy request.
 */
using UnityEngine;
using System.Collections.Generic;

public interface ITransmittable : IUpdatable, IModelable {
    PacketType type { get; set; }
    string name { get; set; }
    string description { get; set; }
    string displayName { get; set; }
    int instanceID { get; set; }
    Sprite icon { get; set; }
    GameObject gameObject { get; set; }
    /// <summary>
    /// As a Queue, points are removed in the same order they were added.
    /// </summary>
    Queue<Vector3> points { get; set; }
    float movementPercentage { get; set; }
    float speed { get; set; }
    int offspringRemaining { get; set; }
    int currencyValue { get; set; }
    int numClicks { get; set; }
    int clickMultiplier { get; set; }
    bool isObfuscated { get; set; }
    string nameSpanish { get; set; }
    string descriptionSpanish { get; set; }
    void SetToDestroy();
    void HandleClick();
}
