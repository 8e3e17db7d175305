using System.Collections;
using UnityEngine;

/// <summary>
/// Shows alerts from a prefab under the container; each one goes away by itself.
/// </summary>
public class AlertManager : MonoBehaviour
{
	public GameObject alertPrefab;
	public GameObject alertContainer;
	public float alertDuration = 3.0f;

	public void CreateAlert(AlertType type, string body, string title)
	{
		GameObject alertObject = Instantiate(alertPrefab);
		// Passing false keeps the prefab's local layout under the container.
		alertObject.transform.SetParent(alertContainer.transform, false);

		Alert alert = alertObject.GetComponent<Alert>();
		alert.title.text = title;
		alert.body.text = body;
		alert.background.color = GetColor(type);

		alertObject.SetActive(true);
		StartCoroutine(RemoveAlert(alertObject));
	}

	private Color GetColor(AlertType type)
	{
		switch (type)
		{
			case AlertType.SUCCESS:
				return GameManager.darkGreen;
			case AlertType.WARNING:
				return GameManager.darkRed;
			default:
				return GameManager.cloudBlue;
		}
	}

	private IEnumerator RemoveAlert(GameObject alertObject)
	{
		yield return new WaitForSeconds(alertDuration);
		Destroy(alertObject);
	}
}
