// Host: the scenes of a game, from the player setup to the credits.
using UnityEngine;
using UnityEngine.UI;
using static SceneBuilder;

/// <summary>
/// Builders for the scenes of a game's flow. Each one builds its root, wires buttons and listeners,
/// and hides whatever must not show at the start.
/// </summary>
public static class GameScenes
{
    public static void PlayerSetup()
    {
        var root = Root("PlayerSetup");
        var setup = Add<PlayerSetup>(root);
        // The array is only sized here, and the loop below reads every element after Fill, so the
        // number of characters fixes the number of toggles. This relies on Characters having been
        // set, as MainScene.Build does.
        setup.characterToggles = new CharacterToggle[Characters.Length];
        Fill(setup);
        for (int i = 0; i < Characters.Length; i++)
        {
            var toggle = setup.characterToggles[i];
            toggle.character = Characters[i];
            // Each toggle starts without its tick. Its name label key is the character's key plus
            // .Name, for example Crab.Name.
            toggle.tick.gameObject.SetActive(false);
            Label(toggle.transform, Characters[i].localizationKey + ".Name", "name");
            Parent(setup.characterSelection.transform, toggle);
        }
        Label(setup.characterSelection.transform, "PlayerSetup.Title");
        Parent(setup.characterSelection.transform, setup.nextButton);
        Parent(setup.playerSetup.transform, setup.playerSetupHeadline, setup.playerName, setup.doneButton);
        // The entered string is discarded; OnPlayerNameEndEdit is called without it.
        setup.playerName.onEndEdit.AddListener(name => setup.OnPlayerNameEndEdit());
        // The player setup panel and the done and next buttons start hidden together with the
        // scene.
        Hidden(setup.canvasGroup, setup.playerSetup, setup.doneButton, setup.nextButton);
    }

    public static void SharkPlacement()
    {
        // This builds two steps labelled SharkPlacement.Step1 and SharkPlacement.Step2. No third
        // done step is added.
        EventScenes.Steps<StepSequence, EventTutorial1, EventTutorial2>("SharkPlacement");
    }

    public static void TutorialSelection()
    {
        // It uses the same step types as SharkPlacement; only the name differs, and with it the
        // root and the label keys.
        EventScenes.Steps<StepSequence, EventTutorial1, EventTutorial2>("TutorialSelection");
    }

    // A player display as its prefab holds it: the score input field is the display's own (selecting it selects the display).
    public static PlayerDisplay Display(PlayerDisplay display)
    {
        display.scoreInputField = Own<InputField>(display);
        Fill(display);
        // Both listeners go on the display's own field, so score edits reach the display that owns
        // it.
        display.scoreInputField.onValueChanged.AddListener(display.OnScoreValueChanged);
        display.scoreInputField.onEndEdit.AddListener(display.OnScoreEndEdit);
        Parent(display.playerInfo.transform, display.playerName);
        Parent(display.scoreExpanded.transform, display.scoreLabel);
        // The expanded score view starts inactive. The board is drawn at 0.55 scale inside a
        // display sized 176 by 88.
        display.scoreExpanded.gameObject.SetActive(false);
        display.board.localScale = Vector3.one * 0.55f;
        Size(display, 176f, 88f);
        return display;
    }

