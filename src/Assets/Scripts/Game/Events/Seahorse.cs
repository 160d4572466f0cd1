/*
 * Seahorse sprite that bobs up and down and cycles its colours through each player's character
 * until it is caught. Init picks a random starting player, places a transparent copy just above
 * every image, starts the bob and starts LoopColors. Each loop advances to the next player, fades
 * the copies in, moves their sprites onto the originals and clears the copies again. The loop
 * stops once the canvas group is no longer interactable, so PlayerIndex is left at the player
 * whose colours were faded in last.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class Seahorse : MonoBehaviour
{
	public RectTransform rectTransform;
	public CanvasGroup canvasGroup;
	public CharacterVariantSprite[] images;
	public Transform score;
	public CharacterVariant scoreFill;
	public Text scoreText;

	private CharacterVariantSprite[] tempImages;
	private int playerIndex;
	public int PlayerIndex
	{
		get { return playerIndex; }
	}
	private bool isFlipped;
	private Tween positionTween;
	private Sequence colorSequence;

	public void Init(bool isFlipped)
	{
		this.isFlipped = isFlipped;
		transform.localScale = new Vector3(isFlipped ? -1 : 1, 1, 1);

		tempImages = new CharacterVariantSprite[images.Length];
		var players = Singleton<GameManager>.Instance.Players;
		// Integer Random.Range excludes players.Count, so the index is always a valid player
		// index.
		playerIndex = Random.Range(0, players.Count);
		Character character = players[playerIndex].character;
		for(int i = 0; i < images.Length; i++)
		{
			CharacterVariantSprite original = images[i];
			original.Character = character;
			// Each copy sits one sibling later so it draws over its original. It starts fully
			// transparent and is faded in by LoopColors.
			CharacterVariantSprite copy = Instantiate(original, original.transform.parent);
			copy.transform.SetSiblingIndex(original.transform.GetSiblingIndex() + 1);
			copy.image.SetAlpha(0);
			tempImages[i] = copy;
		}

		rectTransform.SetY(-25);
		// The bob runs from -25 up to 25 and back over half a second each way, looping forever
		// until Catch kills it.
		positionTween = rectTransform.DOAnchorPosY(25f, .5f).SetEase(Ease.InOutSine).SetLoops(-1, LoopType.Yoyo);

		LoopColors();
	}

	private void OnDestroy()
	{
		colorSequence.Kill();
		rectTransform.DOKill();
	}

	private void LoopColors()
	{
		if(canvasGroup.interactable)
		{
			colorSequence = DOTween.Sequence();

			var players = Singleton<GameManager>.Instance.Players;
			// The index wraps around, so with 3 players it goes 2 → 0.
			playerIndex = (playerIndex + 1) % players.Count;
			for(int i = 0; i < images.Length; i++)
			{
				CharacterVariantSprite image = images[i];
				CharacterVariantSprite tempImage = tempImages[i];
				tempImage.Character = players[playerIndex].character;
				// When a copy finishes fading in, its sprite is moved to the original and the copy
				// is hidden again. This leaves the copies ready for the next loop.
				colorSequence.Join(tempImage.image.DOFade(1, .5f).SetEase(Ease.Linear).OnComplete(() => {
						image.image.sprite = tempImage.image.sprite;
						tempImage.image.SetAlpha(0);
					}));
			}
			colorSequence.AppendInterval(.5f);
			colorSequence.AppendCallback(LoopColors);
		}
	}

	public void Catch(int score, Player player, float anchorPosY)
	{
		positionTween.Kill();
		rectTransform.SetAnchor(new Vector2(.5f, .5f));
		// Moves to the centre anchor at anchorPosY - 5, then bobs between anchorPosY - 5 and
		// anchorPosY + 5 forever.
		rectTransform.DOAnchorPos(new Vector2(0, anchorPosY - 5f), 0.25f).OnComplete(() => rectTransform.DOAnchorPosY(anchorPosY + 5f, .5f).SetEase(Ease.InOutSine).SetLoops(-1, LoopType.Yoyo));
		scoreFill.Character = player.character;
		scoreText.text = "+" + score;
		this.score.DOScale(new Vector3(isFlipped ? -1 : 1, 1, 1), 0.4f).SetEase(Ease.OutBack).OnStart(() => this.score.gameObject.SetActive(true));
	}
}
