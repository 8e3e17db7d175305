/*
 * Shows a paged dialog of InfoEntry records. LoadPages takes a dictionary keyed 0..n-1, as
 * GameManager.AddInfoEntry builds it, hides the confirm button and displays page 0. The previous
 * and next buttons step the page index, and confirm hides the parent panel. Display shows only the
 * English fields.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Info : MonoBehaviour
{
	public Text title;
	public Text subtitle;
	public Text body;

	public Button confirmButton;
	public Button prevPageButton;
	public Button nextPageButton;

	public Dictionary<int, InfoEntry> pages;

	private int currentPageIndex;

	private void Start()
	{
		confirmButton.onClick.AddListener(delegate
		{
			Hide();
		});

		prevPageButton.onClick.AddListener(delegate
		{
			Display(currentPageIndex - 1);
		});

		nextPageButton.onClick.AddListener(delegate
		{
			Display(currentPageIndex + 1);
		});
	}

	public void LoadPages(Dictionary<int, InfoEntry> pages)
	{
		this.pages = pages;
		confirmButton.gameObject.SetActive(false);
		Display(0);
	}

	/// <summary>
	/// On the last page the confirm button appears and the next button hides. Confirm then stays
	/// visible when paging back, because only LoadPages hides it. Example: with 3 pages, index 2
	/// shows confirm and the previous button.
	/// </summary>
	public void Display(int pageIndex)
	{
		currentPageIndex = pageIndex;

		if (currentPageIndex < 0 || currentPageIndex >= pages.Count)
		{
			Debug.LogWarning("Paging fail.");
			return;
		}

		InfoEntry entry = pages[currentPageIndex];

		title.text		= entry.title;
		subtitle.text	= entry.subtitle;
		body.text		= entry.body;

		gameObject.SetActive(true);
		// The parent is activated too, because Hide deactivates the parent rather than this
		// object.
		gameObject.transform.parent.gameObject.SetActive(true);

		if (pageIndex == pages.Count - 1)
		{
			confirmButton.gameObject.SetActive(true);
		}

		if (pageIndex < pages.Count - 1)
		{
			nextPageButton.gameObject.SetActive(true);
		}
		else
		{
			nextPageButton.gameObject.SetActive(false);
		}

		if (pageIndex > 0)
		{
			prevPageButton.gameObject.SetActive(true);
		}
		else
		{
			prevPageButton.gameObject.SetActive(false);
		}
	}

	public void Hide()
	{
		gameObject.transform.parent.gameObject.SetActive(false);
	}
}

/// <summary>
/// Holds the English and Spanish text for one page.
/// </summary>
public class InfoEntry
{
	public string title;
	public string subtitle;
	public string body;

	public string titleSpanish;
	public string subtitleSpanish;
	public string bodySpanish;

	public InfoEntry(string title, string subtitle, string body, string titleSpanish, string subtitleSpanish, string bodySpanish)
	{
		this.title = title;
		this.subtitle = subtitle;
		this.body = body;

		this.titleSpanish = titleSpanish;
		this.subtitleSpanish = subtitleSpanish;
		this.bodySpanish = bodySpanish;
	}
}
