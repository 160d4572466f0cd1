// Host: the Tutorial scene, every TutorialStep of the project in order, with the board and controls they show.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using static SceneBuilder;

/// <summary>
/// Builds the tutorial: the shared controls first, then every step in play order, then hides all of
/// it.
/// </summary>
public static class TutorialScene
{
    /// <summary>
    /// Build and the helpers below share these two fields. Step and Marker read them, so they only
    /// work inside Build, after both fields are set.
    /// </summary>
    private static Tutorial tutorial;
    private static List<TutorialStep> steps;

    public static void Build()
    {
        var root = Root("Tutorial");
        tutorial = Add<Tutorial>(root);
        // Reset on every build, so steps from an earlier build do not carry over.
        steps = new List<TutorialStep>();
        // This is an empty array for now; at the end it is replaced by the steps collected in
        // order.
        tutorial.steps = new TutorialStep[0];
        tutorial.characterButtons = new CharacterButton[Characters.Length];
        tutorial.scoreToggles = new ScoreToggle[8];
        tutorial.playerDisplay = GameScenes.Display(Add<PlayerDisplay>(tutorial.transform, "playerDisplay"));
        Fill(tutorial);
        Label(tutorial.nextButton.transform, "Tutorial.Next");
        Label(tutorial.prevButton.transform, "Tutorial.Prev");
        for (int i = 0; i < Characters.Length; i++)
        {
            var characterButton = tutorial.characterButtons[i];
            characterButton.character = Characters[i];
            // Five buttons spaced 120 apart and centred: x = -240, -120, 0, 120, 240.
            characterButton.rectTransform.anchoredPosition = new Vector2(-240f + 120f * i, 0f);
            characterButton.transform.localScale = Vector3.zero;
            Label(characterButton.transform, Characters[i].localizationKey + ".Name", "name");
        }
        for (int i = 0; i < tutorial.scoreToggles.Length; i++)
        {
            var scoreToggle = tutorial.scoreToggles[i];
            scoreToggle.isMultiplier = i == tutorial.scoreToggles.Length - 1;
            scoreToggle.score = scoreToggle.isMultiplier ? 2 : i + 1;
            // Eight toggles spaced 80 apart, from -280 to 280, all starting inactive. Their scores
            // follow the game: 1 to 7, then 2 for the last one, the multiplier.
            scoreToggle.rectTransform.anchoredPosition = new Vector2(-280f + 80f * i, 0f);
            scoreToggle.gameObject.SetActive(false);
            Parent(scoreToggle.scoreTransform, scoreToggle.text, scoreToggle.ghostText);
            Parent(tutorial.scoreInput.transform, scoreToggle);
        }
        // Index 7 is the multiplier toggle, so the first multiplier image goes under it.
        Parent(tutorial.scoreToggles[7].transform, tutorial.scoreMultiplierImages[0]);
        Parent(tutorial.scoreInput.transform, tutorial.scoreBonus, tutorial.scoreConfirmButton);
        Parent(tutorial.scoreBonus, tutorial.scoreBonusFill);
        Label(tutorial.scoreBonus, "Game.ScoreBonus");
        Label(tutorial.scoreConfirmButton.transform, "Game.ScoreConfirm");
        tutorial.scoreBonus.gameObject.SetActive(false);
        tutorial.scoreText.gameObject.SetActive(false);
        var flowIndicator = tutorial.flowIndicator.gameObject.AddComponent<FlowIndicator>();
        flowIndicator.speed = 0.2f;
        Fill(flowIndicator);

        var board = tutorial.board.transform;
        var gameSetup = Group(tutorial.transform, "gameSetup", "Tutorial.GameSetup");
        var markersStep = Group(tutorial.transform, "markersStep", "Tutorial.Markers");
        var turnStep = Group(tutorial.transform, "turnStep", "Tutorial.Turn");
        var setupMarkers = Group(board, "setupMarkers");
        var shownMarkers = Group(markersStep.transform, "markers");
        var fillUpMarkers = Group(board, "fillUpMarkers");
        // Two separate bags: one inside the game setup group and one under the tutorial itself.
        var setupBag = Bag(gameSetup.transform, "bag");
        var returnBag = Bag(tutorial.transform, "returnBag");
        var setupShark = Group(gameSetup.transform, "shark");
        var boardShark = Group(board, "shark");
        // Five regular and five multiplier markers, spaced 60 apart; the multiplier ones start at
        // zero scale.
        var regularMarkers = Objects(shownMarkers.transform, "regular", 5);
        var multiplierMarkers = Objects(shownMarkers.transform, "multiplier", 5);
        foreach (var marker in multiplierMarkers)
            marker.localScale = Vector3.zero;
        // Two markers side by side at the board origin, showing the characters one and two after
        // the player's own.
        var swapped = new[] { Marker("swapped[0]", 1, 0f, 0f), Marker("swapped[1]", 2, 60f, 0f) };
        // turn1 has three markers on row 1 (y = -47) at x 0, 60 and 120, each one character after
        // the player's. turn2 has four on row 2, the fourth a multiplier. turn3 has seven on row 3
        // showing the player's own character.
        var turn1 = Markers("turn1", 1, 3, 1);
        var turn2 = Markers("turn2", 2, 4, 2);
        turn2[3].isMultiplier = true;
        var turn3 = Markers("turn3", 0, 7, 3);
        // Five transparent highlights on the board are passed between steps. For example, Turn13
        // uses the second, Turn14 moves from the second to the third, and Turn15 keeps the third.
        var highlights = new Graphic[5];
        for (int i = 0; i < highlights.Length; i++)
        {
            highlights[i] = NewObject("highlight" + i, board).gameObject.AddComponent<Image>();
            highlights[i].SetAlpha(0f);
        }

        // Step appends each step as it is built, so this call order is the order of
        // tutorial.steps.
        Step<GameSetup2>();
        // The ten setup markers are created inactive.
        Step<GameSetup3>(s => { s.markers = setupMarkers; s.markerTransforms = Objects(setupMarkers.transform, "marker", 10, false); });
        Step<GameSetup4>(s => { s.markers = setupMarkers; s.bag = setupBag; });
        Step<GameSetup5>(s => { s.bag = setupBag.canvasGroup; s.shark = setupShark; s.sharkTransform = (RectTransform)setupShark.transform; s.gameSetup = gameSetup; });
        Step<Markers1>(s => { s.markers = shownMarkers; s.markerTransforms = regularMarkers; s.markersStep = markersStep; });
        Step<Markers2>(s => { s.markers = shownMarkers; s.regularTransforms = regularMarkers; s.multiplierTransforms = multiplierMarkers; });
        Step<Markers6>(s => s.markersStep = markersStep);
        // The character's alpha is set after Step returns, because Step has already made every
        // Image in the step transparent.
        Step<Turn1>(s => s.turnStep = turnStep).character.graphic.SetAlpha(1f);
        Step<Turn3>(s => s.markers = swapped);
        Step<Turn5>(s => { s.highlight = highlights[0]; s.marker = turn1[0]; });
        Step<Turn6>(s => { s.highlight = highlights[0]; s.markers = turn1; });
        Step<Turn7>(s => s.marker = turn1[0]);
        Step<Turn8>(s => s.marker = turn1[0]);
        Step<Turn9>(s => s.marker = turn1[0]);
        // TurnScore appears three times, going to 3, then 3 to 7, then 7 to 16. All three share
        // the key Tutorial.TurnScore.
        Step<TurnScore>(s => s.scoreTo = 3);
        Step<Turn12>(s => s.markers = Objects(board, "flow1", 3));
        Step<Turn13>(s => { s.highlight = highlights[1]; s.marker = turn2[0]; });
        Step<Turn14>(s => { s.lastHighlight = highlights[1]; s.currentHighlight = highlights[2]; s.marker = turn2[0]; });
        Step<Turn15>(s => { s.highlight = highlights[2]; s.markers = turn2; });
        Step<Turn16>(s => s.marker = turn2[0]);
        Step<Turn17>(s => s.marker = turn2[0]);
        Step<Turn18>();
        Step<Turn19>(s => s.marker = turn2[0]);
        Step<TurnScore>(s => { s.scoreFrom = 3; s.scoreTo = 7; });
        Step<Turn21>(s => { s.markers1 = Objects(board, "flow2", 2); s.markers2 = Objects(board, "flow3", 2); });
        Step<Turn22>(s => { s.highlight = highlights[3]; s.marker = turn3[0]; });
        Step<Turn23>(s => { s.lastHighlight = highlights[3]; s.currentHighlight = highlights[4]; s.marker = turn3[0]; });
        Step<Turn24>(s => { s.highlight = highlights[4]; s.markers = turn3; });
        Step<Turn25>(s => s.marker = turn3[0]);
        Step<Turn26>(s => s.marker = turn3[0]);
        Step<Turn27>(s => s.marker = turn3[0]);
        Step<Turn28>(s => s.marker = turn3[0]);
        Step<TurnScore>(s => { s.scoreFrom = 7; s.scoreTo = 16; });
        Step<Turn30>(s => s.markers = Objects(board, "flow4", 3));
        Step<Turn31>();
        Step<Turn32>(s => s.bag = returnBag);
        Step<Turn33>(s => { s.markers = fillUpMarkers; s.markerTransforms = Objects(fillUpMarkers.transform, "marker", 5); });
        Step<Turn34>(s => { s.shark = boardShark; s.sharkTransform = (RectTransform)boardShark.transform; s.markers = fillUpMarkers; });
        // Turn35's whole panel advances the tutorial.
        ButtonOf(Step<Turn35>(s => s.turnStep = turnStep).canvasGroup, tutorial.OnNextClick);
        // Step gives the first LocalizedText it finds the key Tutorial.Goal. texts[1] is then
        // rekeyed here, after Step has returned.
        Step<Goal>(s => s.texts = new LocalizedText[2]).texts[1].key = "Tutorial.Goal.Title";
        tutorial.steps = steps.ToArray();
        // The steps' own groups were already hidden in Step; everything else that must start
        // hidden is hidden here.
        Hidden(tutorial.canvasGroup, tutorial.board, tutorial.flowIndicator, tutorial.prevButton, tutorial.scoreInput, tutorial.scoreConfirmButton,
            tutorial.playerDisplay.canvasGroup, markersStep, turnStep, setupMarkers, shownMarkers, fillUpMarkers, setupBag.canvasGroup, returnBag.canvasGroup,
            setupShark, boardShark);
    }

