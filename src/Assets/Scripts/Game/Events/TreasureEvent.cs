/*
 * Holds the treasure event's steps. On start it fades in the next button. Done hides the back
 * button and passes Game the wait for the panel's fade-out.
 */
using UnityEngine;

public class TreasureEvent : StepSequence
{
	protected override void Start()
	{
		base.Start();
		Singleton<GameManager>.Instance.nextButton.Show(false);
	}

	public void OnDoneClick()
	{
		Singleton<GameManager>.Instance.backButton.Hide(false);
		Singleton<Game>.Instance.CompleteRandomEvent(canvasGroup.Hide(false).WaitForCompletion());
	}
}
