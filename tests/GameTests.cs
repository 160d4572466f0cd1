// Tests of a game, from the player setup to the credits, with settings, help and support, and the rules they rest on, driven through the host's commands.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>
/// Every test builds its own Harness and disposes it with using, so each gets a fresh host,
/// PlayerPrefs file and API server. The harness turns off parallel test runs, which matters here
/// because Time.timeScale and SceneManager are global state that these tests read directly.
/// </summary>
public class GameTests
{
    /// <summary>
    /// Checks whether the named scene is loaded at all, not whether it is the active one. This lets
    /// the tests see event scenes and the Credits overlay, which are loaded alongside the active
    /// scene.
    /// </summary>
    private static bool Loaded(string scene)
    {
        return SceneManager.GetSceneByName(scene).isLoaded;
    }

    /// <summary>
    /// In these tests an alpha of 0 means the group is hidden and 1 means it is shown.
    /// </summary>
    private static float Alpha(Harness h, string path)
    {
        return h.Get<CanvasGroup>(path).alpha;
    }

    /// <summary>
    /// Parses the countdown text of the turn timer, and int.Parse throws if the text is not a plain
    /// integer. The timer keeps ticking while commands run, so callers check a range, for example
    /// 55 to 60 for a fresh turn.
    /// </summary>
    private static int Timer(Harness h)
    {
        return int.Parse(h.Get<string>("Game.turnSwapTime.text"));
    }

    // The active player finds crabs: 3 + 4, x2 (and +2 before the multiplier when the player is the crab).
    private static void ScoreTurn(Harness h)
    {
        // turnSwap comes first so the turn has started before a character is picked. Run executes
        // the six commands in order and fails the test at the first one that is refused.
        h.Run("click Game.turnSwap", "click Game.characterButtons[0]", "click Game.scoreToggles[2]", "click Game.scoreToggles[3]",
            "click Game.scoreToggles[7]", "click Game.scoreConfirmButton");
    }

    /// <summary>
    /// Uses one round, two players and no random events, so two EndTurn calls reach Victory. The
    /// returned harness is not disposed here, so the caller owns it and disposes it with using.
    /// </summary>
    private static Harness PlayToVictory()
    {
        var h = new Harness();
        h.StartGame(1, 0f, "Anna", "Ben");
        h.EndTurn();
        h.EndTurn();
        Assert.Equal("Victory", h.Scene);
        return h;
    }

    [Fact]
    public void PlayerSetupGoesOnOnceTwoPlayersAreChosen()
    {
        using var h = new Harness();
        h.LogIn();
        h.SetUpPlayers("Anna");
        // With only one player chosen, Next stays hidden.
        Assert.Equal(0f, Alpha(h, "PlayerSetup.nextButton"));
        h.Run("click PlayerSetup.characterToggles[2]", "type PlayerSetup.playerName Ben", "click PlayerSetup.doneButton");
        Assert.Equal(1f, Alpha(h, "PlayerSetup.nextButton"));
        // Clicking the taken toggle again undoes the second choice: Next hides again, and the
        // final list holds only two names.
        h.Run("click PlayerSetup.characterToggles[2]");
        Assert.Equal(0f, Alpha(h, "PlayerSetup.nextButton"));
        h.Run("click PlayerSetup.characterToggles[2]", "type PlayerSetup.playerName Ben", "click PlayerSetup.doneButton", "click PlayerSetup.nextButton");
        Assert.Equal("SharkPlacement", h.Scene);
        var players = h.Get<List<Player>>("GameManager.Players");
        Assert.Equal(new[] { "Anna", "Ben" }, players.Select(p => p.name));
        // Assert.Same compares references, so the player must hold the very character instance
        // from the manager's list.
        Assert.Same(h.Get("GameManager.characters[2]"), players[1].character);
    }

