// Tests of the account screens (login, account creation, terms, password reset, dashboard, profile) and the error codes they rest on, driven through the host's commands.
using System.IO;
using System.Net;
using System.Net.Sockets;
using UnityEngine;
using Xunit;

public class AccountTests
{
    /// <summary>
    /// Looks up the localized text for a key with its format arguments, so expected messages follow
    /// the current localization instead of being written out in the tests.
    /// </summary>
    private static string L(string key, params object[] args)
    {
        return LocalizationManager.Instance.GetLocalizedString(key, args);
    }

    /// <summary>
    /// Reads the alpha of the CanvasGroup at a harness path; the tests treat 1 as a panel being
    /// shown and 0 as hidden.
    /// </summary>
    private static float Alpha(Harness h, string path)
    {
        return h.Get<CanvasGroup>(path).alpha;
    }

    // The error message a screen shows, null when none is shown.
    private static string Error(Harness h, string screen)
    {
        // A message counts only while its canvas group has an alpha above zero, so text left
        // behind in a hidden message still reads as null.
        return Alpha(h, screen + ".errorMessage.canvasGroup") > 0f ? h.Get<string>(screen + ".errorMessage.text.text") : null;
    }

    /// <summary>
    /// Starts the request as a coroutine on the GameManager, lets the harness run one "wait 0"
    /// step, and returns the error code the request reads from the named child of the answer. The
    /// last test pins the meanings: 2 is a code the server sent, -2 means the answer lacks that
    /// child, and -1 means no usable answer.
    /// </summary>
    private static int Code(Harness h, string url, string child)
    {
        var request = new WebRequest(url);
        h.Get<GameManager>("GameManager").StartCoroutine(request.Send(true));
        h.Run("wait 0");
        return request.GetChildErrorCode(child);
    }

    // The URL and the body of the request that the commands send, caught by a listener of the test's own.
    private static string[] Sent(Harness h, params string[] commands)
    {
        // Port 0 makes the system pick a free loopback port; the probe stops at once so that the
        // HttpListener below can register that port.
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        var address = "http://127.0.0.1:" + ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        using var listener = new HttpListener();
        listener.Prefixes.Add(address + "/");
        listener.Start();
        // Only the first request is caught. The continuation reads its body, closes the response
        // with no content and yields the raw URL (path plus query) and the body.
        var sent = listener.GetContextAsync().ContinueWith(context =>
        {
            var body = new StreamReader(context.Result.Request.InputStream).ReadToEnd();
            context.Result.Response.Close();
            return new[] { context.Result.Request.RawUrl, body };
        });
        var apiUrl = h.Get<string>("GameManager.apiUrl");
        h.Run("set GameManager.apiUrl " + address);
        h.Run(commands);
        h.Run("set GameManager.apiUrl " + apiUrl);
        // A request that never arrives fails the test after ten seconds instead of hanging it.
        Assert.True(sent.Wait(10000), "no request");
        return sent.Result;
    }

    /// <summary>
    /// After one login, a restart lands on the Dashboard with no input, using the saved
    /// credentials. Once the password is changed on the server's account, the saved one is stale,
    /// and the next restart falls back to the Login scene with the login panel shown.
    /// </summary>
    [Fact]
    public void StartLogsInByItselfWithTheSavedCredentials()
    {
        using var h = new Harness();
        Assert.Equal(1f, Alpha(h, "Login.login"));
        h.LogIn();
        h.Restart();
        Assert.Equal("Dashboard", h.Scene);
        Assert.Equal("anna@example.com", h.Get<string>("Dashboard.userName.text"));
        h.Server.Find("anna@example.com").password = "changed1";
        h.Restart();
        Assert.Equal("Login", h.Scene);
        Assert.Equal(1f, Alpha(h, "Login.login"));
    }

    /// <summary>
    /// Two failures give the same CredentialsWrong message: an address with no dot after the @,
    /// which finds no account, and a wrong password. Only the second is checked for the password
    /// field's error border. A successful login stores the address in CustomPlayerPrefs.
    /// </summary>
    [Fact]
    public void LogInShowsWhatIsWrong()
    {
        using var h = new Harness();
        h.Server.AddAccount("ben@example.com", "secret1", true);
        h.Run("type Login.emailAddress ben@example", "type Login.password secret1", "call Login.OnLoginClick");
        Assert.Equal(L("Login.CredentialsWrong"), Error(h, "Login"));
        h.Run("type Login.emailAddress ben@example.com", "type Login.password secret2", "call Login.OnLoginClick");
        Assert.Equal(L("Login.CredentialsWrong"), Error(h, "Login"));
        Assert.Equal(1f, Alpha(h, "Login.password.errorBorder"));
        h.Run("type Login.password secret1");
        // The captured request must keep the password out of the URL and send it in the form body.
        var sent = Sent(h, "call Login.OnLoginClick");
        Assert.DoesNotContain("secret1", sent[0]);
        Assert.Contains("password=secret1", sent[1]);
        h.Run("call Login.OnLoginClick");
        Assert.Equal("Dashboard", h.Scene);
        Assert.Equal("ben@example.com", CustomPlayerPrefs.EmailAddress);
    }

