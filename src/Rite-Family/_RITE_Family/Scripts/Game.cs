/*
 * Runs the main round screen: Start builds one player display per GameManager player, wires the
 * character buttons and score toggles, then may roll a start event before StartTurn. A turn flows
 * from StartTurn (optional countdown) to OnSwapComplete to StartSearch, which reveals the
 * character buttons. Clicking a character opens score input, and confirming adds the computed
 * score, shows a floating "+score", may roll an in-game event, then resumes the search. Events are
 * scenes loaded additively that call back CompleteRandomEvent, which refreshes scores, runs the
 * stored continuation and unloads the last loaded scene. WaitForGameSeconds.isPaused is shared
 * state, cleared only while the search is running.
 */
using DG.Tweening;
using DG.Tweening.Core;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class Game : Singleton<Game> {

	/// <summary>
	/// Anchored positions for score toggles: the default slot, a slot shifted left used when the
	/// bonus bubble takes the default spot, and a right-hand slot for multiplier toggles.
	/// </summary>
	public static Vector2 SCORE_TOGGLE_TARGET_DEFAULT = new Vector2(0f, -12f);
	public static Vector2 SCORE_TOGGLE_TARGET_BONUS = new Vector2(-76f, 4f);
	public static Vector2 SCORE_TOGGLE_TARGET_MULTIPLIER = new Vector2(76f, 4f);
	public CanvasGroup canvasGroup;
	public CanvasGroup gameContainer;
	public RectTransform displayContainer;
	public CanvasGroup characterButtonContainer;
	public CanvasGroup flowIndicator;
	public LocalizedText roundProgress;
	public RectTransform playerDisplayContainer;
	public PlayerDisplay playerDisplayPrefab;
	public CanvasGroup turnSwap;
	public RectTransform turnSwapContent;
	public LocalizedText turnSwapText;
	public string turnSwapLimitedLocalizationKey;
	public string turnSwapUnlimitedLocalizationKey;
	public RectTransform turnSwapIcon;
	public Text turnSwapTime;
	public CanvasGroup turnStart;
	public LocalizedText turnStartText;
	public CanvasGroup turnEndButton;
	public CharacterButton[] characterButtons;
	public CanvasGroup scoreInput;
	public ScoreToggle[] scoreToggles;
	public RectTransform scoreBonus;
	public CharacterVariant scoreBonusFill;
	public CharacterVariant[] scoreMultiplierImages;
	public CanvasGroup scoreConfirmButton;
	public Text scoreText;
	public Text scoreCorrectionText;
	/// <summary>
	/// Indexed the same as GameManager.Players; CompleteRandomEventInternal pairs the two arrays by
	/// index.
	/// </summary>
	private PlayerDisplay[] playerDisplays;
	/// <summary>
	/// Y the display container returns to when score correction ends: 0 while searching, 72 while
	/// score input is open.
	/// </summary>
	private float displayContainerY;
	private Tween swapTimer;
	private CharacterButton selectedCharacterButton;
	/// <summary>
	/// Original sibling index of scoreBonus, restored when it is reparented back under scoreInput
	/// after AddScoreBubble moved it onto a player display.
	/// </summary>
	private int scoreBonusSiblingIndex;
	/// <summary>
	/// Copy of GameManager's in-game event list; TriggerRandomEvent removes each event it fires, so
	/// each one fires at most once for this screen.
	/// </summary>
	private List<string> availableRandomEventsInGame;
	/// <summary>
	/// Set while an event is pending, for example during the Seahorse delay, so no second event can
	/// start meanwhile.
	/// </summary>
	private bool isRandomEventQueued;
	/// <summary>
	/// Continuation kept until the event scene calls CompleteRandomEvent.
	/// </summary>
	private System.Action randomEventCompleteAction;
	/// <summary>
	/// Unscaled time the current search began, used to time each confirmed score.
	/// </summary>
	private float searchStartTime;

	private void Start() {
		CustomPlayerPrefs.IsFirstGame = false;
		// Game-time waits stay paused until the first search actually starts.
		WaitForGameSeconds.isPaused = true;
		roundProgress.Arguments = new object[]{ Singleton<GameManager>.Instance.Round, Singleton<GameManager>.Instance.RoundCount };
		List<Player> players = Singleton<GameManager>.Instance.Players;
		playerDisplays = new PlayerDisplay[players.Count];
		for(int i = 0; i < players.Count; ++i) {
			PlayerDisplay playerDisplay = Instantiate(playerDisplayPrefab, playerDisplayContainer);
			playerDisplay.Init(players[i]);
			playerDisplay.Select += OnPlayerDisplaySelect;
			// The lambda captures the per-iteration local, so each listener reports its own
			// display.
			playerDisplay.scoreInputField.onEndEdit.AddListener((scoreString) => {
				OnScoreEndEdit(playerDisplay);
			});
			playerDisplays[i] = playerDisplay;
		}
		// The active player's display is expanded instantly; Complete(true) jumps the tween to its
		// end.
		playerDisplays[Singleton<GameManager>.Instance.ActivePlayerIndex].Expand().Complete(true);
		for(int i = 0; i < characterButtons.Length; ++i) {
			CharacterButton characterButton = characterButtons[i];
			characterButton.Init();
			// Uses the per-iteration copy so each click passes its own button.
			characterButtons[i].button.onClick.AddListener(() => {
				OnCharacterClick(characterButton);
			});
		}
		foreach(ScoreToggle scoreToggle in scoreToggles) {
			// Only non-multiplier toggles control the confirm button, so a multiplier alone cannot
			// enable confirmation.
			if(!scoreToggle.isMultiplier) {
				scoreToggle.toggle.onValueChanged.AddListener(OnScoreToggleValueChanged);
			}
		}
		// Recorded before AddScoreBubble can move scoreBonus to another parent.
		scoreBonusSiblingIndex = scoreBonus.GetSiblingIndex();
		availableRandomEventsInGame = new List<string>(Singleton<GameManager>.Instance.randomEventsInGame);
		// StartTurn is both the completion and the skip action, so the first turn starts whether
		// or not an event fires.
		StartCoroutine(TriggerRandomEvent(
			Singleton<GameManager>.Instance.AvailableRandomEventsStart,
			StartTurn,
			StartTurn
		));
	}

	protected override void OnDestroy() {
		if(swapTimer != null) {
			swapTimer.Kill();
		}
		base.OnDestroy();
	}

	/// <summary>
	/// An event fires only if events are enabled, none is pending, the list is non-empty and
	/// Random.value is at most randomEventProbability; with probability 0.25, a roll of 0.2 fires
	/// an event and 0.3 runs skipAction.
	/// </summary>
	private IEnumerator TriggerRandomEvent(List<string> randomEvents, System.Action completeAction, System.Action skipAction) {
		if(Singleton<GameManager>.Instance.AreRandomEventsEnabled && !isRandomEventQueued && randomEvents.Count > 0 && Random.value <= Singleton<GameManager>.Instance.randomEventProbability) {
			randomEventCompleteAction = completeAction;
			isRandomEventQueued = true;
			int randomEventIndex = Random.Range(0, randomEvents.Count);
			string randomEvent = randomEvents[randomEventIndex];
			// For SeahorseEvent, play resumes at once via skipAction and the scene loads after 3
			// to 15 game seconds, which only elapse while WaitForGameSeconds is unpaused; the
			// pending flag blocks other events meanwhile.
			if(randomEvent == "SeahorseEvent") {
				skipAction();
				yield return new WaitForGameSeconds(Random.Range(3f, 15f));
			} else if(randomEvent == "FlowInversionEvent") {
				// FlowInversionEvent is also removed from the list that was passed in, not just
				// from the in-game copy.
				randomEvents.RemoveAt(randomEventIndex);
			}
			availableRandomEventsInGame.Remove(randomEvent);
			isRandomEventQueued = false;
			// Fades the game UI out before the event scene appears, but only if it is currently
			// visible.
			if(canvasGroup.alpha > 0f) {
				canvasGroup.interactable = false;
				yield return canvasGroup.DOFade(0f, 0.25f).SetEase(Ease.Linear);
			}
			// Additive loading keeps this scene and its state alive underneath the event.
			yield return SceneManager.LoadSceneAsync(randomEvent, LoadSceneMode.Additive);
		} else {
			skipAction();
		}
	}

	/// <summary>
	/// Entry point for event scenes; waitFor lets the caller hold the resume until its own outro
	/// finishes.
	/// </summary>
	public void CompleteRandomEvent(YieldInstruction waitFor) {
		StartCoroutine(CompleteRandomEventInternal(waitFor));
	}

	private IEnumerator CompleteRandomEventInternal(YieldInstruction waitFor) {
		yield return waitFor;
		List<Player> players = Singleton<GameManager>.Instance.Players;
		for(int i = 0; i < playerDisplays.Length; ++i) {
			playerDisplays[i].TweenScore(players[i].score);
		}
		// The continuation runs before the event scene unloads.
		randomEventCompleteAction();
		// Relies on the event scene being the most recently loaded scene.
		yield return SceneManager.UnloadSceneAsync(SceneManager.GetSceneAt(SceneManager.sceneCount - 1));
		yield return Resources.UnloadUnusedAssets();
	}

	private void StartTurn() {
		// int.MaxValue means an unlimited timer, so no countdown tween is created.
		int time = Singleton<GameManager>.Instance.settings.timerSlider.Value;
		if(time < int.MaxValue) {
			turnSwapIcon.SetX(-108f);
			turnSwapTime.gameObject.SetActive(true);
			UpdateTurnSwapTime(time);
			// Counts the int down to 0 over that many seconds, linearly; with 30 the label steps
			// 30, 29, down to 0, then OnSwapComplete fires.
			swapTimer = DOTween.To(() => time, x => time = x, 0, time).SetEase(Ease.Linear).OnUpdate(() => {
				UpdateTurnSwapTime(time);
			}).OnComplete(OnSwapComplete);
		}
		if(Singleton<GameManager>.Instance.IsTutorialEnabled) {
			turnSwapContent.SetY(0f);
			turnSwapText.Key = (time < int.MaxValue) ? turnSwapLimitedLocalizationKey : turnSwapUnlimitedLocalizationKey;
			turnSwapText.gameObject.SetActive(true);
			// In tutorial mode the countdown starts 2 seconds late.
			swapTimer.SetDelay(2f);
		}
		canvasGroup.Show();
	}

	/// <summary>
	/// Animates back into the search state after score input closes: the container returns to 0 and
	/// the character buttons appear 0.1 s apart, with input and game time restored once the
	/// sequence completes.
	/// </summary>
	private void ContinueTurn() {
		displayContainerY = 0f;
		Sequence sequence = DOTween.Sequence();
		sequence.Join(displayContainer.DOAnchorPosY(displayContainerY, 0.25f));
		sequence.Join(turnEndButton.Show(false));
		sequence.Join(flowIndicator.Show(false));
		for(int i = 0; i < characterButtons.Length; ++i) {
			sequence.Insert(i * 0.1f, characterButtons[i].Show());
		}
		sequence.OnComplete(() => {
			characterButtonContainer.interactable = true;
			canvasGroup.interactable = true;
			WaitForGameSeconds.isPaused = false;
		});
	}

	/// <summary>
	/// After an event the UI was faded out, so every element is snapped to its final state
	/// instantly and only the canvas fades back in.
	/// </summary>
	private IEnumerator ContinueTurnAfterEvent() {
		displayContainerY = 0f;
		displayContainer.SetY(displayContainerY);
		turnEndButton.Init(true);
		flowIndicator.Init(true);
		foreach(CharacterButton characterButton in characterButtons) {
			characterButton.Show().Complete(true);
		}
		yield return canvasGroup.Show().WaitForCompletion();
		characterButtonContainer.interactable = true;
		WaitForGameSeconds.isPaused = false;
	}

	private void UpdateTurnSwapTime(int time) {
		turnSwapTime.text = time.ToString();
	}

	/// <summary>
	/// The timer is killed here as well, covering the case where this runs before the countdown
	/// ends.
	/// </summary>
	public void OnSwapComplete() {
		if(swapTimer != null) {
			swapTimer.Kill();
		}
		turnSwap.Hide();
		if(Singleton<GameManager>.Instance.IsTutorialEnabled) {
			StartCoroutine(StartSearchDelayed());
		} else {
			StartSearch();
		}
	}

	/// <summary>
	/// Tutorial path: announces the active player, then waits 4 seconds or until the banner button
	/// is pressed.
	/// </summary>
	public IEnumerator StartSearchDelayed() {
		turnStartText.Arguments = new object[]{ Singleton<GameManager>.Instance.ActivePlayer.name };
		yield return turnStart.Show().WaitForCompletion();
		yield return new WaitForSecondsSkippable(4f, turnStart.GetComponent<Button>());
		turnStart.Hide();
		StartSearch();
	}

	private void StartSearch() {
		// Unscaled time keeps advancing while timeScale is 0 during score correction.
		searchStartTime = Time.unscaledTime;
		Sequence sequence = DOTween.Sequence();
		sequence.Join(flowIndicator.Show(false));
		sequence.Join(turnEndButton.Show(false));
		for(int i = 0; i < characterButtons.Length; ++i) {
			sequence.Insert(i * 0.1f, characterButtons[i].Show());
		}
		sequence.OnComplete(() => {
			characterButtonContainer.interactable = true;
			WaitForGameSeconds.isPaused = false;
		});
	}

	/// <summary>
	/// The last turn ends the game and goes to Victory; otherwise the tutorial goes to
	/// ScoreCorrection and normal play to SharkMovement, each switching only after the canvas has
	/// hidden.
	/// </summary>
	public void OnTurnEndClick() {
		WaitForGameSeconds.isPaused = true;
		string sceneName;
		if(Singleton<GameManager>.Instance.IsLastTurn) {
			Singleton<GameManager>.Instance.EndGame();
			sceneName = "Victory";
		} else if(Singleton<GameManager>.Instance.IsTutorialEnabled) {
			sceneName = "ScoreCorrection";
		} else {
			sceneName = "SharkMovement";
		}
		Singleton<GameManager>.Instance.SwitchActiveScene(sceneName, canvasGroup.Hide().WaitForCompletion());
	}

	public void OnCharacterClick(CharacterButton characterButton) {
		// Game time pauses and the other buttons lock while the score is being entered.
		WaitForGameSeconds.isPaused = true;
		characterButtonContainer.interactable = false;
		selectedCharacterButton = characterButton;
		Character character = characterButton.character;
		foreach(ScoreToggle scoreToggle in scoreToggles) {
			scoreToggle.fill.Character = character;
		}
		scoreBonusFill.Character = character;
		foreach(CharacterVariant characterImage in scoreMultiplierImages) {
			characterImage.Character = character;
		}
		// 72 lifts the player displays while score input is open; OnScoreEndEdit returns to this
		// value.
		displayContainerY = 72f;
		displayContainer.DOAnchorPosY(displayContainerY, 0.25f);
		scoreConfirmButton.Init();
		scoreInput.Show();
		turnEndButton.Hide();
		flowIndicator.Hide();
		foreach(CharacterButton characterButton_ in characterButtons) {
			if(characterButton_ == characterButton) {
				characterButton_.Select();
			} else {
				characterButton_.Hide();
			}
		}
		Vector2 scoreToggleTarget;
		// Picking the active player's own character adds the bonus bubble and shifts the toggles
		// left.
		if(character == Singleton<GameManager>.Instance.ActivePlayer.character) {
			ShowScoreBonus();
			scoreToggleTarget = SCORE_TOGGLE_TARGET_BONUS;
		} else {
			scoreBonus.gameObject.SetActive(false);
			scoreToggleTarget = SCORE_TOGGLE_TARGET_DEFAULT;
		}
		for(int i = 0; i < scoreToggles.Length; ++i) {
			ScoreToggle scoreToggle = scoreToggles[i];
			// Multipliers always go right; the toggles appear 0.1 s apart.
			scoreToggle.Show(scoreToggle.isMultiplier ? SCORE_TOGGLE_TARGET_MULTIPLIER : scoreToggleTarget).SetDelay(i * 0.1f);
		}
	}

	/// <summary>
	/// AddScoreBubble may have moved scoreBonus onto a player display and deactivated it, so it is
	/// reattached once and its index, anchors and position restored.
	/// </summary>
	private void ShowScoreBonus() {
		if(scoreBonus.parent != scoreInput.transform) {
			scoreBonus.SetParent(scoreInput.transform);
			scoreBonus.SetSiblingIndex(scoreBonusSiblingIndex);
			Vector2 anchor = new Vector2(0.5f, 0.5f);
			scoreBonus.anchorMin = anchor;
			scoreBonus.anchorMax = anchor;
			scoreBonus.anchoredPosition = SCORE_TOGGLE_TARGET_DEFAULT;
			scoreBonus.gameObject.SetActive(true);
		}
		// Restarts the pop from zero; DOKill stops an earlier pop, and the bubble scales to 2/3
		// after a 0.35 s delay.
		scoreBonus.localScale = Vector3.zero;
		scoreBonus.DOKill();
		scoreBonus.DOScale(2f / 3f, 0.4f).SetEase(Ease.OutBack).SetDelay(0.35f).OnStart(() => {
			scoreBonus.gameObject.SetActive(true);
		});
	}

	/// <summary>
	/// Turning a toggle on shows confirm; turning one off hides confirm only if no other
	/// non-multiplier toggle is still on.
	/// </summary>
	private void OnScoreToggleValueChanged(bool isOn) {
		if(isOn) {
			scoreConfirmButton.Show();
		} else if(!System.Array.Exists(scoreToggles, scoreToggle => scoreToggle.toggle.isOn && !scoreToggle.isMultiplier)) {
			scoreConfirmButton.Hide();
		}
	}

	/// <summary>
	/// The score is the sum of the base toggles, plus 2 for the bonus, then multiplied by each
	/// active multiplier: base toggles 3 and 1 with the bonus and a ×2 give (4+2)×2 = 12, with
	/// scoreBase 4.
	/// </summary>
	public void OnScoreConfirmClick() {
		int score = 0;
		Player player = Singleton<GameManager>.Instance.ActivePlayer;
		int playerIndex = Singleton<GameManager>.Instance.ActivePlayerIndex;
		PlayerDisplay playerDisplay = playerDisplays[playerIndex];
		bool isBonus = player.character == selectedCharacterButton.character;
		bool isMultiplied = false;
		foreach(ScoreToggle scoreToggle in scoreToggles) {
			if(scoreToggle.toggle.isOn && !scoreToggle.isMultiplier) {
				score += scoreToggle.score;
				// Each counted toggle's bubble flies into the active player's display.
				playerDisplay.AddScoreBubble(scoreToggle.scoreTransform);
			}
		}
		int scoreBase = score;
		if(isBonus) {
			score += 2;
			playerDisplay.AddScoreBubble(scoreBonus);
		}
		foreach(ScoreToggle scoreToggle in scoreToggles) {
			if(scoreToggle.toggle.isOn && scoreToggle.isMultiplier) {
				score *= scoreToggle.score;
				playerDisplay.AddScoreBubble(scoreToggle.scoreTransform);
				isMultiplied = true;
			}
		}
		player.score += score;
		playerDisplay.TweenScore(player.score);
		StartCoroutine(HideScoreInput(score));
		float searchEndTime = Time.unscaledTime;
		// Duration in whole seconds since the search began or since the previous confirmation.
		Singleton<GameManager>.Instance.SaveScore(score, scoreBase, isBonus, isMultiplied, playerIndex, Mathf.RoundToInt(searchEndTime - searchStartTime));
		// The next score is timed from this confirmation.
		searchStartTime = searchEndTime;
	}

	public void OnScoreCancelClick() {
		StartCoroutine(HideScoreInput(0));
	}

	/// <summary>
	/// A score of 0, as on cancel, skips the floating text and the event roll.
	/// </summary>
	private IEnumerator HideScoreInput(int score) {
		canvasGroup.interactable = false;
		scoreInput.Hide();
		selectedCharacterButton.Deselect();
		yield return new WaitForSeconds(0.25f);
		if(score > 0) {
			scoreText.text = "+" + Singleton<LocalizationManager>.Instance.GetLocalizedScoreString(score);
			scoreText.SetAlpha(0f);
			// The text rises from -90 to 10 over 1 s, fading in over 0.25 s and out after 0.75 s.
			scoreText.rectTransform.anchoredPosition = new Vector2(0f, -90f);
			scoreText.gameObject.SetActive(true);

			scoreText.rectTransform.DOAnchorPosY(10f, 1f).SetEase(Ease.Linear);
			scoreText.DOFade(1f, 0.25f).SetEase(Ease.Linear);
			yield return new WaitForSeconds(0.75f);
			scoreText.DOFade(0f, 0.25f).SetEase(Ease.Linear).OnComplete(() => {
				scoreText.gameObject.SetActive(false);
			});
			// Rolls an in-game event; if one fires, the UI was faded, so the continuation is
			// ContinueTurnAfterEvent, otherwise ContinueTurn.
			StartCoroutine(TriggerRandomEvent(availableRandomEventsInGame, () => StartCoroutine(ContinueTurnAfterEvent()), ContinueTurn));
		} else {
			ContinueTurn();
		}
	}

	/// <summary>
	/// Enters score correction: timeScale becomes 0, so each tween here uses SetUpdate(true) to run
	/// on unscaled time.
	/// </summary>
	private void OnPlayerDisplaySelect(PlayerDisplay playerDisplay) {
		Time.timeScale = 0f;
		gameContainer.Hide(true);
		if(playerDisplay.Player != Singleton<GameManager>.Instance.ActivePlayer) {
			// The active player's display is already expanded.
			playerDisplay.Expand().SetUpdate(true);
		}
		displayContainer.DOKill();
		displayContainer.DOAnchorPosY(72f, 0.25f).SetUpdate(true);
		playerDisplayContainer.DOKill();
		// Pans the row by half its width minus the display's x minus 368; with width 1000 and x
		// 200 the target is -68.
		playerDisplayContainer.DOAnchorPosX(playerDisplayContainer.rect.width * 0.5f - playerDisplay.rectTransform.anchoredPosition.x - 368f, 0.25f).SetUpdate(true);
		scoreCorrectionText.Show().SetDelay(0.25f).SetUpdate(true);
		foreach(PlayerDisplay playerDisplay_ in playerDisplays) {
			if(playerDisplay != playerDisplay_) {
				CanvasGroup playerDisplayCanvasGroup = playerDisplay_.canvasGroup;
				playerDisplayCanvasGroup.DOKill();
				// Other displays fade out and stop taking input.
				playerDisplayCanvasGroup.DOFade(0f, 0.25f).SetEase(Ease.Linear).SetUpdate(true).OnStart(() => {
					playerDisplayCanvasGroup.interactable = false;
					playerDisplayCanvasGroup.blocksRaycasts = false;
				});
			}
		}
		Singleton<GameManager>.Instance.helpButton.Hide(true);
		Singleton<GameManager>.Instance.settingsButton.canvasGroup.Hide(true);
	}

	/// <summary>
	/// Leaves correction: clears the selection unless the event system is already selecting, then
	/// restores timeScale and the container's saved Y.
	/// </summary>
	private void OnScoreEndEdit(PlayerDisplay playerDisplay) {
		if(!EventSystem.current.alreadySelecting) {
			EventSystem.current.SetSelectedGameObject(null);
		}
		Time.timeScale = 1f;
		gameContainer.Show(false);
		if(playerDisplay.Player != Singleton<GameManager>.Instance.ActivePlayer) {
			playerDisplay.Collapse();
		}
		displayContainer.DOKill();
		displayContainer.DOAnchorPosY(displayContainerY, 0.25f);
		playerDisplayContainer.DOKill();
		playerDisplayContainer.DOAnchorPosX(0f, 0.25f);
		scoreCorrectionText.Hide();
		foreach(PlayerDisplay playerDisplay_ in playerDisplays) {
			CanvasGroup playerDisplayCanvasGroup = playerDisplay_.canvasGroup;
			playerDisplayCanvasGroup.DOKill();
			// Input returns to each display only after its fade-in finishes.
			playerDisplayCanvasGroup.DOFade(1f, 0.25f).SetEase(Ease.Linear).OnComplete(() => {
				playerDisplayCanvasGroup.interactable = true;
				playerDisplayCanvasGroup.blocksRaycasts = true;
			});
		}
		Singleton<GameManager>.Instance.helpButton.Show(false);
		Singleton<GameManager>.Instance.settingsButton.canvasGroup.Show(false);
	}
}