    [Fact]
    public void SharkPlacementTutorialSelectionAndTurnStartReachGame()
    {
        using var h = new Harness();
        h.StartGame(3, 0f, "Anna", "Ben");
        Assert.Contains("Runde 1 von 3", h.Run("show"));
        // A fresh turn shows between 55 and 60, because time passes while the commands run.
        Assert.InRange(Timer(h), 55, 60);
        h.EndTurn();
        Assert.Equal("Game", h.Scene);
        Assert.Equal("Ben", h.Get<Player>("GameManager.ActivePlayer").name);
        // Enabling the tutorial mid-game makes a turn end walk through the board scenes. The three
        // Next clicks pass ScoreCorrection, MarkerReturn and BoardFillUp; the two canvas clicks
        // pass SharkMovement and NextPlayer.
        h.Run("set GameManager.IsTutorialEnabled true", "click Game.turnSwap", "click Game.turnEndButton");
        h.Run("click GameManager.nextButton", "click GameManager.nextButton", "click GameManager.nextButton", "click SharkMovement.canvasGroup",
            "click NextPlayer.canvasGroup");
        Assert.Equal("TutorialSelection", h.Scene);
        // Two Next clicks leave TutorialSelection, and the game then shows the hand-over prompt
        // until turnSwap is clicked.
        h.Run("click GameManager.nextButton", "click GameManager.nextButton");
        Assert.Equal("Game", h.Scene);
        Assert.Contains("Gebt das Gerät weiter! Die Zeit läuft.", h.Run("show"));
        h.Run("click Game.turnSwap");
        // The second player's turn has just ended, so the active player wraps back to the first
        // player.
        Assert.Equal("Anna ist dran!", h.Get<LocalizedText>("Game.turnStartText").GetComponent<UnityEngine.UI.Text>().text);
        Assert.True(h.Get<CanvasGroup>("Game.characterButtonContainer").interactable);
    }

    [Fact]
    public void ATurnScoresWithBonusAndMultiplierOrIsCancelled()
    {
        using var h = new Harness();
        h.StartGame(3, 0f, "Anna", "Ben");
        // "wait 10" lowers the timer to 45 to 50. "wait 51" then runs past the limit, after which
        // the character buttons accept input even though turnSwap was never clicked.
        h.Run("wait 10");
        Assert.InRange(Timer(h), 45, 50);
        h.Run("wait 51");
        Assert.True(h.Get<CanvasGroup>("Game.characterButtonContainer").interactable);
        // Picking a character and then cancelling leaves the score at 0.
        h.Run("click Game.characterButtons[1]", "click Game.scoreToggles[4]", "click Game.scoreInput.scoreCancelButton");
        Assert.Equal(0, h.Get<int>("GameManager.Players[0].score"));
        // Toggle 4 is clicked twice and so ends up off. It is then made non-interactable so that a
        // further click on it can be checked for refusal.
        h.Run("click Game.characterButtons[0]", "click Game.scoreToggles[2]", "click Game.scoreToggles[3]", "click Game.scoreToggles[4]",
            "click Game.scoreToggles[4]", "set Game.scoreToggles[4].toggle.interactable false");
        Assert.True(h.IsShown("scoreConfirmButton [button]"));
        // Uses Host.Run rather than Run, so the refusal comes back as output instead of going
        // through Run's failure checks.
        Assert.Contains("not interactable", h.Host.Run("click Game.scoreToggles[4]"));
        h.Run("click Game.scoreToggles[7]", "click Game.scoreConfirmButton");
        // The base 7 comes from toggles 2 and 3. Adding the crab bonus of 2 and doubling gives (7
        // + 2) * 2 = 18, and the server keeps both the base and the final score.
        Assert.Equal(18, h.Get<int>("GameManager.Players[0].score"));
        Assert.Equal("18", h.Get<string>("Game.playerDisplays[0].scoreInputField.text"));
        // Single() also asserts that exactly one score record was sent for the account.
        var saved = h.Server.Find("anna@example.com").scores.Single();
        Assert.Equal("18", (string)saved["score"]);
        Assert.Equal("7", (string)saved["base"]);
    }

