/*
 * Second shark step. It fades the panel in or out together with the back button or the next
 * button, depending on the travel direction. Going backwards, Show also runs shark.Show().
 */
using DG.Tweening;
using UnityEngine.UI;
using UnityEngine;

public class SharkEvent2 : Step
{
	public Graphic shark;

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
			sequence.Join(shark.Show());
		}
		return sequence;
	}

	public override Tween Hide(bool isForwards)
	{
		Sequence sequence = DOTween.Sequence();
		sequence.Append(canvasGroup.Hide(false));
		sequence.Join(shark.Hide());
		if(isForwards)
		{
			sequence.Join(Singleton<GameManager>.Instance.nextButton.Hide(false));
		}
		else
		{
			sequence.Join(Singleton<GameManager>.Instance.backButton.Hide(false));
			// When stepping back, this returns the shark's anchors to the right edge at mid height
			// after the fade, so the first step's slide to the centre can replay.
			sequence.AppendCallback(() => {
				Vector2 anchor = new Vector2(1, .5f);
				shark.rectTransform.anchorMin = anchor;
				shark.rectTransform.anchorMax = anchor;
				shark.Init();
			});
		}
		return sequence;
	}
}
