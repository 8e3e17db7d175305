using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One alert box; AlertManager fills it in and removes it.
/// </summary>
public class Alert : MonoBehaviour
{
	public Text title;
	public Text body;
	public Image background;
}
