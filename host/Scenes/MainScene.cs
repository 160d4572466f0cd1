// Host: the main scene (GameManager and what stays loaded: buttons, settings, help, progress bar) and the game's data.
using UnityEngine;
using UnityEngine.UI;
using static SceneBuilder;

/// <summary>
/// Builds the main scene and the shared game data: characters, columns and settings.
/// </summary>
public static class MainScene
{
    /// <summary>
    /// Copied into the GameManager during Build, so a change made after Build does not reach it.
    /// </summary>
    public static string ApiUrl = "http://127.0.0.1:5080";

    /// <summary>
    /// The three arrays match by index: character i and column i both take colors[i].
    /// </summary>
    private static readonly string[] characterKeys = { "Crab", "Jellyfish", "Fish", "Turtle", "Starfish" };
    private static readonly string[] columnKeys = { "Red", "Purple", "Yellow", "Green", "Blue" };
    private static readonly Color[] colors =
    {
        new Color(0.89f, 0.23f, 0.2f), new Color(0.56f, 0.3f, 0.73f), new Color(0.98f, 0.8f, 0.18f),
        new Color(0.3f, 0.69f, 0.31f), new Color(0.2f, 0.5f, 0.87f)
    };

    public static void Build()
    {
        var root = Root("Main");
        // Sets Characters, which the player setup, game and tutorial builders read for their array
        // sizes.
        Characters = new Character[characterKeys.Length];
        for (int i = 0; i < Characters.Length; i++)
        {
            var character = ScriptableObject.CreateInstance<Character>();
            character.name = characterKeys[i];
            character.id = i;
            character.localizationKey = characterKeys[i];
            // Each character gets two colors, its base and a half-way blend toward white. For the
            // first, (0.89, 0.23, 0.2) becomes (0.945, 0.615, 0.6).
            character.colors = new[] { colors[i], Color.Lerp(colors[i], Color.white, 0.5f) };
            Characters[i] = character;
        }
        Add<LocalizationManager>(root);

        var gameManager = Add<GameManager>(root);
        gameManager.characters = Characters;
        gameManager.columns = new Column[columnKeys.Length];
        for (int i = 0; i < columnKeys.Length; i++)
            gameManager.columns[i] = new Column { color = colors[i], adjectiveLocalizationKey = "Column." + columnKeys[i] };
        gameManager.minRow = 1;
        gameManager.maxRow = 9;
        gameManager.roundCount = 5;
        // These event names are the same names the event scenes are registered under in
        // Scenes.Register.
        gameManager.randomEventsStart = new[] { "FlowInversionEvent", "AnchorEvent", "BombEvent", "HookEvent", "SharkEvent", "TreasureEvent" };
        gameManager.randomEventsInGame = new[] { "SeahorseEvent" };
        gameManager.randomEventProbability = 0.3f;
        gameManager.apiUrl = ApiUrl;
        Fill(gameManager);
        Hidden(gameManager.backButton, gameManager.nextButton, gameManager.helpButton, gameManager.settingsButton.canvasGroup);

        var settings = gameManager.settings;
        // These are the timer choices; index 1 selects 60 as the starting value.
        settings.timerSlider.values = new[] { 30, 60, 90, int.MaxValue };
        settings.timerSlider.index = 1;
        settings.audioMixer.SetFloat("MusicVolume", 0f);
        foreach (var toggle in new[] { settings.tutorialToggle, settings.musicToggle })
        {
            // Each toggle gets its own handler. The music toggle also notifies settings, after its
            // own handler, because that listener is added later.
            toggle.toggle.onValueChanged.AddListener(toggle.OnValueChanged);
            // These two labels are set as plain text, not through localization keys.
            toggle.offLabel.text = "Aus";
            toggle.onLabel.text = "An";
        }
        settings.musicToggle.toggle.onValueChanged.AddListener(settings.OnMusicToggleValueChanged);
        Label(settings.tutorialToggle.transform, "Settings.Tutorial", "label");
        Label(settings.musicToggle.transform, "Settings.Music", "label");
        Label(settings.timerSlider.transform, "Settings.Timer", "label");
        Label(settings.quitWarning.transform, "Settings.QuitWarning");
        Parent(settings.content.transform, settings.timerSlider, settings.tutorialToggle, settings.musicToggle);
        Hidden(settings.canvasGroup, settings.quitWarning);
        ButtonOf(gameManager.settingsButton, settings.OnSettingsClick);

        var help = Build<Help>(root);
        Label(help.transform, "Help.Text");
        // The support block is built as a child of the help panel.
        var support = Build<Support>(help.transform);
        support.email.text = "support@example.com";
        support.phone.text = "+49 30 1234 5678";
        Hidden(help.canvasGroup);
        ButtonOf(gameManager.helpButton, help.OnHelpClick);

        Hidden(gameManager.progressBar.canvasGroup);
    }
}
