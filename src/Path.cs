using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The waypoints a packet follows, and the item at the end of them.
/// </summary>
public class Path {

	public Queue<Vector3> points;
	public IPurchasable destination;

	public Path(Queue<Vector3> points, IPurchasable destination) {
		
		this.points = points;
		this.destination = destination;
	}
}
