using UnityEngine;

/// <summary>
/// Links a field object to the data it shows, so a click on the object reaches that data.
/// </summary>
public class Model : MonoBehaviour {

	public IModelable data;
}
