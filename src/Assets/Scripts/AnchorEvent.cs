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
        Utility.Show(GameManager.Instance.nextButton, hide: false);
    }

    public void OnDoneClick()
    {
        Utility.Hide(GameManager.Instance.backButton, hide: false);
        Game.Instance.CompleteRandomEvent(Utility.Hide(canvasGroup, hide: false).WaitForCompletion());
    }
}
