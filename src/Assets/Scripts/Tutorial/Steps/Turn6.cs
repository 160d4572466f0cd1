/*
 * Init builds a loop that shrinks the markers one by one while the highlight fades out. Coming
 * back reactivates the highlight and brings back the board and next button; leaving forwards hides
 * them and deactivates the highlight.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class Turn6 : TutorialStep {
	public LocalizedText text;
	public Graphic highlight;
	public DynamicMarker[] markers;

	public override void Init() {
		loop = DOTween.Sequence();
		const float delta = 0.5f;
		for (int i = 0; i < markers.Length; i++) {
			// Markers start at 0.5 s and then every 0.1 s, each shrinking over 0.25 s.
			loop.Insert(delta + i * 0.1f, markers[i].transform.DOScale(0, 0.25f));
		}

		// Duration is read before this insert, so the fade ends exactly with the last marker; with
		// three markers it runs from 0.5 to 0.95 s.
		loop.Insert(delta, highlight.DOFade(0, loop.Duration() - delta)
		                            .SetEase(Ease.Linear));
		InitLoop(4);
	}

	void Start() {
		// Needs at least one marker.
		text.Arguments = new object[] { markers[0].Character.AccusativePlural };
	}

	protected override Tween DoShow(bool isForwards) {
		if (isForwards) {
			return canvasGroup.Show();
		}

		// Reactivated first because leaving forwards deactivates it.
		return DOTween.Sequence().AppendCallback(() => highlight.gameObject.SetActive(true))
		                 .Append(canvasGroup.Show())
		                 .Join(Tutorial.Instance.board.Show())
		                 .Join(Tutorial.Instance.nextButton.Show());
	}

	protected override Tween DoHide(bool isForwards) {
		if (isForwards) {
			return DOTween.Sequence().Append(canvasGroup.Hide())
			                 .Join(Tutorial.Instance.board.Hide())
			                 .Join(Tutorial.Instance.nextButton.Hide())
			                 .AppendCallback(() => highlight.gameObject.SetActive(false));
		}

		return canvasGroup.Hide();
	}
}
