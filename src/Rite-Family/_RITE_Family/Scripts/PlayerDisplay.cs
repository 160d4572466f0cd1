/*
 * Shows one player's card with name, character images and score, and animates between an expanded
 * and a collapsed layout. The score input field holds the shown value: the Score setter and
 * TweenScore write its text, OnScoreValueChanged parses text into the cached score and mirrors it
 * into the collapsed label and localized unit label, and OnScoreEndEdit copies the cache onto the
 * Player. Selecting the card raises Select, which Game uses to enter score correction.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class PlayerDisplay : MonoBehaviour, ISelectHandler {

	public RectTransform rectTransform;
	public CanvasGroup canvasGroup;
	public Transform board;
	public CanvasGroup playerInfo;
	public Text playerName;
	public RectTransform character;
	public RectTransform scoreExpanded;
	public InputField scoreInputField;
	public Text scoreLabel;
	public Text scoreCollapsed;
	public CharacterVariant[] characterVariants;
	private Player player;
	private int score;
	/// <summary>
	/// The running expand or collapse sequence, killed before a new one starts so the two never run
	/// together.
	/// </summary>
	private Sequence sequence;

	public event PlayerDisplayEvent Select;

	public void Init(Player player) {
		this.player = player;
		playerName.text = player.name;
		Score = player.score;
		foreach(CharacterVariant characterImage in characterVariants) {
			characterImage.Character = player.character;
		}
	}

	/// <summary>
	/// Each frame the expanded score box is resized to the text width plus label width, assigning
	/// only when the width changed.
	/// </summary>
	private void LateUpdate() {
		float scoreInputWidth = scoreInputField.textComponent.preferredWidth + scoreLabel.preferredWidth;
		Vector2 scoreInputSize = scoreExpanded.sizeDelta;
		if(scoreInputSize.x != scoreInputWidth) {
			scoreInputSize.x = scoreInputWidth;
			this.scoreExpanded.sizeDelta = scoreInputSize;
		}
	}

	public Tween Expand() {
		if(sequence != null) {
			sequence.Kill();
		}
		sequence = DOTween.Sequence();
		sequence.Join(rectTransform.DOSizeDelta(new Vector2(320f, 160f), 0.25f));
		sequence.Join(board.DOScale(1f, 0.25f));
		sequence.Join(playerInfo.Show(false));
		sequence.Join(character.DOAnchorPosY(-4f, 0.25f));
		// The expanded score replaces the collapsed one 0.05 s into the expansion.
		sequence.InsertCallback(0.05f, () => {
			scoreExpanded.gameObject.SetActive(true);
			scoreCollapsed.gameObject.SetActive(false);
		});
		return sequence;
	}

	public Tween Collapse() {
		if(sequence != null) {
			sequence.Kill();
		}
		sequence = DOTween.Sequence();
		// Collapsing swaps the score views at once, before the shrink.
		sequence.AppendCallback(() => {
			scoreExpanded.gameObject.SetActive(false);
			scoreCollapsed.gameObject.SetActive(true);
		});
		sequence.Join(rectTransform.DOSizeDelta(new Vector2(176f, 88f), 0.25f));
		sequence.Join(board.DOScale(0.55f, 0.25f));
		sequence.Join(playerInfo.Hide(false));
		sequence.Join(character.DOAnchorPosY(12f, 0.25f));
		return sequence;
	}

	public Player Player {
		get {
			return player;
		}
	}

	/// <summary>
	/// The getter returns the cached parsed value, while the setter writes only the field text; the
	/// cache changes only through OnScoreValueChanged.
	/// </summary>
	public int Score {
		get {
			return score;
		}
		set {
			scoreInputField.text = value.ToString();
		}
	}

	/// <summary>
	/// Steps from Score to the target over 1 s by writing integer text each update, for example 10
	/// through 22.
	/// </summary>
	public Tween TweenScore(int score) {
		return DOTween.To(() => Score, x => Score = x, score, 1f);
	}

	/// <summary>
	/// Reparents the bubble onto this card, flies it to bottom-centre, shrinks it to zero and
	/// deactivates it.
	/// </summary>
	public void AddScoreBubble(RectTransform scoreBubble) {
		scoreBubble.SetParent(transform);
		scoreBubble.SetAnchor(new Vector2(0.5f, 0f));
		scoreBubble.DOAnchorPos(Vector2.zero, 0.25f);
		scoreBubble.DOScale(0f, 0.5f).SetEase(Ease.InQuad).OnComplete(() => {
			scoreBubble.gameObject.SetActive(false);
		});
	}

	public void OnSelect(BaseEventData eventData) {
		if(Select != null) {
			Select(this);
		}
	}

	public void OnScoreValueChanged(string scoreString) {
		// Empty or non-numeric text becomes 0, and the field is rewritten in normalized form, so
		// "007" becomes "7".
		if(!int.TryParse(scoreString, out score)) {
			score = 0;
		}
		scoreString = score.ToString();
		scoreInputField.text = scoreString;
		scoreCollapsed.text = scoreString;
		scoreLabel.text = Singleton<LocalizationManager>.Instance.GetLocalizedScoreLabel(score);
	}

	/// <summary>
	/// The argument is ignored; the cached parsed score is used instead.
	/// </summary>
	public void OnScoreEndEdit(string scoreString) {
		player.score = score;
	}

	public delegate void PlayerDisplayEvent(PlayerDisplay playerDisplay);
}
