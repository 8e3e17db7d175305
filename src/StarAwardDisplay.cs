/*
 * Shows up to three star objects for an award level over its sunken slots, and hides every star
 * when the object wakes.
 */
using UnityEngine;

public class StarAwardDisplay : MonoBehaviour
{
    public GameObject sunkenL;
    public GameObject sunkenM;
    public GameObject sunkenR;
    public GameObject bronzeStar;
    public GameObject silverStar;
    public GameObject goldStar;

    private void Awake()
    {
        HideStarAwards();
    }

    public void SetWindowActive(bool isActive)
    {
        gameObject.SetActive(isActive);
    }

    public void HideStarAwards()
    {
        bronzeStar.SetActive(false);
        silverStar.SetActive(false);
        goldStar.SetActive(false);
    }

    /// <summary>
    /// Only turns stars on, comparing levels by enum order, so a higher level also passes the lower
    /// checks. To show a lower level after a higher one, call HideStarAwards first, which is what
    /// NULL triggers.
    /// </summary>
    public void SetAwardDisplay(StarLevel levelToDisplay)
    {
        if (levelToDisplay >= StarLevel.GOLD)
        {
            goldStar.SetActive(true);
        }

        if (levelToDisplay >= StarLevel.SILVER)
        {
            silverStar.SetActive(true);
        }

        if (levelToDisplay >= StarLevel.BRONZE)
        {
            bronzeStar.SetActive(true);
        }

        if (levelToDisplay == StarLevel.NULL)
        {
            HideStarAwards();
        }
    }

}