    [Fact]
    public void AScoreIsCorrectedOnAPlayerDisplay()
    {
        using var h = new Harness();
        h.StartGame(3, 0f, "Anna", "Ben");
        // Clicking a display pauses the game while the value is edited, and typing a value commits
        // it and resumes time.
        h.Run("click Game.playerDisplays[1]");
        Assert.Equal(0f, Time.timeScale);
        h.Run("type Game.playerDisplays[1].scoreInputField 25");
        Assert.Equal(25, h.Get<int>("GameManager.Players[1].score"));
        Assert.Equal(1f, Time.timeScale);
        // With the tutorial on, ending the turn opens ScoreCorrection, whose display edits the
        // active player's score; here that is player 0.
        h.Run("set GameManager.IsTutorialEnabled true", "click Game.turnSwap", "click Game.turnEndButton");
        Assert.Equal("ScoreCorrection", h.Scene);
        h.Run("type ScoreCorrection.playerDisplay.scoreInputField 7");
        Assert.Equal(7, h.Get<int>("GameManager.Players[0].score"));
        h.Run("type ScoreCorrection.playerDisplay.scoreInputField 1");
        // A score of 1 switches the label to its singular form, while Victory shows the plural
        // with 4.
        Assert.Equal("Punkt", h.Get<string>("ScoreCorrection.playerDisplay.scoreLabel.text"));
    }

    [Fact]
    public void TurnEndPassesTheBoardScenesToTheNextPlayerAndTheLastTurn()
    {
        using var h = new Harness();
        h.StartGame(1, 0f, "Anna", "Ben");
        h.Run("set GameManager.IsTutorialEnabled true", "click Game.turnSwap", "click Game.turnEndButton");
        var scenes = new List<string> { h.Scene };
        foreach (var command in new[] { "click GameManager.nextButton", "click GameManager.nextButton", "click GameManager.backButton",
            "click GameManager.nextButton", "click GameManager.nextButton", "click SharkMovement.canvasGroup", "click NextPlayer.canvasGroup" })
            scenes.Add(h.Run(command).Trim().Split('\n').Last().Substring(2));
        Assert.Equal(new[] { "ScoreCorrection", "MarkerReturn", "BoardFillUp", "MarkerReturn", "BoardFillUp", "SharkMovement", "NextPlayer",
            "TutorialSelection" }, scenes);
        // With one round, the second player's turn is flagged as the last one.
        Assert.Equal(1, h.Get<int>("GameManager.ActivePlayerIndex"));
        Assert.True(h.Get<bool>("GameManager.IsLastTurn"));
        h.Run("click GameManager.nextButton", "click GameManager.nextButton", "click Game.turnSwap", "click Game.turnEndButton");
        Assert.Equal("Victory", h.Scene);
        // Reaching Victory also switches the tutorial flag off.
        Assert.False(h.Get<bool>("GameManager.IsTutorialEnabled"));
    }

    [Fact]
    public void RoundsWrapToTheFirstPlayerUntilTheLastTurn()
    {
        using var h = new Harness();
        // With two rounds, the second turn advances Round to 2 and wraps the index to 0. Only the
        // following turn is the last.
        h.StartGame(2, 0f, "Anna", "Ben");
        h.EndTurn();
        Assert.False(h.Get<bool>("GameManager.IsLastTurn"));
        h.EndTurn();
        Assert.Equal(2, h.Get<int>("GameManager.Round"));
        Assert.Equal(0, h.Get<int>("GameManager.ActivePlayerIndex"));
        Assert.Contains("Runde 2 von 2", h.Run("show"));
        h.EndTurn();
        Assert.True(h.Get<bool>("GameManager.IsLastTurn"));
        h.EndTurn();
        Assert.Equal("Victory", h.Scene);
    }

