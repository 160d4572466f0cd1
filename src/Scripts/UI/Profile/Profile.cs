/*
 * Edits the signed-in user's profile. OnEnable copies the user into the form, and the click
 * handlers swap the input panel for the email, password, date or country sub-panel. Save writes
 * the form back into the user and sends it to the server. It then either closes the profile or, on
 * failure, restores the previous user. Gender is held as "m", "f" or empty, and hasSeenProfile
 * changes the button labels on later visits.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class Profile : MonoBehaviour
{
    public Dashboard dashboard;
    public CanvasGroup input;
    public DateSelection dateSelection;
    public CountrySelection countrySelection;
    public CanvasGroup emailAddressChange;
    public CanvasGroup passwordChange;
    public GameObject confirmationPendingInfo;
    public InputField emailAddress;
    public InputField password;
    public InputField firstName;
    public InputField lastName;
    public LocalizedText genderText;
    public GenderToggle maleToggle;
    public GenderToggle femaleToggle;
    public InputField dateOfBirth;
    public InputField streetAddress;
    public InputField zipCode;
    public InputField city;
    public InputField country;
    public Toggle newsletterToggle;
    public LocalizedText saveButtonText;
    public LocalizedText cancelButtonText;
    public string genderLocalizationKey;
    public string maleLocalizationKey;
    public string femaleLocalizationKey;
    public string saveLocalizationKey;
    public string nextLocalizationKey;
    public string cancelLocalizationKey;
    public string skipLocalizationKey;

    public void OnEnable()
    {
        User user = Singleton<GameManager>.Instance.User;

        // A user who has neither seen nor completed the profile gets the next and skip keys
        // instead of save and cancel.
        if (!user.hasSeenProfile && !user.isComplemented)
        {
            saveButtonText.Key = nextLocalizationKey;
            cancelButtonText.Key = skipLocalizationKey;
        }
        else
        {
            saveButtonText.Key = saveLocalizationKey;
            cancelButtonText.Key = cancelLocalizationKey;
        }

        // The pending-confirmation notice shows only for users who are neither new nor confirmed.
        confirmationPendingInfo.SetActive(!user.isNew && !user.isConfirmed);
        emailAddress.text = user.emailAddress;
        password.text = CustomPlayerPrefs.Password;
        firstName.text = user.firstName;
        lastName.text = user.lastName;
        // Any gender other than "m" or "f" leaves both toggles off.
        maleToggle.Init(user.gender == "m");
        femaleToggle.Init(user.gender == "f");
        dateSelection.Date = user.dateOfBirth;
        streetAddress.text = user.streetAddress;
        zipCode.text = user.zipCode;
        city.text = user.city;
        countrySelection.CountryId = user.countryId;
        newsletterToggle.isOn = user.isSubscribedToNewsletter;

        // Set after the label check, so only the first visit of an uncompleted user shows next and
        // skip.
        user.hasSeenProfile = true;
    }

    public void OnGenderToggleValueChanged()
    {
        // Male takes precedence if both toggles are on. With neither on, the label falls back to
        // the generic gender key.
        if (maleToggle.toggle.isOn)
        {
            genderText.Key = maleLocalizationKey;
        }
        else if (femaleToggle.toggle.isOn)
        {
            genderText.Key = femaleLocalizationKey;
        }
        else
        {
            genderText.Key = genderLocalizationKey;
        }
    }

    public void OnEmailAddressClick()
    {
        // Appended tweens run in order, so the input panel hides before the sub-panel appears.
        Sequence sequence = DOTween.Sequence();
        sequence.Append(Utility.Hide(input, false));
        sequence.Append(Utility.Show(emailAddressChange, false));
    }

    public void OnPasswordClick()
    {
        Sequence sequence = DOTween.Sequence();
        sequence.Append(Utility.Hide(input, false));
        sequence.Append(Utility.Show(passwordChange, false));
    }

    public void OnDateOfBirthClick()
    {
        Sequence sequence = DOTween.Sequence();
        sequence.Append(Utility.Hide(input, false));
        sequence.Append(Utility.Show(dateSelection.canvasGroup, false));
    }

    public void OnCountryClick()
    {
        Sequence sequence = DOTween.Sequence();
        sequence.Append(Utility.Hide(input, false));
        sequence.Append(Utility.Show(countrySelection.canvasGroup, false));
    }

    public void OnSaveClick()
    {
        StartCoroutine(Save());
    }

    public void OnCancelClick()
    {
        dashboard.HideProfile();
    }

    private IEnumerator Save()
    {
        dashboard.canvasGroup.interactable = false;

        ProgressBar progressBar = Singleton<GameManager>.Instance.progressBar;
        progressBar.StartProgress();

        User user = Singleton<GameManager>.Instance.User;
        // This copy, taken before any edits, is what the failure path restores.
        User savedUser = user.Copy();

        if (maleToggle.toggle.isOn)
        {
            user.gender = "m";
        }
        else if (femaleToggle.toggle.isOn)
        {
            user.gender = "f";
        }
        else
        {
            // With neither toggle on, an empty sex value is sent.
            user.gender = string.Empty;
        }

        // Text fields are trimmed, so leading and trailing spaces are never saved or sent.
        user.firstName = firstName.text.Trim();
        user.lastName = lastName.text.Trim();
        user.dateOfBirth = dateSelection.Date;
        user.streetAddress = streetAddress.text.Trim();
        user.zipCode = zipCode.text.Trim();
        user.city = city.text.Trim();
        user.countryId = countrySelection.CountryId;
        user.isSubscribedToNewsletter = newsletterToggle.isOn;
        // The dashboard name is updated before the request and set back from the copy if the save
        // fails.
        dashboard.userName.text = user.Name;

        // The date is sent as yyyy-MM-dd, e.g. 1990-01-01, and an unset date (MinValue) sends an
        // empty dob. Newsletter goes as 1 or 0, and complemented is always 1.
        string url = Singleton<GameManager>.Instance.ApiUrl + "/UpdateProfile.php?sid=" + user.sessionId +
            "&sex=" + user.gender + "&firstname=" + WWW.EscapeURL(user.firstName) + "&lastname=" + WWW.EscapeURL(user.lastName) +
            "&dob=" + (user.dateOfBirth != System.DateTime.MinValue ? user.dateOfBirth.ToString("yyyy-MM-dd") : string.Empty) +
            "&street=" + WWW.EscapeURL(user.streetAddress) + "&zip=" + WWW.EscapeURL(user.zipCode) + "&city=" + WWW.EscapeURL(user.city) +
            "&country=" + user.countryId + "&newsletter=" + (user.isSubscribedToNewsletter ? 1 : 0) + "&complemented=1";
        WebRequest request = new WebRequest(url);

        yield return request.Send(true);

        progressBar.StopProgress();
        dashboard.canvasGroup.interactable = true;

        if (request.GetChildErrorCode("updateprofile") != 0)
        {
            // not saved: the user stays as the server has it, the profile stays open
            Singleton<GameManager>.Instance.User = savedUser;
            dashboard.userName.text = savedUser.Name;
            yield break;
        }

        // Only a zero error code from "updateprofile" reaches this line and closes the profile.
        dashboard.HideProfile();
    }
}
