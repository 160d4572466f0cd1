// Host: the account scenes, Login (with the password reset) and Dashboard (with the profile and its dialogs).
using UnityEngine;
using UnityEngine.UI;
using static SceneBuilder;

/// <summary>
/// Each scene follows the same order: Add the component, set the values Fill would skip, Fill to
/// create the missing children, then reparent, label and hide.
/// </summary>
public static class AccountScenes
{
    public static void Login()
    {
        var root = Root("Login");
        var login = Add<Login>(root);
        // Fill never creates strings, so every key is set by hand.
        login.createCredentialsInvalidKey = "Login.CredentialsInvalid";
        login.createEmailAddressInvalidKey = "Account.EmailAddressInvalid";
        login.createPasswordTooShortKey = "Account.PasswordTooShort";
        login.createEmailAddressAlreadyUsedKey = "Account.EmailAddressAlreadyUsed";
        login.createServerFailedKey = "Login.CreateServerFailed";
        login.loginCredentialsInvalidKey = "Login.CredentialsInvalid";
        login.loginCredentialsWrongKey = "Login.CredentialsWrong";
        login.loginServerFailedKey = "Login.ServerFailed";
        login.connectionFailedKey = "Account.ConnectionFailed";
        Fill(login);
        // Moves the fields Fill created under the login group, so fading that group fades them
        // too.
        Parent(login.login.transform, login.emailAddress, login.password, login.errorMessage);
        Parent(login.accountCreationSuccess.transform, login.accountCreationSuccessEmailAddress);
        Label(login.logo.transform, "Login.Login");
        Label(login.privacyPolicy.transform, "PrivacyPolicy.Text");
        Label(login.generalTerms.transform, "GeneralTerms.Text");
        Label(login.accountCreationSuccess.transform, "Login.AccountCreationSuccess", "label");

        // The dialog sits on the CanvasGroup object Fill made, and its links are set before
        // Fill(passwordReset), so Fill keeps them and only creates what is missing.
        var passwordReset = login.passwordReset.gameObject.AddComponent<PasswordReset>();
        passwordReset.canvasGroup = login.passwordReset;
        passwordReset.login = login.login;
        passwordReset.loginEmailAddress = login.emailAddress;
        passwordReset.emailAddressInvalidKey = "PasswordReset.EmailAddressInvalid";
        passwordReset.emailAddressChangePendingKey = "PasswordReset.EmailAddressChangePending";
        passwordReset.serverFailedKey = "Account.ServerFailed";
        passwordReset.connectionFailedKey = "Account.ConnectionFailed";
        Fill(passwordReset);
        Parent(passwordReset.input.transform, passwordReset.emailAddress, passwordReset.errorMessage);
        Parent(passwordReset.success.transform, passwordReset.emailAddressText);
        Label(passwordReset.success.transform, "PasswordReset.Success", "label");
        Hidden(login.canvasGroup, login.logo, login.login, login.privacyPolicy, login.generalTerms, login.accountCreationSuccess, login.passwordReset);
        // Deactivated as well as hidden, so Host.Click reports it as inactive until code activates
        // it.
        login.passwordReset.gameObject.SetActive(false);
    }

