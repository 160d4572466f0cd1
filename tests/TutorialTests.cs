// Test of the tutorial, driven through the host's commands.
using System.Text;
using Xunit;

/// <summary>
/// Steps through all tutorial screens using the tap that each step expects. Each advance and each
/// step back is checked against currentStepIndex.
/// </summary>
public class TutorialTests
{
    // What a user taps to go on from step i: the step's character button, score toggle, the confirm button, the step itself or Next.
    private static string Next(Harness h, int i)
    {
        var path = "Tutorial.steps[" + i + "]";
        var step = h.Get<TutorialStep>(path);
        // A public static SCORE_TOGGLE_INDEX field is checked first and read with GetValue(null).
        // So a step that has both that field and a pointer is driven by its toggle.
        var toggleIndex = step.GetType().GetField("SCORE_TOGGLE_INDEX");
        if (toggleIndex != null)
            return "click Tutorial.scoreToggles[" + toggleIndex.GetValue(null) + "]";
        if (step.GetType().GetField("pointer") != null)
            return "click Tutorial.characterButtons[" + h.Get(path + ".marker.Character.id") + "]";
        if (step is Turn9 || step is Turn19 || step is Turn28)
            return "click Tutorial.scoreConfirmButton";
        // A step carrying its own Button component is tapped directly; any other step advances
        // with Next.
        return step.GetComponent<UnityEngine.UI.Button>() != null ? "click " + path + ".canvasGroup" : "click Tutorial.nextButton";
    }

    /// <summary>
    /// Uses i as the step index, so the tutorial must be on step 0 when this starts. The returned
    /// text gathers every screen shown, including the starting one.
    /// </summary>
    private static string Forward(Harness h, int count)
    {
        var shown = new StringBuilder(h.Run("show"));
        for (int i = 0; i < count; i++)
        {
            h.Run(Next(h, i));
            Assert.Equal(i + 1, h.Get<int>("Tutorial.currentStepIndex"));
            shown.Append(h.Run("show"));
        }
        return shown.ToString();
    }

    [Fact]
    public void EveryStepForwardAndBackThenIntoTheGame()
    {
        using var h = new Harness();
        h.LogIn();
        h.SetUpPlayers("Anna", "Ben");
        h.Run("set GameManager.IsTutorialEnabled true", "set GameManager.roundCount 3", "set GameManager.randomEventProbability 0",
            "click PlayerSetup.nextButton");
        Assert.Equal("Tutorial", h.Scene);
        int count = h.Get<TutorialStep[]>("Tutorial.steps").Length;
        Assert.Equal(40, count);
        // count - 1 taps go from step 0 to the last step, 39, without leaving the tutorial.
        var shown = Forward(h, count - 1);
        Assert.Contains("Anna, du fängst an!", shown);
        Assert.Contains("hier die Qualle mit dem Fisch.", shown);
        Assert.Contains("Zähle auch die Fisch-Marker mit: Alle gelben Marker", shown);
        Assert.Contains("Nach 3 Runden endet das Spiel.", shown);
        // The tutorial's scoring steps leave 16 on the collapsed display.
        Assert.Equal("16", h.Get<string>("Tutorial.playerDisplay.scoreCollapsed.text"));
        for (int i = count - 1; i > 0; i--)
        {
            h.Run("click Tutorial.prevButton");
            Assert.Equal(i - 1, h.Get<int>("Tutorial.currentStepIndex"));
        }
        Assert.Contains("Legt den Spielplan in die Mitte des Tisches.", h.Run("show"));
        // A second pass from step 0 checks that stepping back fully resets the tutorial. The final
        // Next then enters the game.
        Forward(h, count - 1);
        h.Run("click Tutorial.nextButton");
        Assert.Equal("Game", h.Scene);
        Assert.Contains("Runde 1 von 3", h.Run("show"));
    }
}
