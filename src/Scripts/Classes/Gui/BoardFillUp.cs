/*
 * Screen step that shows its panel together with the shared next button and then pops each marker
 * in. Back returns to "MarkerReturn" and next goes on to "SharkMovement". Both exits pass the wait
 * on the panel's hide tween to the scene switch, and next also hides shared buttons first.
 */
using UnityEngine;
using DG.Tweening;

public class BoardFillUp : Navigable
{
    public CanvasGroup canvasGroup;
    public Transform[] markers;

    protected override void Start()
    {
        base.Start();

        var sequence = DOTween.Sequence();

        sequence.Append(canvasGroup.Show());
        sequence.Join(Singleton<GameManager>.Instance.nextButton.Show());

        // Markers are inserted only after the panel and button tweens end, each 0.025 s after the
        // previous one. With 10 markers, the last one starts 0.225 s after time.
        var time = sequence.Duration();

        for (int i = 0; i < markers.Length; i++)
        {
            // From makes each marker grow from scale 0 to its current scale over 0.25 s.
            sequence.Insert(time + i * 0.025f, markers[i].DOScale(0f, 0.25f).From<Tweener>());
        }
    }

    public override void OnBackClick()
    {
        base.OnBackClick();

        Singleton<GameManager>.Instance.SwitchActiveScene("MarkerReturn", canvasGroup.Hide().WaitForCompletion());
    }
    
    public override void OnNextClick()
    {
        base.OnNextClick();

        // Outside the tutorial the back button is hidden here; in the tutorial it is left as it
        // is.
        if (!Singleton<GameManager>.Instance.IsTutorialEnabled)
        {
            Singleton<GameManager>.Instance.backButton.Hide();
        }

        Singleton<GameManager>.Instance.nextButton.Hide();

        Singleton<GameManager>.Instance.SwitchActiveScene("SharkMovement", canvasGroup.Hide().WaitForCompletion());
    }
}
