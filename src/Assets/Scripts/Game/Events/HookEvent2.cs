/*
 * Second hook step, showing the active player's character caught by the hook. Played forwards,
 * Show lowers the hook to -930, turns on the marker, raises the hook to -570, turns on the
 * character, then slides the hook and the character apart while the character scales up. Played
 * backwards, Show only fades the hook group back in. Hide fades everything out; when going back,
 * it resets the hook, marker and character so the forward animation can run again.
 */
using DG.Tweening;
using UnityEngine;

public class HookEvent2 : Step
{
	public LocalizedText text;

	private void Start()
	{
		Player player = Singleton<GameManager>.Instance.ActivePlayer;
		text.Arguments = new object[] {player.name};
		characterVariant.Character = player.character;
	}

	public CanvasGroup hookGroup;
	public RectTransform hook;
	public GameObject marker;
	public RectTransform character;
	public CharacterVariantSprite characterVariant;
	public override Tween Show(bool isForwards)
	{
		Sequence sequence = DOTween.Sequence();
		if(isForwards)
		{
			sequence.Join(Singleton<GameManager>.Instance.backButton.Show(false));
			sequence.Join(hook.DOAnchorPosY(-930f, 0.5f));
			sequence.AppendCallback(() => marker.SetActive(true));
			sequence.Append(hook.DOAnchorPosY(-570f, 0.5f));
			sequence.AppendCallback(() => character.gameObject.SetActive(true));
			sequence.Append(hook.DOAnchorPosX(-158f, 0.25f));
			sequence.Join(character.DOAnchorPosX(80f, 0.25f));
			float size = 0.675f;
			// A negative x scale mirrors the character when the variant for its id is marked
			// flipped, while the size stays 0.675 on every axis.
			var variant = characterVariant.variants[Singleton<GameManager>.Instance.ActivePlayer.character.id];
			sequence.Join(character.DOScale(new Vector3(variant.isFlipped ? - size : size, size, size), 0.4f).SetEase(Ease.OutBack));
		}
		else
		{
			sequence.Join(Singleton<GameManager>.Instance.nextButton.Show(false));
			sequence.Join(hookGroup.Show(false));
		}
		sequence.Join(canvasGroup.Show(false));
		return sequence;
	}

	public override Tween Hide(bool isForwards)
	{
		Sequence sequence = DOTween.Sequence();
		sequence.Append(canvasGroup.Hide(false));
		sequence.Join(hookGroup.Hide(false));
		if(isForwards)
		{
			sequence.Join(Singleton<GameManager>.Instance.nextButton.Hide(false));
		}
		else
		{
			sequence.Join(Singleton<GameManager>.Instance.backButton.Hide(false));
			sequence.AppendCallback(() => {
				hook.anchoredPosition = Vector2.zero;
				marker.SetActive(false);
				character.SetX(0);
				character.localScale = Vector3.zero;
				character.gameObject.SetActive(false);
				hookGroup.Init();
			});
		}
		return sequence;
	}
}
