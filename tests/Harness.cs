// Test harness: the API stand-in on a free port and a fresh host (own PlayerPrefs file), driven by the host's commands.
using System;
using System.IO;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class Harness : IDisposable
{
    /// <summary>
    /// Each harness gets its own API server, so accounts and saved scores never carry over between
    /// tests.
    /// </summary>
    public readonly ApiServer.Server Server = new ApiServer.Server();
    /// <summary>
    /// A unique PlayerPrefs file per harness keeps saved state apart; Dispose deletes it.
    /// </summary>
    public readonly string PrefsPath = Path.Combine(Path.GetTempPath(), "prefs-" + Guid.NewGuid().ToString("N") + ".txt");
    public Host Host;
    public string Output;

    public Harness()
    {
        // Port 0 lets the system pick a free port, which Server.Url then carries.
        Server.Start(0);
        Restart();
    }

    // A new start of the app (same PlayerPrefs file, same server).
    public void Restart()
    {
        Host = new Host(Server.Url, PrefsPath);
        // An empty command runs the start-up, so start-up errors fail here through Run's checks.
        Run("");
    }

    // Runs commands; fails on an error of the project's code or a refused click. Returns the last command's output.
    public string Run(params string[] commands)
    {
        foreach (var command in commands)
        {
            // Every command's output is checked, but only the last is kept and returned.
            Output = Host.Run(command);
            Assert.False(Output.Contains("error:") || Output.Contains("cannot use") || Output.Contains("nothing to click"), command + "\n" + Output);
        }
        return Output;
    }

    public object Get(string path)
    {
        return Host.Get(path);
    }

    public T Get<T>(string path)
    {
        // The cast throws on a wrong type; a boxed value type must be read as its exact type.
        return (T)Host.Get(path);
    }

    public string Scene
    {
        get { return Host.ActiveScene; }
    }

    public bool IsShown(string text)
    {
        return Host.Run("show").Contains(text);
    }

    // Logs in with an account that has agreed to the terms and skips the profile the Dashboard opens first.
    public void LogIn(string email = "anna@example.com", string password = "secret1")
    {
        Server.AddAccount(email, password, true);
        Run("type Login.emailAddress " + email, "type Login.password " + password, "call Login.OnLoginClick", "click Profile.cancelButtonText");
        Assert.Equal("Dashboard", Scene);
    }

    // From the Dashboard: players choose the first characters (with these names), tutorial off; ends in PlayerSetup before Next.
    public void SetUpPlayers(params string[] names)
    {
        // The tutorial is turned off once PlayerSetup has loaded, before any player is added.
        Run("click Dashboard.content.startButton", "set GameManager.IsTutorialEnabled false");
        for (int i = 0; i < names.Length; i++)
            Run("click PlayerSetup.characterToggles[" + i + "]", "type PlayerSetup.playerName " + names[i], "click PlayerSetup.doneButton");
    }

    // Logged in, players set up, rounds and random event probability set, SharkPlacement passed: Game, the turn's timer runs.
    public void StartGame(int rounds, float eventProbability, params string[] names)
    {
        LogIn();
        SetUpPlayers(names);
        Run("set GameManager.roundCount " + rounds, "set GameManager.randomEventProbability " + eventProbability, "click PlayerSetup.nextButton");
        Assert.Equal("SharkPlacement", Scene);
        Run("click GameManager.nextButton", "click GameManager.nextButton");
        Assert.Equal("Game", Scene);
    }

    // Ends the active player's turn without scoring and passes SharkMovement and NextPlayer (tutorial off).
    public void EndTurn()
    {
        Run("click Game.turnSwap", "click Game.turnEndButton");
        // The last turn ends straight in Victory, without SharkMovement or NextPlayer.
        if (Scene == "Victory")
            return;
        Run("click SharkMovement.canvasGroup", "click NextPlayer.canvasGroup");
    }

    public void Dispose()
    {
        Server.Stop();
        // File.Delete does nothing when the file is absent.
        File.Delete(PrefsPath);
    }
}
