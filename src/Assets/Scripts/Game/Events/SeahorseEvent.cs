/*
 * Mini-event in which a seahorse swims across its container at a random height; tapping it calls
 * Catch, which gives its score to the player whose colours it shows. Start sets up a linear anchor
 * tween from one side to the other. If the tween finishes uncaught, or Done is clicked, Complete
 * hands control back to Game. In tutorial mode the seahorse is caught automatically halfway
 * across, and no score is added.
 */
using DG.Tweening;
using System.Collections;
using UnityEngine;

public class SeahorseEvent : MonoBehaviour
{
	public static bool isTutorialEnabled;

	public CanvasGroup canvasGroup;
	public int score;
	public float speed;
	public Seahorse seahorse;
	public RectTransform seahorseContainer;
	public CanvasGroup info;
	public LocalizedText text;
	public string tutorialTextLocalizationKey;

	private Sequence movementSequence;
	private IEnumerator Start()
	{
		bool isFlipped = Random.value < 0.5f;
		seahorse.Init(isFlipped);

		// A flipped seahorse starts at the left edge and swims right; an unflipped one starts at
		// the right edge and swims left. Its height stays the same throughout.
		Vector2 anchorStart = new Vector2(isFlipped ? 0 : 1, Random.Range(0f, 1f));
		Vector2 anchorEnd = new Vector2(isFlipped ? 1 : 0, anchorStart.y);
		RectTransform seahorseTransform = seahorse.rectTransform;
		seahorseTransform.anchorMin = anchorStart;
		seahorseTransform.anchorMax = anchorStart;

		// Duration is container width divided by speed, so 800 units at 400 per second gives a 2 s
		// crossing.
		float movementDuration = seahorseContainer.rect.width / speed;
		movementSequence = DOTween.Sequence();
		movementSequence.Join(seahorseTransform.DOAnchorMin(anchorEnd, movementDuration).SetEase(Ease.Linear));
		movementSequence.Join(seahorseTransform.DOAnchorMax(anchorEnd, movementDuration).SetEase(Ease.Linear));
		movementSequence.OnComplete(Complete);

		if(isTutorialEnabled)
		{
			yield return new WaitForSeconds(movementDuration * .5f);
			Catch();
		}
	}

	public void Catch()
	{
		// Clearing interactable makes any later Catch call do nothing. It also stops the
		// seahorse's colour loop.
		if(seahorse.canvasGroup.interactable)
		{
			seahorse.canvasGroup.interactable = false;
			// Killing the movement also skips its OnComplete, so the event now ends only through
			// Done.
			movementSequence.Kill();

			Player player = Singleton<GameManager>.Instance.Players[seahorse.PlayerIndex];

			if(isTutorialEnabled)
			{
				seahorse.Catch(score, player, -56);
				text.Set(tutorialTextLocalizationKey, score);
			}
			else
			{
				player.score += score;
				seahorse.Catch(score, player, 24);
				text.Arguments = new object[] {player.name, score};
			}

			info.Show(false);
		}
	}

	public void OnDoneClick()
	{
		Complete();
	}

	private void Complete()
	{
		// The tutorial flag is cleared on every completion, so only the first run after it is set
		// is affected.
		isTutorialEnabled = false;
		Singleton<Game>.Instance.CompleteRandomEvent(canvasGroup.Hide(false).WaitForCompletion());
	}
}
