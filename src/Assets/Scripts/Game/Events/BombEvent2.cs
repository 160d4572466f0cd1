/*
 * One step of a multi-step event panel. Show fades in the step's canvas group together with the
 * back button when moving forwards, or with the next button when moving backwards. Going
 * backwards, Show also runs bomb.Show(). Hide fades the panel and the bomb out along with the
 * button for the travel direction.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class BombEvent2 : Step
{
	public Graphic bomb;

	public override Tween Show(bool isForwards)
	{
		Sequence sequence = DOTween.Sequence();
		sequence.Append(canvasGroup.Show(false));
		if(isForwards)
		{
			sequence.Join(Singleton<GameManager>.Instance.backButton.Show(false));
		}
		else
		{
			sequence.Join(Singleton<GameManager>.Instance.nextButton.Show(false));
			sequence.Join(bomb.Show());
		}
		return sequence;
	}

	public override Tween Hide(bool isForwards)
	{
		Sequence sequence = DOTween.Sequence();
		sequence.Append(canvasGroup.Hide(false));
		sequence.Join(bomb.Hide());
		if(isForwards)
		{
			sequence.Join(Singleton<GameManager>.Instance.nextButton.Hide(false));
		}
		else
		{
			sequence.Join(Singleton<GameManager>.Instance.backButton.Hide(false));
			// This runs only after the fades when stepping back. It puts the bomb at the
			// top-centre anchor, 72 units down, at unit scale, so its entry can replay.
			sequence.AppendCallback(() => {
				RectTransform rectTransform = bomb.rectTransform;
				Vector2 anchor = new Vector2(0.5f, 1);
				rectTransform.anchorMin = anchor;
				rectTransform.anchorMax = anchor;
				rectTransform.anchoredPosition = new Vector2(0, -72);
				rectTransform.localScale = Vector3.one;
				bomb.Init();
			});
		}
		return sequence;
	}
}
