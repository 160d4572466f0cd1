/*
 * Sets up an event screen for one randomly chosen column and, when done, fades it out while
 * handing that fade's completion to the game.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class AnchorEvent : StepSequence
{
    public Image columnFill;
    public LocalizedText text;
    protected override void Start()
    {
        base.Start();
        var column = Utility.RandomElement(GameManager.Instance.columns);
        columnFill.color = column.color;
        text.Arguments = new object[] { column.Adjective };
        Utility.Show(GameManager.Instance.nextButton, isIndependentUpdate: false);
    }

    public void OnDoneClick()
    {
        Utility.Hide(GameManager.Instance.backButton, isIndependentUpdate: false);
        // The game receives the hide tween's completion wait instead of a finished state, so it
        // can wait until the screen has faded out.
        Game.Instance.CompleteRandomEvent(Utility.Hide(canvasGroup, isIndependentUpdate: false).WaitForCompletion());
    }
}
