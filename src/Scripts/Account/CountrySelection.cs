/*
 * Stores the country picked for the profile, shows its name in the profile's country text, and on
 * pick or cancel fades this picker out before fading the profile input back in.
 */
using DG.Tweening;
using UnityEngine;

public class CountrySelection : MonoBehaviour
{
    public CanvasGroup canvasGroup;
    public Profile profile;

    private int countryId;

    public int CountryId
    {
        get
        {
            return countryId;
        }

        set
        {
            countryId = value;

            // Id 0 means no country and clears the text. Any other id is looked up under a key
            // such as "Country.7" for id 7.
            profile.country.text = countryId != 0 ?
                Singleton<LocalizationManager>.Instance.GetLocalizedString("Country." + countryId) : string.Empty;
        }
    }

    public void OnCountryClick(int countryId)
    {
        CountryId = countryId;
        Hide();
    }

    public void OnCancelClick()
    {
        Hide();
    }

    private void Hide()
    {
        Sequence sequence = DOTween.Sequence();
        sequence.Append(Utility.Hide(canvasGroup, false));
        sequence.Append(Utility.Show(profile.input, false));
    }
}