    public static void Dashboard()
    {
        var root = Root("Dashboard");
        var dashboard = Add<Dashboard>(root);
        // Added by name before any Fill, so Create can reuse Profile and DateSelection for fields
        // of matching type and name instead of making copies.
        var profile = Add<Profile>(dashboard.transform, "profile");
        profile.genderLocalizationKey = "Profile.Gender";
        profile.maleLocalizationKey = "Profile.Male";
        profile.femaleLocalizationKey = "Profile.Female";
        profile.saveLocalizationKey = "Profile.Save";
        profile.nextLocalizationKey = "Profile.Next";
        profile.cancelLocalizationKey = "Profile.Cancel";
        profile.skipLocalizationKey = "Profile.Skip";
        var dateSelection = Add<DateSelection>(profile.transform, "dateSelection");
        Fill(profile);
        // genderText is created by Fill(profile), so its key can only be copied in afterwards.
        profile.genderText.key = profile.genderLocalizationKey;
        dateSelection.minYear = 1900;
        dateSelection.dateLocalizationKey = "Date";
        dateSelection.monthLocalizationKeys = new string[12];
        for (int i = 0; i < 12; i++)
            dateSelection.monthLocalizationKeys[i] = "Month." + (i + 1);
        // Set before Fill(dateSelection), so Fill keeps the restricted picker and creates only the
        // other pickers.
        dateSelection.yearPicker = Add<ScrollPickerRestricted>(dateSelection.transform, "yearPicker");
        Fill(dashboard);
        Fill(dateSelection);
        foreach (var picker in new[] { dateSelection.yearPicker, dateSelection.monthPicker, dateSelection.dayPicker })
        {
            Fill(picker);
            // A 240-high scroll area with 80-high items shows three items at a time.
            Size(picker.scrollRect, 200f, 240f);
            Size(picker.itemPrefab, 200f, 80f);
            if (picker is ScrollPickerUnrestricted)
                picker.scrollRect.onValueChanged.AddListener(((ScrollPickerUnrestricted)picker).OnValueChanged);
        }
        var yearPicker = (ScrollPickerRestricted)dateSelection.yearPicker;
        ButtonOf(yearPicker.upButton, yearPicker.ScrollUp);
        ButtonOf(yearPicker.downButton, yearPicker.ScrollDown);

        // The Labels get Buttons and are named startButton and profileButton, so each can be
        // reached as a child by name.
        ButtonOf(Label(dashboard.content.transform, "Dashboard.Start", "startButton"), dashboard.OnStartClick);
        ButtonOf(Label(dashboard.content.transform, "Dashboard.Profile", "profileButton"), dashboard.OnProfileClick);
        Parent(dashboard.content.transform, dashboard.userName);
        Parent(profile.input.transform, profile.emailAddress, profile.password, profile.firstName, profile.lastName, profile.genderText,
            profile.maleToggle, profile.femaleToggle, profile.dateOfBirth, profile.streetAddress, profile.zipCode, profile.city,
            profile.country, profile.newsletterToggle, profile.saveButtonText, profile.cancelButtonText, profile.confirmationPendingInfo.transform);
        ButtonOf(profile.saveButtonText, profile.OnSaveClick);
        ButtonOf(profile.cancelButtonText, profile.OnCancelClick);
        foreach (var gender in new[] { profile.maleToggle, profile.femaleToggle })
        {
            // Turning one toggle on sets the other to off, which fires the other's listeners.
            // Turning a toggle off changes nothing further, so the two listeners don't loop.
            var other = gender == profile.maleToggle ? profile.femaleToggle : profile.maleToggle;
            gender.iconColorOn = Color.white;
            gender.iconColorOff = Color.gray;
            gender.toggle.onValueChanged.AddListener(gender.OnValueChanged);
            gender.toggle.onValueChanged.AddListener(isOn =>
            {
                if (isOn)
                    other.toggle.isOn = false;
            });
            gender.toggle.onValueChanged.AddListener(isOn => profile.OnGenderToggleValueChanged());
        }

        var countrySelection = profile.countrySelection;
        for (int id = 1; id <= 10; id++)
        {
            // Each lambda gets its own copy of the id, because all iterations of a for loop share
            // its variable.
            int countryId = id;
            // Named like Fill's array children, so Host.Get can reach one as
            // countrySelection.country[3].
            ButtonOf(Label(countrySelection.transform, "Country." + id, "country[" + id + "]"), () => countrySelection.OnCountryClick(countryId));
        }
        ButtonOf(Label(countrySelection.transform, "Profile.Cancel", "cancelButton"), countrySelection.OnCancelClick);

        // Uses the same pattern as the password reset: the component goes on Fill's CanvasGroup
        // object, and its links and keys are set before Fill.
        var emailAddressChange = profile.emailAddressChange.gameObject.AddComponent<EmailAddressChange>();
        emailAddressChange.canvasGroup = profile.emailAddressChange;
        emailAddressChange.emailAddressInvalidKey = "Account.EmailAddressInvalid";
        emailAddressChange.emailAddressAlreadyUsedKey = "Account.EmailAddressAlreadyUsed";
        emailAddressChange.passwordTooShortKey = "Account.PasswordTooShort";
        emailAddressChange.passwordWrongKey = "Account.PasswordWrong";
        emailAddressChange.serverFailedKey = "Account.ServerFailed";
        emailAddressChange.connectionFailedKey = "Account.ConnectionFailed";
        Fill(emailAddressChange);
        Parent(emailAddressChange.input.transform, emailAddressChange.emailAddress, emailAddressChange.password, emailAddressChange.errorMessage);
        Parent(emailAddressChange.success.transform, emailAddressChange.emailAddressText);
        Label(emailAddressChange.success.transform, "EmailAddressChange.Success", "label");

        var passwordChange = profile.passwordChange.gameObject.AddComponent<PasswordChange>();
        passwordChange.canvasGroup = profile.passwordChange;
        passwordChange.passwordTooShortKey = "Account.PasswordTooShort";
        passwordChange.passwordWrongKey = "Account.PasswordWrong";
        passwordChange.serverFailedKey = "Account.ServerFailed";
        passwordChange.connectionFailedKey = "Account.ConnectionFailed";
        Fill(passwordChange);

        // Hidden after every Fill has run, so each group exists. The dialogs and the profile are
        // also deactivated, which makes Host.Show skip them and Click refuse them.
        Hidden(dashboard.canvasGroup, dateSelection.canvasGroup, countrySelection.canvasGroup, profile.emailAddressChange, profile.passwordChange);
        foreach (var dialog in new[] { dateSelection.canvasGroup, countrySelection.canvasGroup, profile.emailAddressChange, profile.passwordChange })
            dialog.gameObject.SetActive(false);
        profile.gameObject.SetActive(false);
    }
}
