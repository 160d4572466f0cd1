/*
 * Shows the panel and board together, then fades in the highlight. Leaving backwards fades both
 * out and then resets the highlight.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class Turn5 : TutorialStep {
	public LocalizedText text;
	public Graphic highlight;
	public DynamicMarker marker;

	void Start() {
		// The text's argument is the marker character's nominative plural, set once at Start.
		text.Arguments = new object[] { marker.Character.NominativePlural };
	}

	protected override Tween DoShow(bool isForwards) {
		return DOTween.Sequence().Append(canvasGroup.Show())
		                 .Join(Tutorial.Instance.board.Show())
		                 .Append(highlight.Show());
	}

	protected override Tween DoHide(bool isForwards) {
		if (isForwards) {
			return canvasGroup.Hide();
		}

		return DOTween.Sequence().Append(canvasGroup.Hide())
		                 .Join(Tutorial.Instance.board.Hide())
		                 .AppendCallback(() => highlight.Init(false));
	}
}