    [Fact]
    public void RandomEventsRunAndCompleteBackIntoTheTurn()
    {
        using var h = new Harness();
        h.LogIn();
        h.SetUpPlayers("Anna", "Ben");
        // Probability 1 forces an event, and seeding the start list fixes which one comes first.
        h.Run("set GameManager.randomEventProbability 1", "set GameManager.randomEventsStart AnchorEvent", "click PlayerSetup.nextButton",
            "click GameManager.nextButton", "click GameManager.nextButton");
        var events = new[] { "AnchorEvent", "BombEvent", "HookEvent", "SharkEvent", "TreasureEvent", "FlowInversionEvent" };
        // Runs each event but the last. After each one, the next event is queued in slot 0 of the
        // start list and EndTurn triggers it. Events after the first take a Next/Back/Next round
        // trip and finish on step 2 instead of step 1.
        for (int i = 0; i < events.Length - 1; i++)
        {
            Assert.True(Loaded(events[i]), events[i]);
            h.Run("click GameManager.nextButton");
            if (i > 0)
                h.Run("click GameManager.nextButton", "click GameManager.backButton", "click GameManager.nextButton");
            h.Run("click " + events[i] + ".steps[" + (i > 0 ? 2 : 1) + "].doneButton");
            Assert.False(Loaded(events[i]), events[i]);
            // After an event ends, the game canvas is visible again and the shared Next button is
            // hidden.
            Assert.Equal(1f, Alpha(h, "Game.canvasGroup"));
            Assert.False(h.Get<GameObject>("GameManager.nextButton.gameObject").activeSelf, events[i]);
            h.Run("set GameManager.AvailableRandomEventsStart[0] " + events[i + 1]);
            h.EndTurn();
        }
        // Finishing FlowInversionEvent reverses the flow and consumes the last queued entry.
        h.Run("click FlowInversionEvent.doneButton");
        Assert.False(h.Get<bool>("GameManager.IsFlowAscending"));
        Assert.Empty(h.Get<List<string>>("GameManager.AvailableRandomEventsStart"));
        ScoreTurn(h);
        // The reversed flow shows as the indicator mirrored on x.
        Assert.Equal(-1f, h.Get<Vector3>("FlowIndicator.flowContainer.localScale").x);
        // Waits at most 20 seconds of game time for SeahorseEvent to load.
        for (int i = 0; i < 20 && !Loaded("SeahorseEvent"); i++)
            h.Run("wait 1");
        h.Run("click SeahorseEvent.seahorse", "click SeahorseEvent.info.doneButton");
        Assert.False(Loaded("SeahorseEvent"));
        // The scored turn gives (3 + 4) * 2 = 14, and the remaining 3 brings the total across all
        // players to 17.
        Assert.Equal((3 + 4) * 2 + 3, h.Get<List<Player>>("GameManager.Players").Sum(p => p.score));
    }

    [Fact]
    public void VictoryRanksSharedTopScoresAlike()
    {
        using var h = new Harness();
        h.StartGame(1, 0f, "Anna", "Ben", "Carla");
        h.Run("type Game.playerDisplays[0].scoreInputField 10", "type Game.playerDisplays[1].scoreInputField 4",
            "type Game.playerDisplays[2].scoreInputField 10");
        h.EndTurn();
        h.EndTurn();
        h.EndTurn();
        Assert.Equal("Victory", h.Scene);
        // The two players tied at 10 share rank 1, and the next rank is 3, not 2.
        Assert.Equal(new[] { 1, 1, 3 }, h.Get<List<VictorySlide>>("Victory.slides").Select(s => s.Rank));
        Assert.Contains("rankText \"1.\"", h.Run("show"));
        // Two clicks move on to the third slide, the player with 4 points.
        h.Run("click Victory.slideShow.nextGroups[0]", "click Victory.slideShow.nextGroups[0]");
        Assert.Contains("rankText \"3.\"", h.Run("show"));
        Assert.Contains("4 Punkte", h.Output);
        h.Run("click Victory.nextButton");
        Assert.Equal("Feedback", h.Scene);
    }

    [Fact]
    public void FeedbackIsSentOrSkipped()
    {
        using (var h = PlayToVictory())
        {
            // The star index is zero-based, so stars[3] is sent as "4".
            h.Run("click Victory.slideShow.nextGroups[0]", "click Victory.nextButton", "click Feedback.stars[3]", "type Feedback.comment Sehr schön",
                "click Feedback.sendButton");
            Assert.Equal("Credits", h.Scene);
            var feedback = h.Server.Find("anna@example.com").feedbacks.Single();
            Assert.Equal("4", (string)feedback["stars"]);
            Assert.Equal("Sehr schön", (string)feedback["comment"]);
        }
        using (var h = PlayToVictory())
        {
            h.Run("click Victory.slideShow.nextGroups[0]", "click Victory.nextButton", "click Feedback.skipButton");
            Assert.Equal("Credits", h.Scene);
            // Skipping sends no feedback record.
            Assert.Empty(h.Server.Find("anna@example.com").feedbacks);
        }
    }