    // A step: its own fields set, the rest filled, its text under the key Tutorial.<step>, hidden until shown.
    private static T Step<T>(Action<T> setUp = null) where T : TutorialStep
    {
        var step = Add<T>(tutorial.transform);
        // setUp runs before Fill, so the fields it sets are already in place when Fill runs.
        if (setUp != null)
            setUp(step);
        Fill(step);
        var key = "Tutorial." + typeof(T).Name;
        (step.GetComponentInChildren<LocalizedText>() ?? Label(step.transform, key)).key = key;
        // Every Image under the step starts transparent, the pointer included.
        foreach (var graphic in step.GetComponentsInChildren<Image>())
            graphic.SetAlpha(0f);
        // Looks for a public instance field named pointer on the step's type. If present it must
        // hold an Image for the cast, and that image gets a Pointer component aimed at its own
        // rect.
        var pointer = (Image)typeof(T).GetField("pointer")?.GetValue(step);
        if (pointer != null)
            Own<Pointer>(pointer).rectTransform = pointer.rectTransform;
        Hidden(step.canvasGroup);
        steps.Add(step);
        return step;
    }

    private static CanvasGroup Group(Transform parent, string name, string key = null)
    {
        // A new object carrying a CanvasGroup, with a label under it when a key is given.
        var canvasGroup = NewObject(name, parent).gameObject.AddComponent<CanvasGroup>();
        if (key != null)
            Label(canvasGroup.transform, key);
        return canvasGroup;
    }

