using UnityEngine;

/// <summary>
/// The pause menu. GameManager's Menu button opens it and its Resume button closes it.
/// </summary>
public class PausePanel : MonoBehaviour
{
	public void GameOverCleanup()
	{
		gameObject.SetActive(false);
	}
}
