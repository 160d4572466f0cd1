/*
 * Changes the account password. OnOkClick checks both fields locally, closes without a request
 * when nothing would change, and otherwise runs ChangePassword. That coroutine calls the server
 * and maps its error code to a message and an error border. On success it stores the new password
 * and closes the dialog, back to the profile input.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;

public class PasswordChange : MonoBehaviour
{
    public CanvasGroup canvasGroup;
    public ValidatedInputField currentPassword;
    public ValidatedInputField newPassword;
    public ErrorMessage errorMessage;
    public string passwordTooShortKey;
    public string passwordWrongKey;
    public string serverFailedKey;
    public string connectionFailedKey;
    public Profile profile;

    private void OnEnable()
    {
        // Each opening clears the error message and both fields.
        errorMessage.DoReset();

        currentPassword.DoReset();
        newPassword.DoReset();
    }

    public void OnOkClick()
    {
        Utility.Hide(currentPassword.errorBorder, false);
        Utility.Hide(newPassword.errorBorder, false);

        errorMessage.Hide();

        // A current password shorter than the minimum cannot be right, so it is reported as wrong
        // without asking the server.
        if (currentPassword.inputField.text.Length < Singleton<GameManager>.Instance.minPasswordLength)
        {
            ShowCurrentPasswordWrong();
        }
        else if (newPassword.inputField.text.Length < Singleton<GameManager>.Instance.minPasswordLength)
        {
            ShowNewPasswordTooShort();
        }
        else if (currentPassword.inputField.text == newPassword.inputField.text)
        {
            // Equal passwords need no request, so the dialog just closes.
            Hide();
        }
        else
        {
            StartCoroutine(ChangePassword());
        }
    }

    public void OnCancelClick()
    {
        Hide();
    }

    private IEnumerator ChangePassword()
    {
        CanvasGroup dashboardCanvasGroup = profile.dashboard.canvasGroup;
        // Blocks dashboard input while the request runs, and restores it once the response
        // arrives.
        dashboardCanvasGroup.interactable = false;

        ProgressBar progressBar = Singleton<GameManager>.Instance.progressBar;
        progressBar.StartProgress();

        // The new password is read once, so the value stored on success is the one that was sent.
        string newPasswordString = newPassword.inputField.text;

        string url = Singleton<GameManager>.Instance.ApiUrl + "/ChangePassword.php?sid=" + Singleton<GameManager>.Instance.User.sessionId +
            "&password=" + WWW.EscapeURL(currentPassword.inputField.text) + "&password_new=" + WWW.EscapeURL(newPasswordString);
        WebRequest request = new WebRequest(url);

        yield return request.Send(true);

        progressBar.StopProgress();
        dashboardCanvasGroup.interactable = true;

        // The code under the "changepassword" child picks the outcome: 0 success, 1 new password
        // too short, 2 current password wrong, 3 server failure, and anything else a connection
        // failure.
        int errorCode = request.GetChildErrorCode("changepassword");

        switch (errorCode)
        {
            case 0:
                // The password is kept in prefs because Profile.OnEnable reads the password field
                // back from there.
                CustomPlayerPrefs.Password = newPasswordString;

                profile.password.text = newPasswordString;
                Hide();

                break;
            case 1:
                ShowNewPasswordTooShort();
                break;
            case 2:
                ShowCurrentPasswordWrong();
                break;
            case 3:
                errorMessage.Show(Singleton<LocalizationManager>.Instance.GetLocalizedString(serverFailedKey));
                break;
            default:
                errorMessage.Show(Singleton<LocalizationManager>.Instance.GetLocalizedString(connectionFailedKey));
                break;
        }
    }

    private void ShowCurrentPasswordWrong()
    {
        errorMessage.Show(Singleton<LocalizationManager>.Instance.GetLocalizedString(passwordWrongKey));
        Utility.Show(currentPassword.errorBorder, false);
    }

    private void ShowNewPasswordTooShort()
    {
        errorMessage.Show(Singleton<LocalizationManager>.Instance.GetLocalizedString(
            passwordTooShortKey, Singleton<GameManager>.Instance.minPasswordLength));
        Utility.Show(newPassword.errorBorder, false);
    }

    private void Hide()
    {
        Sequence sequence = DOTween.Sequence();
        sequence.Append(Utility.Hide(canvasGroup, false));
        sequence.Append(Utility.Show(profile.input, false));
    }
}
