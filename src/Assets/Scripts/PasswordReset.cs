/*
 * Runs the forgotten-password panel. It opens prefilled with the login form's address, checks the
 * address locally, then asks the server to send a reset and either swaps to a success panel or
 * shows an error. Leaving by cancel or next fades the panel out and shows the login form again,
 * and next also copies the address back into the login field.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public class PasswordReset : MonoBehaviour
{
    public CanvasGroup canvasGroup;
    public CanvasGroup input;
    public CanvasGroup success;
    public CanvasGroup login;
    public ValidatedInputField emailAddress;
    public ValidatedInputField loginEmailAddress;
    public ErrorMessage errorMessage;
    public string emailAddressInvalidKey;
    public string emailAddressChangePendingKey;
    public string serverFailedKey;
    public string connectionFailedKey;
    public UnityEngine.UI.Text emailAddressText;

    /// <summary>
    /// Runs on every enable, so each visit starts on the input panel with no error showing and the
    /// login form's current address filled in.
    /// </summary>
    void OnEnable()
    {
        Utility.Init(input, isShown: true);
        Utility.Init(success, isShown: false);
        emailAddress.inputField.text = loginEmailAddress.inputField.text;
        Utility.Init(emailAddress.errorBorder, isShown: false);
        errorMessage.Init(isShown: false);
    }

    public void OnSendClick()
    {
        if (!Utility.IsValidEmailAddress(emailAddress.inputField.text))
        {
            ShowInvalidEmailAddress();
            return;
        }
        // Errors are cleared only after the local check passes, and an invalid address shows its
        // message instead.
        errorMessage.Hide();
        Utility.Hide(emailAddress.errorBorder, isIndependentUpdate: false);
        StartCoroutine(ResetPassword());
    }

    public void OnCancelClick()
    {
        Hide();
    }

    public void OnNextClick()
    {
        // Copies the address used for the reset back, so the login form is prefilled with it.
        loginEmailAddress.inputField.text = emailAddress.inputField.text;
        Hide();
    }

    IEnumerator ResetPassword()
    {
        // Interaction is off during the request, so Send cannot be pressed again until the
        // response is handled.
        var canvasGroup = GetComponent<CanvasGroup>();
        canvasGroup.interactable = false;
        var progressBar = GameManager.Instance.progressBar;
        progressBar.StartProgress();
        var emailAddressString = emailAddress.inputField.text;
        // The address is URL-escaped so characters such as + or @ reach the server intact in the
        // query string.
        var url = GameManager.Instance.ApiUrl + "/PasswordForgotten.php?email=" + WWW.EscapeURL(emailAddressString);
        var request = new WebRequest(url);
        yield return request.Send(ignoreSignIn: false);
        progressBar.StopProgress();
        canvasGroup.interactable = true;
        // Codes come from the passwordforgotten child of the response. Code 0 swaps the input for
        // the success panel showing the address.
        var errorCode = request.GetChildErrorCode("passwordforgotten");
        switch (errorCode)
        {
            case 0: // success
                emailAddressText.text = emailAddressString;
                var sequence = DOTween.Sequence();
                sequence.Append(Utility.Hide(input, isIndependentUpdate: false));
                sequence.Append(Utility.Show(success, isIndependentUpdate: false));
                break;
            case 1: // EmailAddressInvalid
                ShowInvalidEmailAddress();
                break;
            case 2: // EmailAddressChangePending
                errorMessage.Show(LocalizationManager.Instance.GetLocalizedString(emailAddressChangePendingKey));
                Utility.Show(emailAddress.errorBorder, isIndependentUpdate: false);
                break;
            case 3: // ServerFailed
                errorMessage.Show(LocalizationManager.Instance.GetLocalizedString(serverFailedKey));
                break;
            default: // InvalidResponse or RequestFailed
                errorMessage.Show(LocalizationManager.Instance.GetLocalizedString(connectionFailedKey));
                break;
        }
    }

    void ShowInvalidEmailAddress()
    {
        errorMessage.Show(LocalizationManager.Instance.GetLocalizedString(emailAddressInvalidKey));
        Utility.Show(emailAddress.errorBorder, isIndependentUpdate: false);
    }

    /// <summary>
    /// The fade-out finishes before the login form fades in, because Append runs the tweens one
    /// after the other.
    /// </summary>
    void Hide()
    {
        var sequence = DOTween.Sequence();
        sequence.Append(Utility.Hide(canvasGroup, isIndependentUpdate: false));
        sequence.Append(Utility.Show(login, isIndependentUpdate: false));
    }
}