    private static RectTransform[] Objects(Transform parent, string name, int count, bool isActive = true)
    {
        // Places count objects in a row 60 apart from x = 0; for example, 3 gives x 0, 60 and 120.
        // Passing false for isActive leaves them inactive.
        var objects = new RectTransform[count];
        for (int i = 0; i < count; i++)
        {
            objects[i] = NewObject(name + "[" + i + "]", parent);
            objects[i].anchoredPosition = new Vector2(60f * i, 0f);
            objects[i].gameObject.SetActive(isActive);
        }
        return objects;
    }

    private static Bag Bag(Transform parent, string name)
    {
        // A bag with three markers, each behind its own CanvasGroup at alpha 0.
        var bag = Add<Bag>(parent, name);
        bag.markers = new RectTransform[3];
        Fill(bag);
        foreach (var marker in bag.markers)
            marker.gameObject.AddComponent<CanvasGroup>().alpha = 0f;
        return bag;
    }

    // A row of markers on the board showing the character characterOffset after the player's own.
    private static DynamicMarker[] Markers(string name, int characterOffset, int count, int row)
    {
        // Row r sits at y = -47 * r and marker i at x = 60 * i.
        var markers = new DynamicMarker[count];
        for (int i = 0; i < count; i++)
            markers[i] = Marker(name + "[" + i + "]", characterOffset, 60f * i, -47f * row);
        return markers;
    }

    private static DynamicMarker Marker(string name, int characterOffset, float x, float y)
    {
        // Markers are built on the tutorial's board, so the tutorial field must already be set by
        // Build.
        var marker = Build<DynamicMarker>(tutorial.board.transform, name);
        marker.characterOffset = characterOffset;
        marker.rectTransform.anchoredPosition = new Vector2(x, y);
        return marker;
    }
}
