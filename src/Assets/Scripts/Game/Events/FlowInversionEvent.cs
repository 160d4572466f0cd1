/*
 * As soon as this event object wakes, it flips the game's flow direction and shows the new row
 * range. Clicking Done hands the panel's fade-out to Game to finish the event.
 */
using UnityEngine;

public class FlowInversionEvent : MonoBehaviour
{
	public CanvasGroup canvasGroup;
	public LocalizedText text;

	private void Awake()
	{
		GameManager gameManager = Singleton<GameManager>.Instance;
		gameManager.IsFlowAscending = !gameManager.IsFlowAscending;
		int minRow, maxRow;
		if(gameManager.IsFlowAscending)
		{
			minRow = gameManager.minRow;
			maxRow = gameManager.maxRow;
		}
		else
		{
			// When flow is descending, the range reads from maxRow to minRow, so the text
			// arguments follow flow order.
			minRow = gameManager.maxRow;
			maxRow = gameManager.minRow;
		}
		text.Arguments = new object[] {minRow, maxRow};
		canvasGroup.Show(false);
	}

	public void OnDoneClick()
	{
		Singleton<Game>.Instance.CompleteRandomEvent(canvasGroup.Hide(false).WaitForCompletion());
	}
}
