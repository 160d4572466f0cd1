/*
 * Second treasure step, opening the chest for the active player. Played forwards, Show fires the
 * animator's Open trigger at time zero, pops the markers in one after another, then slides the
 * chest left and scales up the player's character. Played backwards, Show only fades the treasure
 * group back in. Hide fades everything out; when going back, it zeroes the chest, marker and
 * character scales so the forward animation can replay.
 */
using DG.Tweening;
using UnityEngine;

public class TreasureEvent2 : Step
{
	public LocalizedText text;

	private void Start()
	{
		Player player = Singleton<GameManager>.Instance.ActivePlayer;
		text.Arguments = new object[] {player.name};
		character.Character = player.character;
	}

	public RectTransform treasureChest;
	public CanvasGroup treasureGroup;
	public Animator treasure;
	public Transform[] markers;
	public CharacterVariantSprite character;
	public override Tween Show(bool isForwards)
	{
		Sequence sequence = DOTween.Sequence();
		if(isForwards)
		{
			sequence.Join(Singleton<GameManager>.Instance.backButton.Show(false));
			sequence.InsertCallback(0f, () => treasure.SetTrigger("Open"));

			// Markers end at 1/1.2 of unit scale, which is about 0.833.
			float scale = 1f / 1.2f;
			int length = markers.Length;
			for(int i = 0; i < length; i++)
			{
				// Marker i starts at 0.1 + 0.1·i seconds, so three markers start at 0.1, 0.2 and
				// 0.3.
				sequence.Insert(0.1f + i * 0.1f, markers[i].DOScale(scale, 0.4f).SetEase(Ease.OutBack));
			}
			// The chest and the character start where the next marker would, so with three markers
			// they start at 0.4 s.
			float time = 0.1f + length * 0.1f;
			float size = 0.675f;
			sequence.Insert(time, treasureChest.DOAnchorPosX(-152f, 0.25f));
			var variant = character.variants[Singleton<GameManager>.Instance.ActivePlayer.character.id];
			sequence.Insert(time, character.transform.DOScale(new Vector3(variant.isFlipped ? - size : size, size, size), 0.4f).SetEase(Ease.OutBack));
		}
		else
		{
			sequence.Join(Singleton<GameManager>.Instance.nextButton.Show(false));
			sequence.Join(treasureGroup.Show(false));
		}
		sequence.Join(canvasGroup.Show(false));
		return sequence;
	}

	public override Tween Hide(bool isForwards)
	{
		Sequence sequence = DOTween.Sequence();
		sequence.Append(canvasGroup.Hide(false));
		sequence.Join(treasureGroup.Hide(false));
		if(isForwards)
		{
			sequence.Join(Singleton<GameManager>.Instance.nextButton.Hide(false));
		}
		else
		{
			sequence.Join(Singleton<GameManager>.Instance.backButton.Hide(false));
			sequence.AppendCallback(() => {
				treasureChest.localScale = Vector3.zero;
				foreach(Transform marker in markers)
				{
					marker.localScale = Vector3.zero;
				}
				treasureChest.SetX(0);
				character.transform.localScale = Vector3.zero;
				treasureGroup.Init();
			});
		}
		return sequence;
	}
}
