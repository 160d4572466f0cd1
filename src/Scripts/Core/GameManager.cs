/*
 * Persistent hub for the session. On start it tries to sign in with saved credentials and opens
 * either the Login or the Dashboard scene. It then holds the signed-in User, the players and the
 * turn order of a game, and sends fire-and-forget API calls. Scenes are loaded additively and
 * switched by unloading the active one, which leaves the scene holding this manager loaded.
 * StartGame must run before the player and round members are used, because they read the list it
 * stores.
 */
using System.Collections;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;

public class GameManager : Singleton<GameManager>
{
    public CanvasGroup backButton;
    public CanvasGroup nextButton;
    public CanvasGroup helpButton;
    public SettingsButton settingsButton;
    public Settings settings;
    public ProgressBar progressBar;
    public Column[] columns;
    public Character[] characters;
    public int minRow;
    public int maxRow;
    public int roundCount;
    public string[] randomEventsStart;
    public string[] randomEventsInGame;
    public float randomEventProbability;
    public bool areRandomEventsEnabled = true;
    public int minPasswordLength = 6;
    public float webRequestTimeout = 10f;
    public string apiUrl;
    public string turnStartScene = "Game";

    /// <summary>
    /// Null until a login reply is parsed, and null again after ResetUser.
    /// </summary>
    private User user;
    /// <summary>
    /// True only while Start's auto-login request runs. WebRequest.Send waits on it unless told to
    /// ignore it.
    /// </summary>
    private bool isSigningIn;
    private List<Player> players;
    private int activePlayerIndex;
    private int round;
    private bool isTutorialEnabled;
    private bool isFlowAscending = true;
    /// <summary>
    /// A fresh copy is made for each game, so changes to it leave randomEventsStart as set in the
    /// inspector.
    /// </summary>
    private List<string> availableRandomEventsStart;

    private IEnumerator Start()
    {
        // Read once at startup from the first-game preference. EndGame clears it for later games
        // in this session.
        isTutorialEnabled = CustomPlayerPrefs.IsFirstGame;
        var sceneName = "Login";
        if (!string.IsNullOrEmpty(CustomPlayerPrefs.EmailAddress) && !string.IsNullOrEmpty(CustomPlayerPrefs.Password))
        {
            // auto-login with the saved credentials
            isSigningIn = true;
            var request = new WebRequest(WebRequest.CreateBaseLoginUrl("Login", CustomPlayerPrefs.EmailAddress, CustomPlayerPrefs.Password));
            yield return request.Send(ignoreSignIn: true);
            isSigningIn = false;
            // 0 means the login succeeded. Any other code, including -1 and -2 from WebRequest,
            // leaves the Login scene as the target.
            if (request.GetChildErrorCode("login") == 0)
            {
                // GetChildErrorCode returned 0, so Result["login"] is a JObject, which ParseUser
                // requires.
                ParseUser(request.Result, create: false);
                // A signed-in user who lacks either agreement still gets the Login scene, while
                // user stays set.
                if (user.hasAgreedToPrivacyPolicy && user.hasAgreedToGeneralTerms)
                {
                    sceneName = "Dashboard";
                }
            }
        }
        // The additive load keeps this manager's scene. The new scene is then made active, so new
        // objects go into it and the next SwitchActiveScene unloads it.
        yield return SceneManager.LoadSceneAsync(sceneName, LoadSceneMode.Additive);
        SceneManager.SetActiveScene(SceneManager.GetSceneByName(sceneName));
    }

    public string ApiUrl
    {
        get { return apiUrl; }
    }

    public User User
    {
        get { return user; }
        set { user = value; }
    }

    public bool IsSigningIn
    {
        get { return isSigningIn; }
    }

    public User ParseUser(JObject result, bool create)
    {
        // The cast gives null if the reply has no "login" object, so callers must pass a reply
        // whose "login" child exists.
        user = User.Parse((JObject)result["login"]);
        // Records whether the caller created the account. Auto-login at startup passes false.
        user.isNew = create;
        return user;
    }

    public void ResetUser()
    {
        user = null;
        // Emptying the saved credentials makes the next start skip auto-login, since Start needs
        // both values to be non-empty.
        CustomPlayerPrefs.SaveLoginCredentials(string.Empty, string.Empty);
    }