    [Fact]
    public void CreditsLeadToANewGameAndShowAsAnOverlay()
    {
        using var h = PlayToVictory();
        h.Run("click Victory.slideShow.nextGroups[0]", "click Victory.nextButton", "click Feedback.skipButton");
        // Credits reached at the end of a game have no back button, only Next, which starts a new
        // setup.
        Assert.False(h.Get<GameObject>("Credits.backButton").activeSelf);
        h.Run("click Credits.nextButton");
        Assert.Equal("PlayerSetup", h.Scene);
        h.Run("click GameManager.settingsButton", "call Settings.ShowCreditsOverlay");
        Assert.True(Loaded("Credits"));
        // Opened from settings, Credits is an overlay with Back instead of Next. Closing it
        // returns to the settings content and leaves the active scene unchanged.
        Assert.False(h.Get<GameObject>("Credits.nextButton").activeSelf);
        h.Run("click Credits.backButton");
        Assert.False(Loaded("Credits"));
        Assert.Equal(1f, Alpha(h, "Settings.content"));
        Assert.Equal("PlayerSetup", h.Scene);
    }

    [Fact]
    public void SettingsPauseAndSetTimerMusicTutorialAndQuit()
    {
        using var h = new Harness();
        h.StartGame(3, 0f, "Anna", "Ben");
        h.Run("click GameManager.settingsButton");
        Assert.Equal(0f, Time.timeScale);
        // Timer index 0 gives 25 to 30 seconds from the next turn on. Turning music off sets
        // MusicVolume to -80.
        h.Run("set Settings.timerSlider.index 0", "click Settings.musicToggle", "call Settings.OnContinueClick");
        Assert.Equal(1f, Time.timeScale);
        float volume;
        h.Get<AudioMixer>("Settings.audioMixer").GetFloat("MusicVolume", out volume);
        Assert.Equal(-80f, volume);
        h.EndTurn();
        Assert.InRange(Timer(h), 25, 30);
        // The toggle reflects the tutorial being turned off during player setup.
        Assert.False(h.Get<bool>("Settings.tutorialToggle.toggle.isOn"));
        h.Run("click GameManager.settingsButton", "click Settings.tutorialToggle", "call Settings.OnContinueClick");
        Assert.True(h.Get<bool>("GameManager.IsTutorialEnabled"));
        h.Run("click GameManager.settingsButton", "call Settings.OnQuitClick", "call Settings.OnQuitYesClick");
        Assert.Equal("Dashboard", h.Scene);
        // Quitting lands on the Dashboard with two scenes loaded and time running again.
        Assert.Equal(2, SceneManager.sceneCount);
        Assert.Equal(1f, Time.timeScale);
    }

    [Fact]
    public void HelpPausesTheGame()
    {
        using var h = new Harness();
        h.StartGame(3, 0f, "Anna", "Ben");
        h.Run("click GameManager.helpButton");
        Assert.Equal(0f, Time.timeScale);
        Assert.Contains("Hilfe:", h.Run("show"));
        h.Run("call Help.OnContinueClick");
        Assert.Equal(1f, Time.timeScale);
        // Continue resumes time and hides the help panel.
        Assert.Equal(0f, Alpha(h, "Help.canvasGroup"));
    }

    [Fact]
    public void SupportOpensMailAndPhoneLinks()
    {
        using var h = new Harness();
        // Each handler's output is checked for an OpenURL line, one with a mailto scheme and one
        // with a tel scheme.
        Assert.Contains("OpenURL: mailto:support@example.com", h.Run("call Support.OnEmailClick"));
        Assert.Contains("OpenURL: tel:+493012345678", h.Run("call Support.OnPhoneClick"));
    }
}