    public static void Game()
    {
        var root = Root("Game");
        var game = Add<Game>(root);
        game.turnSwapLimitedLocalizationKey = "Game.TurnSwapLimited";
        game.turnSwapUnlimitedLocalizationKey = "Game.TurnSwapUnlimited";
        game.characterButtons = new CharacterButton[Characters.Length];
        game.scoreToggles = new ScoreToggle[8];
        // The prefab goes through Display, the same setup that ScoreCorrection and the tutorial
        // use for their displays.
        game.playerDisplayPrefab = Display(Prefab<PlayerDisplay>("playerDisplayPrefab"));
        Fill(game);
        game.roundProgress.key = "Game.RoundProgress";
        game.turnStartText.key = "Game.TurnStart";
        // The localized correction text starts fully transparent.
        Key(game.scoreCorrectionText, "Game.ScoreCorrection").GetComponent<Text>().SetAlpha(0f);
        Parent(game.displayContainer, game.playerDisplayContainer);
        Parent(game.gameContainer.transform, game.roundProgress, game.characterButtonContainer, game.scoreInput, game.turnEndButton, game.flowIndicator);
        Parent(game.turnSwap.transform, game.turnSwapContent, game.turnSwapIcon, game.turnSwapTime);
        Parent(game.turnSwapContent, game.turnSwapText);
        Parent(game.turnStart.transform, game.turnStartText);
        for (int i = 0; i < game.characterButtons.Length; i++)
        {
            var characterButton = game.characterButtons[i];
            characterButton.character = Characters[i];
            // Character buttons start at zero scale, and their container is made non-interactable
            // further down.
            characterButton.transform.localScale = Vector3.zero;
            Label(characterButton.transform, Characters[i].localizationKey + ".Name", "name");
            Parent(game.characterButtonContainer.transform, characterButton);
        }
        for (int i = 0; i < game.scoreToggles.Length; i++)
        {
            var scoreToggle = game.scoreToggles[i];
            // The last toggle is the multiplier. Indices 0 to 6 get scores 1 to 7, and index 7
            // gets 2.
            scoreToggle.isMultiplier = i == game.scoreToggles.Length - 1;
            scoreToggle.score = scoreToggle.isMultiplier ? 2 : i + 1;
            scoreToggle.toggle.onValueChanged.AddListener(scoreToggle.OnValueChanged);
            scoreToggle.transform.localScale = Vector3.zero;
            Parent(scoreToggle.scoreTransform, scoreToggle.text, scoreToggle.ghostText);
            Parent(game.scoreInput.transform, scoreToggle);
        }
        Parent(game.scoreInput.transform, game.scoreBonus, game.scoreConfirmButton);
        Parent(game.scoreBonus, game.scoreBonusFill);
        Label(game.scoreBonus, "Game.ScoreBonus");
        game.scoreBonus.gameObject.SetActive(false);
        ButtonOf(Label(game.scoreInput.transform, "Game.ScoreCancel", "scoreCancelButton"), game.OnScoreCancelClick);
        Label(game.turnEndButton.transform, "Game.TurnEnd");
        Label(game.scoreConfirmButton.transform, "Game.ScoreConfirm");
        // FlowIndicator is added to the existing flow indicator object, and its speed is set
        // before Fill runs on it.
        var flowIndicator = game.flowIndicator.gameObject.AddComponent<FlowIndicator>();
        flowIndicator.speed = 0.2f;
        Fill(flowIndicator);
        ButtonOf(game.turnSwap, game.OnSwapComplete);
        ButtonOf(game.turnStart, null);
        game.characterButtonContainer.interactable = false;
        game.scoreText.gameObject.SetActive(false);
        game.turnSwapText.gameObject.SetActive(false);
        game.turnSwapTime.gameObject.SetActive(false);
        game.flowIndicator.gameObject.SetActive(false);
        // The scene starts with the turn start panel, score input, confirm and turn end buttons
        // and the flow indicator hidden, and the texts above inactive.
        Hidden(game.canvasGroup, game.turnStart, game.scoreInput, game.scoreConfirmButton, game.turnEndButton, game.flowIndicator);
    }

    public static void ScoreCorrection()
    {
        var root = Root("ScoreCorrection");
        var correction = Add<ScoreCorrection>(root);
        // This display is built the same way as the game's prefab, but as an object placed in this
        // scene.
        correction.playerDisplay = Display(Add<PlayerDisplay>(correction.transform, "playerDisplay"));
        Fill(correction);
        Label(correction.content.transform, "ScoreCorrection.Text");
        // As in Game, the correction text starts fully transparent.
        Key(correction.scoreCorrectionText, "Game.ScoreCorrection").GetComponent<Text>().SetAlpha(0f);
        Hidden(correction.canvasGroup);
    }

