/*
 * Changes the account's email address, with the password as confirmation. OnOkClick checks the
 * address format and the password length locally, and only then starts ChangeEmailAddress. That
 * coroutine calls the server and maps its error code to a message and an error border. On success
 * it updates the user, the stored prefs and the profile fields, then swaps the input panel for the
 * success panel. Cancel and the success OK both return to the profile input.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class EmailAddressChange : MonoBehaviour
{
    public CanvasGroup canvasGroup;
    public ValidatedInputField emailAddress;
    public ValidatedInputField password;
    public ErrorMessage errorMessage;
    public string emailAddressInvalidKey;
    public string emailAddressAlreadyUsedKey;
    public string passwordTooShortKey;
    public string passwordWrongKey;
    public string serverFailedKey;
    public string connectionFailedKey;
    public CanvasGroup input;
    public CanvasGroup success;
    public Text emailAddressText;
    public Profile profile;

    private void OnEnable()
    {
        // Every opening starts from the input panel, with no error shown and both fields reset.
        Utility.Init(input, true);
        Utility.Init(success, false);

        errorMessage.DoReset();

        emailAddress.DoReset();
        password.DoReset();
    }

    public void OnOkClick()
    {
        // Clearing earlier borders and the message first leaves only the current failure visible.
        Utility.Hide(emailAddress.errorBorder, false);
        Utility.Hide(password.errorBorder, false);

        errorMessage.Hide();

        if (!Utility.IsValidEmailAddress(emailAddress.inputField.text))
        {
            errorMessage.Show(Singleton<LocalizationManager>.Instance.GetLocalizedString(emailAddressInvalidKey));
            Utility.Show(emailAddress.errorBorder, false);
        }
        else if (password.inputField.text.Length < Singleton<GameManager>.Instance.minPasswordLength)
        {
            ShowPasswordTooShort();
        }
        else
        {
            StartCoroutine(ChangeEmailAddress());
        }
    }

    public void OnCancelClick()
    {
        Hide();
    }

    public void OnSuccessOkClick()
    {
        Hide();
    }

    private void Hide()
    {
        Sequence sequence = DOTween.Sequence();
        sequence.Append(Utility.Hide(canvasGroup, false));
        sequence.Append(Utility.Show(profile.input, false));
    }

    private IEnumerator ChangeEmailAddress()
    {
        CanvasGroup dashboardCanvasGroup = profile.dashboard.canvasGroup;
        // The dashboard stays non-interactive while the request runs, so no other action starts
        // alongside it.
        dashboardCanvasGroup.interactable = false;

        ProgressBar progressBar = Singleton<GameManager>.Instance.progressBar;
        progressBar.StartProgress();

        // The address is read once here, so the value stored on success is the one that was sent.
        string emailAddressString = emailAddress.inputField.text;

        string url = Singleton<GameManager>.Instance.ApiUrl + "/ChangeEmail.php?sid=" + Singleton<GameManager>.Instance.User.sessionId +
            "&email_new=" + WWW.EscapeURL(emailAddressString) + "&password=" + WWW.EscapeURL(password.inputField.text);
        WebRequest request = new WebRequest(url);

        yield return request.Send(true);

        progressBar.StopProgress();
        dashboardCanvasGroup.interactable = true;

        // The code under the "changeemail" child picks the outcome: 0 success, 1 address already
        // used, 2 password too short, 3 wrong password, 4 server failure, and anything else a
        // connection failure.
        int errorCode = request.GetChildErrorCode("changeemail");

        switch (errorCode)
        {
            case 0:
                User user = Singleton<GameManager>.Instance.User;
                user.emailAddress = emailAddressString;

                CustomPlayerPrefs.EmailAddress = emailAddressString;
                // The previous address comes from the server response, not from the local user.
                CustomPlayerPrefs.EmailAddressOld = (string)request.Result["changeemail"]["email_old"];

                profile.emailAddress.text = emailAddressString;
                profile.dashboard.userName.text = user.Name;
                emailAddressText.text = emailAddressString;

                // Hides the input panel, then shows the success panel, whose OK button closes this
                // dialog.
                Sequence sequence = DOTween.Sequence();
                sequence.Append(Utility.Hide(input, false));
                sequence.Append(Utility.Show(success, false));

                break;
            case 1:
                errorMessage.Show(Singleton<LocalizationManager>.Instance.GetLocalizedString(emailAddressAlreadyUsedKey));
                Utility.Show(emailAddress.errorBorder, false);
                break;
            case 2:
                ShowPasswordTooShort();
                break;
            case 3:
                errorMessage.Show(Singleton<LocalizationManager>.Instance.GetLocalizedString(passwordWrongKey));
                Utility.Show(password.errorBorder, false);
                break;
            case 4:
                errorMessage.Show(Singleton<LocalizationManager>.Instance.GetLocalizedString(serverFailedKey));
                break;
            default:
                errorMessage.Show(Singleton<LocalizationManager>.Instance.GetLocalizedString(connectionFailedKey));
                break;
        }
    }

    private void ShowPasswordTooShort()
    {
        // The minimum length is passed into the message as a format argument.
        errorMessage.Show(Singleton<LocalizationManager>.Instance.GetLocalizedString(
            passwordTooShortKey, Singleton<GameManager>.Instance.minPasswordLength));
        Utility.Show(password.errorBorder, false);
    }
}