    /// <summary>
    /// Creating an account runs as three clicks: create, agree to the privacy policy, agree to the
    /// general terms. A five-character password is refused with the message for a minimum of 6, and
    /// ben's taken address with EmailAddressAlreadyUsed. A new address shows the success panel with
    /// that address. Next then opens the Dashboard with the profile offering Skip rather than Save,
    /// and the server account has terms set.
    /// </summary>
    [Fact]
    public void CreateAccountAfterTheTermsOpensTheProfile()
    {
        using var h = new Harness();
        h.Server.AddAccount("ben@example.com", "secret1", true);
        h.Run("type Login.emailAddress ben@example.com", "type Login.password 12345", "call Login.OnCreateAccountClick");
        Assert.Equal(L("Account.PasswordTooShort", 6), Error(h, "Login"));
        var create = new[] { "call Login.OnCreateAccountClick", "call Login.OnPrivacyPolicyAgreeClick", "call Login.OnGeneralTermsAgreeClick" };
        h.Run("type Login.password secret1");
        h.Run(create);
        Assert.Equal(L("Account.EmailAddressAlreadyUsed"), Error(h, "Login"));
        h.Run("type Login.emailAddress cleo@example.com");
        h.Run(create);
        Assert.Equal(1f, Alpha(h, "Login.accountCreationSuccess"));
        Assert.True(h.IsShown("accountCreationSuccessEmailAddress \"cleo@example.com\""));
        h.Run("call Login.OnNextClick");
        Assert.Equal("Dashboard", h.Scene);
        Assert.Equal("Profile.Skip", h.Get<string>("Profile.cancelButtonText.Key"));
        Assert.True(h.Server.Find("cleo@example.com").terms);
    }

    /// <summary>
    /// An account added with agreed false brings up the privacy policy after login. Denying it
    /// clears GameManager.User and returns to the login panel. Logging in again and agreeing to the
    /// privacy policy and then the general terms reaches the Dashboard, and both flags are then set
    /// on the server's account.
    /// </summary>
    [Fact]
    public void TermsDeniedSignOutAndAgreedAreSaved()
    {
        using var h = new Harness();
        h.Server.AddAccount("dora@example.com", "secret1", false);
        h.Run("type Login.emailAddress dora@example.com", "type Login.password secret1", "call Login.OnLoginClick");
        Assert.Equal(1f, Alpha(h, "Login.privacyPolicy"));
        h.Run("call Login.OnPrivacyPolicyDenyClick");
        Assert.Null(h.Get("GameManager.User"));
        Assert.Equal(1f, Alpha(h, "Login.login"));
        h.Run("call Login.OnLoginClick", "call Login.OnPrivacyPolicyAgreeClick");
        Assert.Equal(1f, Alpha(h, "Login.generalTerms"));
        h.Run("call Login.OnGeneralTermsAgreeClick");
        Assert.Equal("Dashboard", h.Scene);
        var account = h.Server.Find("dora@example.com");
        Assert.True(account.privacy && account.terms);
    }

    /// <summary>
    /// The reset screen is prefilled with the address from the login screen. An address without an
    /// account (eve rather than eva) gives EmailAddressInvalid. A known address shows the address
    /// the mail went to, and Next returns to login with that address filled in. The second round
    /// checks the prefill again and ends on the success panel.
    /// </summary>
    [Fact]
    public void PasswordResetNeedsAnAccountsAddress()
    {
        using var h = new Harness();
        h.Server.AddAccount("eva@example.com", "secret1", true);
        h.Run("type Login.emailAddress eve@example.com", "call Login.OnPasswordResetClick");
        Assert.Equal("eve@example.com", h.Get<string>("PasswordReset.emailAddress.inputField.text"));
        h.Run("call PasswordReset.OnSendClick");
        Assert.Equal(L("PasswordReset.EmailAddressInvalid"), Error(h, "PasswordReset"));
        h.Run("type PasswordReset.emailAddress eva@example.com", "call PasswordReset.OnSendClick");
        Assert.True(h.IsShown("emailAddressText \"eva@example.com\""));
        h.Run("call PasswordReset.OnNextClick");
        Assert.Equal(1f, Alpha(h, "Login.login"));
        Assert.Equal("eva@example.com", h.Get<string>("Login.emailAddress.inputField.text"));
        h.Run("type Login.emailAddress eve@example.com", "call Login.OnPasswordResetClick");
        Assert.Equal("eve@example.com", h.Get<string>("PasswordReset.emailAddress.inputField.text"));
        h.Run("type PasswordReset.emailAddress eva@example.com", "call PasswordReset.OnSendClick");
        Assert.Equal(1f, Alpha(h, "PasswordReset.success"));
    }

