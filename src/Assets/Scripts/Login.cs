/*
 * Drives the sign-in screen through its panels: login form, privacy policy, general terms,
 * account-creation success and password reset. An already loaded user skips the form and goes
 * straight to an agreement panel. New accounts are validated locally and must accept the privacy
 * policy and the general terms before CreateAccount sends anything. Logins go through DoLogin,
 * whose result either opens an agreement panel or calls Next to switch to the Dashboard scene.
 * Both coroutines map the server's login error code to a localized message and error borders,
 * which ResetErrors clears before each attempt.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public class Login : MonoBehaviour
{
    public CanvasGroup canvasGroup;
    public CanvasGroup logo;
    public CanvasGroup login;
    public CanvasGroup privacyPolicy;
    public CanvasGroup generalTerms;
    public CanvasGroup accountCreationSuccess;
    public UnityEngine.UI.Text accountCreationSuccessEmailAddress;
    public CanvasGroup passwordReset;
    public ValidatedInputField emailAddress;
    public ValidatedInputField password;
    public ErrorMessage errorMessage;
    public string createCredentialsInvalidKey;
    public string createEmailAddressInvalidKey;
    public string createPasswordTooShortKey;
    public string createEmailAddressAlreadyUsedKey;
    public string createServerFailedKey;
    public string loginCredentialsInvalidKey;
    public string loginCredentialsWrongKey;
    public string loginServerFailedKey;
    public string connectionFailedKey;

    /// <summary>
    /// Panels are set instantly with Init rather than faded, so the screen opens on the right
    /// panel.
    /// </summary>
    void Start()
    {
        Utility.Show(canvasGroup, false);
        var user = GameManager.Instance.User;
        if (user != null)
        {
            // auto-login
            Utility.Init(logo, isShown: false);
            // An auto-login user who has agreed to the privacy policy lands on the general terms
            // panel whatever hasAgreedToGeneralTerms says, and agreeing there saves and leaves.
            if (!user.hasAgreedToPrivacyPolicy)
            {
                Utility.Init(privacyPolicy, isShown: true);
            }
            else
            {
                Utility.Init(generalTerms, isShown: true);
            }
        }
        else
        {
            // show
            Utility.Init(logo, isShown: true);
            Utility.Init(login, isShown: true);
        }
    }

    /// <summary>
    /// Runs each time the object is enabled, so error borders and messages from an earlier visit
    /// start hidden without a fade.
    /// </summary>
    void OnEnable()
    {
        Utility.Init(emailAddress.errorBorder, isShown: false);
        Utility.Init(password.errorBorder, isShown: false);
        errorMessage.Init(isShown: false);
    }

    /// <summary>
    /// No request is sent here. After the local checks pass, the flow only moves to the privacy
    /// policy, and the account is created from OnGeneralTermsAgreeClick while no user is loaded.
    /// </summary>
    public void OnCreateAccountClick()
    {
        ResetErrors();
        if (!Utility.IsValidEmailAddress(emailAddress.inputField.text))
        {
            ShowEmailAddressInvalid();
            return;
        }
        if (password.inputField.text.Length < GameManager.Instance.minPasswordLength)
        {
            ShowPasswordTooShort();
            return;
        }
        var sequence = DOTween.Sequence();
        sequence.Append(Utility.Hide(login, isIndependentUpdate: false));
        sequence.Join(Utility.Hide(logo, isIndependentUpdate: false));
        sequence.Append(Utility.Show(privacyPolicy, isIndependentUpdate: false));
    }

    public void OnLoginClick()
    {
        ResetErrors();
        if (!Utility.IsValidEmailAddress(emailAddress.inputField.text) || password.inputField.text.Length < GameManager.Instance.minPasswordLength)
        {
            // register the same as login failure to hide which is wrong
            ShowLoginCredentialsWrong();
            return;
        }
        // Validation passed, so the network round trip runs as a coroutine and reports back
        // through the panels and the error message.
        StartCoroutine(DoLogin());
    }

    public void OnPasswordResetClick()
    {
        var sequence = DOTween.Sequence();
        sequence.Append(Utility.Hide(login, isIndependentUpdate: false));
        sequence.Append(Utility.Show(passwordReset, isIndependentUpdate: false));
    }

    public void OnPrivacyPolicyDenyClick()
    {
        // A loaded user is reset before going back to the login form. During account creation no
        // user exists yet, so only the panels change.
        if (GameManager.Instance.User != null)
        {
            GameManager.Instance.ResetUser();
        }
        var sequence = DOTween.Sequence();
        sequence.Append(Utility.Hide(privacyPolicy, isIndependentUpdate: false));
        sequence.Append(Utility.Show(login, isIndependentUpdate: false));
        sequence.Join(Utility.Show(logo, isIndependentUpdate: false));
    }

    public void OnPrivacyPolicyAgreeClick()
    {
        var user = GameManager.Instance.User;
        // With no user this is the account-creation path, which always goes on to the general
        // terms. A loaded user who already accepted them only needs the agreement saved.
        if (user == null || !user.hasAgreedToGeneralTerms)
        {
            var sequence = DOTween.Sequence();
            sequence.Append(Utility.Hide(privacyPolicy, isIndependentUpdate: false));
            sequence.Append(Utility.Show(generalTerms, isIndependentUpdate: false));
        }
        else
        {
            GameManager.Instance.SaveTermsAgreement();
            Next();
        }
    }

    public void OnGeneralTermsDenyClick()
    {
        if (GameManager.Instance.User != null)
        {
            GameManager.Instance.ResetUser();
        }
        var sequence = DOTween.Sequence();
        sequence.Append(Utility.Hide(generalTerms, isIndependentUpdate: false));
        sequence.Append(Utility.Show(login, isIndependentUpdate: false));
        sequence.Join(Utility.Show(logo, isIndependentUpdate: false));
    }

    public void OnGeneralTermsAgreeClick()
    {
        if (GameManager.Instance.User == null)
        {
            // The object is activated before StartCoroutine because Unity cannot start a coroutine
            // on an inactive GameObject.
            gameObject.SetActive(true);
            StartCoroutine(CreateAccount());
        }
        else
        {
            GameManager.Instance.SaveTermsAgreement();
            Next();
        }
    }

    public void OnNextClick()
    {
        Next();
    }

    /// <summary>
    /// The general terms fade starts alongside the request. The coroutine waits for whichever ends
    /// later, so the logo and the next panel never appear over the fading terms.
    /// </summary>
    IEnumerator CreateAccount()
    {
        var progressBar = GameManager.Instance.progressBar;
        progressBar.StartProgress();
        var hideGeneralTermsTween = Utility.Hide(generalTerms, isIndependentUpdate: false);
        var emailAddressString = emailAddress.inputField.text;
        var passwordString = password.inputField.text;
        // Credentials are read from the login form fields, which still hold what was typed before
        // the agreement panels.
        var request = new WebRequest(WebRequest.CreateBaseLoginUrl("CreateAccount", emailAddressString, passwordString));
        yield return request.Send(ignoreSignIn: false);
        // IsActive is false once the fade has finished and been removed, so a slow response skips
        // this wait.
        if (hideGeneralTermsTween.IsActive())
        {
            yield return hideGeneralTermsTween.WaitForCompletion();
        }
        progressBar.StopProgress();
        // The logo returns for both outcomes, next to either the success panel or the login form.
        Utility.Show(logo, isIndependentUpdate: false);
        var errorCode = request.GetChildErrorCode("login");
        // Code 0 means the account was created: the user is parsed with create set and the typed
        // credentials are stored.
        if (errorCode == 0)
        {
            // success
            GameManager.Instance.ParseUser(request.Result, create: true);
            CustomPlayerPrefs.SaveLoginCredentials(emailAddressString, passwordString);
            accountCreationSuccessEmailAddress.text = emailAddressString;
            Utility.Show(accountCreationSuccess, isIndependentUpdate: false);
        }
        else
        {
            // Any failure returns to the login form so the user can correct the fields that the
            // message and borders point at.
            Utility.Show(login, isIndependentUpdate: false);
            // error message
            switch (errorCode)
            {
                case 1: // AccountInvalid
                    errorMessage.Show(LocalizationManager.Instance.GetLocalizedString(createCredentialsInvalidKey));
                    Utility.Show(emailAddress.errorBorder, isIndependentUpdate: false);
                    Utility.Show(password.errorBorder, isIndependentUpdate: false);
                    break;
                case 2: // EmailAddressInvalid
                    ShowEmailAddressInvalid();
                    break;
                case 3: // PasswordTooShort
                    ShowPasswordTooShort();
                    break;
                case 4: // EmailAddressAlreadyUsed
                    errorMessage.Show(LocalizationManager.Instance.GetLocalizedString(createEmailAddressAlreadyUsedKey));
                    Utility.Show(emailAddress.errorBorder, isIndependentUpdate: false);
                    break;
                case 5: // CreateServerFailed
                    errorMessage.Show(LocalizationManager.Instance.GetLocalizedString(createServerFailedKey));
                    break;
                default: // InvalidResponse or RequestFailed
                    errorMessage.Show(LocalizationManager.Instance.GetLocalizedString(connectionFailedKey));
                    break;
            }
        }
    }

    IEnumerator DoLogin()
    {
        // Interaction on this object's CanvasGroup is off while the request is in flight, which
        // blocks repeat clicks. It is restored before the result is handled.
        var canvasGroup = GetComponent<CanvasGroup>();
        canvasGroup.interactable = false;
        var progressBar = GameManager.Instance.progressBar;
        progressBar.StartProgress();
        var emailAddressString = emailAddress.inputField.text;
        var passwordString = password.inputField.text;
        var request = new WebRequest(WebRequest.CreateBaseLoginUrl("Login", emailAddressString, passwordString));
        yield return request.Send(ignoreSignIn: false);
        progressBar.StopProgress();
        canvasGroup.interactable = true;
        var errorCode = request.GetChildErrorCode("login");
        switch (errorCode)
        {
            case 0: // success
                var user = GameManager.Instance.ParseUser(request.Result, create: false);
                // Promo users get empty credentials stored instead of what was typed.
                if (user.type == User.Type.Promo)
                {
                    CustomPlayerPrefs.SaveLoginCredentials(string.Empty, string.Empty);
                }
                else
                {
                    CustomPlayerPrefs.SaveLoginCredentials(emailAddressString, passwordString);
                }
                // Same routing as the auto-login in Start, except that a user who accepted both
                // agreements goes straight to the Dashboard via Next.
                if (!user.hasAgreedToPrivacyPolicy)
                {
                    var sequence = DOTween.Sequence();
                    sequence.Append(Utility.Hide(login, isIndependentUpdate: false));
                    sequence.Join(Utility.Hide(logo, isIndependentUpdate: false));
                    sequence.Append(Utility.Show(privacyPolicy, isIndependentUpdate: false));
                }
                else if (!user.hasAgreedToGeneralTerms)
                {
                    var sequence = DOTween.Sequence();
                    sequence.Append(Utility.Hide(login, isIndependentUpdate: false));
                    sequence.Join(Utility.Hide(logo, isIndependentUpdate: false));
                    sequence.Append(Utility.Show(generalTerms, isIndependentUpdate: false));
                }
                else
                {
                    Next();
                }
                break;
            case 1: // AccountInvalid
                errorMessage.Show(LocalizationManager.Instance.GetLocalizedString(loginCredentialsInvalidKey));
                Utility.Show(emailAddress.errorBorder, isIndependentUpdate: false);
                Utility.Show(password.errorBorder, isIndependentUpdate: false);
                break;
            case 2: // CredentialsWrong
                ShowLoginCredentialsWrong();
                break;
            case 3: // LoginServerFailed
                errorMessage.Show(LocalizationManager.Instance.GetLocalizedString(loginServerFailedKey));
                break;
            default: // InvalidResponse or RequestFailed
                errorMessage.Show(LocalizationManager.Instance.GetLocalizedString(connectionFailedKey));
                break;
        }
    }

    void ShowEmailAddressInvalid()
    {
        errorMessage.Show(LocalizationManager.Instance.GetLocalizedString(createEmailAddressInvalidKey));
        Utility.Show(emailAddress.errorBorder, isIndependentUpdate: false);
    }

    void ShowPasswordTooShort()
    {
        // The minimum length is passed as a format argument so the message can state it.
        errorMessage.Show(LocalizationManager.Instance.GetLocalizedString(createPasswordTooShortKey, GameManager.Instance.minPasswordLength));
        Utility.Show(password.errorBorder, isIndependentUpdate: false);
    }

    void ShowLoginCredentialsWrong()
    {
        errorMessage.Show(LocalizationManager.Instance.GetLocalizedString(loginCredentialsWrongKey));
        Utility.Show(emailAddress.errorBorder, isIndependentUpdate: false);
        Utility.Show(password.errorBorder, isIndependentUpdate: false);
    }

    /// <summary>
    /// Fades rather than snaps, so an error from the previous attempt disappears while the new one
    /// is being checked.
    /// </summary>
    void ResetErrors()
    {
        errorMessage.Hide();
        Utility.Hide(emailAddress.errorBorder, isIndependentUpdate: false);
        Utility.Hide(password.errorBorder, isIndependentUpdate: false);
    }

    void Next()
    {
        // The scene switch gets the completion wait of this canvas's fade, so it can happen after
        // the screen has faded out.
        GameManager.Instance.SwitchActiveScene("Dashboard", Utility.Hide(canvasGroup, isIndependentUpdate: false).WaitForCompletion());
    }
}