    public void SaveTermsAgreement()
    {
        user.hasAgreedToPrivacyPolicy = true;
        user.hasAgreedToGeneralTerms = true;
        // The local flags change at once. The request's outcome is not checked.
        Send("/AgreeTerms.php?sid=" + user.sessionId + "&privacy=1&terms=1");
    }

    public void SaveScore(int score, int scoreBase, bool isBonus, bool isMultiplied, int playerIndex, int duration)
    {
        // For example, score 12, base 10, bonus true, not multiplied, player 0 and duration 30
        // give "&score=12&base=10&bonus=1&multiplied=0&player=0&duration=30" after the session id.
        Send("/SaveScore.php?sid=" + user.sessionId + "&score=" + score + "&base=" + scoreBase + "&bonus=" + (isBonus ? 1 : 0) +
            "&multiplied=" + (isMultiplied ? 1 : 0) + "&player=" + playerIndex + "&duration=" + duration);
    }

    public void SaveFeedback(int stars, string comment)
    {
        // Only the free-text comment is URL-escaped here.
        Send("/SaveFeedback.php?sid=" + user.sessionId + "&stars=" + stars + "&comment=" + WWW.EscapeURL(comment));
    }

    private void Send(string path)
    {
        // Each call is its own coroutine on this manager. Since ignoreSignIn is true, none of them
        // waits for an auto-login.
        StartCoroutine(new WebRequest(ApiUrl + path).Send(ignoreSignIn: true));
    }

    public void StartGame(List<Player> players)
    {
        // Resets all per-game turn state, so a second game starts at player 0, round 1, ascending,
        // with the full list of start events.
        this.players = players;
        activePlayerIndex = 0;
        round = 1;
        isFlowAscending = true;
        availableRandomEventsStart = new List<string>(randomEventsStart);
    }

    public List<Player> Players
    {
        get { return players; }
    }

    public int ActivePlayerIndex
    {
        get { return activePlayerIndex; }
    }

    public Player ActivePlayer
    {
        get { return players[activePlayerIndex]; }
    }

    /// <summary>
    /// Passing the last player wraps to index 0 and starts a new round. With 3 players, index 2
    /// becomes 0 and round 1 becomes 2.
    /// </summary>
    public Player ActivateNextPlayer()
    {
        activePlayerIndex++;
        if (activePlayerIndex >= players.Count)
        {
            activePlayerIndex = 0;
            round++;
        }
        return ActivePlayer;
    }

    public int Round
    {
        get { return round; }
    }

    public int RoundCount
    {
        get { return roundCount; }
    }

    public bool IsLastTurn
    {
        // True on the last player's turn of the final round. With roundCount 3 and 4 players, it
        // is true at round 3, index 3. The >= keeps it true if round goes past roundCount.
        get { return round >= roundCount && activePlayerIndex == players.Count - 1; }
    }

    /// <summary>
    /// Only the tutorial flag changes here. The players and round counters stay until the next
    /// StartGame.
    /// </summary>
    public void EndGame()
    {
        // the players know the game now: the next one starts without the tutorial
        isTutorialEnabled = false;
    }

    public bool IsTutorialEnabled
    {
        get { return isTutorialEnabled; }
        set { isTutorialEnabled = value; }
    }

    public bool IsFlowAscending
    {
        get { return isFlowAscending; }
        set { isFlowAscending = value; }
    }

    public bool AreRandomEventsEnabled
    {
        get { return areRandomEventsEnabled; }
    }

    public List<string> AvailableRandomEventsStart
    {
        get { return availableRandomEventsStart; }
    }

    public string TurnStartScene
    {
        get { return turnStartScene; }
    }

    public void SwitchActiveScene(string sceneName, YieldInstruction waitFor)
    {
        StartCoroutine(SwitchActiveSceneInternal(sceneName, waitFor));
    }

    /// <summary>
    /// The steps run in order: wait for the caller's fade, unload the old active scene, load the
    /// new one additively, make it active, then free assets no longer referenced. Because unloading
    /// finishes before loading starts, the two scenes never exist together.
    /// </summary>
    private IEnumerator SwitchActiveSceneInternal(string sceneName, YieldInstruction waitFor)
    {
        yield return waitFor;
        yield return SceneManager.UnloadSceneAsync(SceneManager.GetActiveScene());
        yield return SceneManager.LoadSceneAsync(sceneName, LoadSceneMode.Additive);
        SceneManager.SetActiveScene(SceneManager.GetSceneByName(sceneName));
        yield return Resources.UnloadUnusedAssets();
    }
}