    /// <summary>
    /// While the profile panel is open over the Dashboard, it offers Save rather than Skip, and the
    /// host refuses the start button with a "cannot use startButton" reply. After the profile is
    /// cancelled, start opens PlayerSetup.
    /// </summary>
    [Fact]
    public void DashboardShowsTheProfileAndStartsAGame()
    {
        using var h = new Harness();
        h.LogIn();
        h.Run("click Dashboard.content.profileButton");
        Assert.Equal(1f, Alpha(h, "Profile.input"));
        Assert.Equal("Profile.Save", h.Get<string>("Profile.saveButtonText.Key"));
        Assert.Contains("cannot use startButton", h.Host.Run("click Dashboard.content.startButton"));
        h.Run("click Profile.cancelButtonText");
        Assert.Equal(0f, Alpha(h, "Profile.input"));
        Assert.Equal(1f, Alpha(h, "Dashboard.content"));
        h.Run("click Dashboard.content.startButton");
        Assert.Equal("PlayerSetup", h.Scene);
    }

    [Fact]
    public void ProfileIsSaved()
    {
        using var h = new Harness();
        h.Server.AddAccount("finn@example.com", "secret1", true);
        // Female is clicked before male, so the saved sex shows the last choice. The first country
        // dialog is cancelled to check that this does not block picking country[2] on the second
        // try.
        h.Run("type Login.emailAddress finn@example.com", "type Login.password secret1", "call Login.OnLoginClick",
            "type Profile.firstName Finn", "type Profile.lastName Berg", "click Profile.femaleToggle.toggle",
            "click Profile.maleToggle.toggle", "type Profile.city Wien", "call Profile.OnCountryClick",
            "click CountrySelection.cancelButton", "call Profile.OnCountryClick", "click CountrySelection.country[2]",
            "call Profile.OnDateOfBirthClick", "click DateSelection.yearPicker.upButton", "call DateSelection.OnOkClick",
            "click Profile.newsletterToggle", "click Profile.saveButtonText");
        var account = h.Server.Find("finn@example.com");
        // The server receives the date of birth as 1991-01-01 while the profile displays
        // 01.01.1991, and country 2 displays as Österreich.
        Assert.Equal(new[] { "Finn", "Berg", "m", "Wien", "1991-01-01" },
            new[] { account.firstname, account.lastname, account.sex, account.city, account.dob });
        Assert.True(account.country == 2 && account.newsletter && account.complemented);
        Assert.True(h.IsShown("userName \"Finn Berg\""));
        h.Run("click Dashboard.content.profileButton");
        Assert.True(h.IsShown("country [input \"Österreich\"]") && h.IsShown("dateOfBirth [input \"01.01.1991\"]"));
        // With the server stopped, the save fails. The profile stays open, and neither the user's
        // first name nor the dashboard name takes the new value.
        h.Server.Stop();
        h.Run("type Profile.firstName Greta", "click Profile.saveButtonText");
        Assert.Equal(1f, Alpha(h, "Profile.input"));
        Assert.Equal("Finn", h.Get<string>("GameManager.User.firstName"));
        Assert.Equal("Finn Berg", h.Get<string>("Dashboard.userName.text"));
    }