    public static void MarkerReturn()
    {
        var root = Root("MarkerReturn");
        var markerReturn = Add<MarkerReturn>(root);
        markerReturn.bag = Add<Bag>(markerReturn.transform, "bag");
        // There are three markers, each given a CanvasGroup at alpha 0 so it starts invisible.
        // TutorialScene.Bag builds the same bag.
        markerReturn.bag.markers = new RectTransform[3];
        Fill(markerReturn.bag);
        foreach (var marker in markerReturn.bag.markers)
            marker.gameObject.AddComponent<CanvasGroup>().alpha = 0f;
        Fill(markerReturn);
        Label(markerReturn.transform, "MarkerReturn.Text");
        Hidden(markerReturn.canvasGroup);
    }

    public static void BoardFillUp()
    {
        var root = Root("BoardFillUp");
        var boardFillUp = Add<BoardFillUp>(root);
        boardFillUp.markers = new Transform[5];
        Fill(boardFillUp);
        Label(boardFillUp.transform, "BoardFillUp.Text");
        Hidden(boardFillUp.canvasGroup);
    }

    public static void SharkMovement()
    {
        var root = Root("SharkMovement");
        var sharkMovement = Build<SharkMovement>(root);
        Label(sharkMovement.transform, "SharkMovement.Text");
        // The whole panel acts as the next button; NextPlayer below does the same.
        ButtonOf(sharkMovement.canvasGroup, sharkMovement.OnNextClick);
        Hidden(sharkMovement.canvasGroup);
    }

    public static void NextPlayer()
    {
        var root = Root("NextPlayer");
        var nextPlayer = Build<NextPlayer>(root);
        nextPlayer.text.key = "NextPlayer.Text";
        ButtonOf(nextPlayer.canvasGroup, nextPlayer.OnNextClick);
        Hidden(nextPlayer.canvasGroup);
    }

    public static void Victory()
    {
        var root = Root("Victory");
        var victory = Add<Victory>(root);
        victory.slidePrefab = Prefab<VictorySlide>("slidePrefab");
        // The slide prefab is filled on its own, before Fill runs on the Victory component.
        Fill(victory.slidePrefab);
        victory.colors = new Graphic[2];
        Fill(victory);
        victory.playerNamePrefab.SetAlpha(0f);
        var slideShow = victory.slideShow;
        // Only the first previous group and the first next group are wired to the slide show.
        ButtonOf(slideShow.prevGroups[0], slideShow.OnPrevClick);
        ButtonOf(slideShow.nextGroups[0], slideShow.OnNextClick);
        Hidden(victory.canvasGroup, victory.nextButton);
    }

    public static void Feedback()
    {
        var root = Root("Feedback");
        var feedback = Add<Feedback>(root);
        // There are five stars. Each fill starts transparent and each star is moved under
        // starContainer.
        feedback.stars = new FeedbackStar[5];
        Fill(feedback);
        foreach (var star in feedback.stars)
        {
            star.fill.SetAlpha(0f);
            Parent(feedback.starContainer, star);
        }
        Parent(feedback.commentCanvasGroup.transform, feedback.comment);
        Label(feedback.transform, "Feedback.Text");
        ButtonOf(Label(feedback.transform, "Feedback.Skip", "skipButton"), feedback.OnSkipClick);
        // The comment area and the send button start hidden with the scene, while the skip button
        // is already wired.
        Hidden(feedback.canvasGroup, feedback.commentCanvasGroup, feedback.sendButton);
    }

    public static void Credits()
    {
        var root = Root("Credits");
        var credits = Build<Credits>(root);
        credits.scrollSpeed = 100f;
        Label(credits.scrollRect.content, "Credits.Text");
        Hidden(credits.canvasGroup);
    }

    /// <summary>
    /// Adds a LocalizedText beside an existing Text and returns it, so callers can reach the Text
    /// through GetComponent; Game and ScoreCorrection do this to make it transparent.
    /// </summary>
    private static LocalizedText Key(Text text, string key)
    {
        var localizedText = text.gameObject.AddComponent<LocalizedText>();
        localizedText.key = key;
        return localizedText;
    }
}
