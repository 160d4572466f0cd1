/*
 * Sets up a bomb event at a random interior row and column. It shows the row number and column
 * colour, fills a localized sentence with both, and on done fades out and hands that fade's
 * completion to the game.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class BombEvent : StepSequence
{
    public Image columnFill;
    public Text rowNumber;
    public LocalizedText text;

    protected override void Start()
    {
        base.Start();
        // Integer Random.Range excludes its upper bound, so with minRow 0 and maxRow 6 the row is
        // 1 to 5, never an edge row.
        var row = Random.Range(GameManager.Instance.minRow + 1, GameManager.Instance.maxRow);
        var columns = GameManager.Instance.columns;
        var column = columns[Random.Range(1, columns.Length - 1)]; // exclude edges, this also prevents omitted combinations anchoring the bomb
        columnFill.color = column.color;
        rowNumber.text = row.ToString();
        text.Arguments = new object[] { row, column.Adjective };
        Utility.Show(GameManager.Instance.nextButton, isIndependentUpdate: false);
    }

    public void OnDoneClick()
    {
        Utility.Hide(GameManager.Instance.backButton, isIndependentUpdate: false);
        Game.Instance.CompleteRandomEvent(Utility.Hide(canvasGroup, isIndependentUpdate: false).WaitForCompletion());
    }
}