    [Fact]
    public void EmailAddressChangeKeepsTheOldAddressUntilConfirmed()
    {
        using var h = new Harness();
        h.Server.AddAccount("hans@example.com", "secret1", true);
        // Changing to hans's address, which is already in use, gives EmailAddressAlreadyUsed; a
        // wrong password then gives PasswordWrong.
        h.LogIn("gina@example.com");
        h.Run("click Dashboard.content.profileButton", "call Profile.OnEmailAddressClick",
            "type EmailAddressChange.emailAddress hans@example.com", "type EmailAddressChange.password secret1",
            "call EmailAddressChange.OnOkClick");
        Assert.Equal(L("Account.EmailAddressAlreadyUsed"), Error(h, "EmailAddressChange"));
        h.Run("type EmailAddressChange.emailAddress gina@example.org", "type EmailAddressChange.password secret2",
            "call EmailAddressChange.OnOkClick");
        Assert.Equal(L("Account.PasswordWrong"), Error(h, "EmailAddressChange"));
        h.Run("type EmailAddressChange.password secret1");
        // Only the URL is checked here: the password must not appear in it.
        Assert.DoesNotContain("secret1", Sent(h, "call EmailAddressChange.OnOkClick")[0]);
        // After the change the profile shows the new address, and the previous address is kept in
        // CustomPlayerPrefs.EmailAddressOld.
        h.Run("call EmailAddressChange.OnOkClick", "call EmailAddressChange.OnSuccessOkClick");
        Assert.True(h.IsShown("emailAddress [input \"gina@example.org\"]"));
        Assert.Equal("gina@example.com", CustomPlayerPrefs.EmailAddressOld);
        // Reopening the change dialog shows the input panel again with the password field emptied.
        h.Run("call Profile.OnEmailAddressClick");
        Assert.Equal(1f, Alpha(h, "EmailAddressChange.input"));
        Assert.Equal("", h.Get<string>("EmailAddressChange.password.inputField.text"));
        h.Restart();
        Assert.Equal("Dashboard", h.Scene);
        File.Delete(h.PrefsPath);
        h.Restart();
        h.Run("call Login.OnPasswordResetClick", "type PasswordReset.emailAddress gina@example.org", "call PasswordReset.OnSendClick");
        Assert.Equal(L("PasswordReset.EmailAddressChangePending"), Error(h, "PasswordReset"));
    }

    /// <summary>
    /// A wrong current password gives PasswordWrong; cancelling and reopening clears both the error
    /// and the field. A three-character new password gives PasswordTooShort with 6. After the real
    /// change, the profile panel is back, the server holds secret2, and a restart still logs in, so
    /// the saved credentials follow the new password.
    /// </summary>
    [Fact]
    public void PasswordChangeNeedsTheCurrentPassword()
    {
        using var h = new Harness();
        h.LogIn();
        h.Run("click Dashboard.content.profileButton", "call Profile.OnPasswordClick", "type PasswordChange.currentPassword secret9",
            "type PasswordChange.newPassword secret2", "call PasswordChange.OnOkClick");
        Assert.Equal(L("Account.PasswordWrong"), Error(h, "PasswordChange"));
        h.Run("call PasswordChange.OnCancelClick", "call Profile.OnPasswordClick");
        Assert.Null(Error(h, "PasswordChange"));
        Assert.Equal("", h.Get<string>("PasswordChange.currentPassword.inputField.text"));
        h.Run("type PasswordChange.currentPassword secret1", "type PasswordChange.newPassword abc", "call PasswordChange.OnOkClick");
        Assert.Equal(L("Account.PasswordTooShort", 6), Error(h, "PasswordChange"));
        h.Run("type PasswordChange.newPassword secret2");
        var sent = Sent(h, "call PasswordChange.OnOkClick");
        Assert.DoesNotContain("secret", sent[0]);
        // Both passwords travel in the form body, in this order, while the check above keeps any
        // "secret" out of the URL.
        Assert.Contains("password=secret1&password_new=secret2", sent[1]);
        h.Run("call PasswordChange.OnOkClick");
        Assert.Equal(1f, Alpha(h, "Profile.input"));
        Assert.Equal("secret2", h.Server.Find("anna@example.com").password);
        h.Restart();
        Assert.Equal("Dashboard", h.Scene);
    }

    [Fact]
    public void WebRequestTellsServerCodesFromFailures()
    {
        using var h = new Harness();
        var login = WebRequest.CreateBaseLoginUrl("Login", "nobody@example.com", "secret1");
        Assert.Equal(2, Code(h, login, "login"));
        Assert.Equal(-2, Code(h, login, "changeemail"));
        Assert.Equal(-1, Code(h, h.Server.Url + "/Unknown.php", "login"));
        h.Server.Stop();
        Assert.Equal(-1, Code(h, login, "login"));
        h.Run("type Login.emailAddress ben@example.com", "type Login.password secret1", "call Login.OnLoginClick");
        Assert.Equal(L("Account.ConnectionFailed"), Error(h, "Login"));
    }
}
