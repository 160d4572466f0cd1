/*
 * Tutorial step that borrows the shared next button: while the step is shown, a click on next runs
 * OnDoneClick, which leaves for the "Game" scene. The listener is added in Show and removed in
 * Hide, OnDoneClick and OnDestroy, so it does not stay on the button after the step. Entering
 * forwards shows the back button with the panel, and leaving backwards hides it with the panel.
 */
using UnityEngine.Events;
using UnityEngine.UI;
using DG.Tweening;

public class EventTutorial2 : Step
{
    private void OnDestroy()
    {
        Singleton<GameManager>.Instance.nextButton.GetComponent<Button>()
            .onClick.RemoveListener(OnDoneClick);
    }

    public override Tween Show(bool isForwards)
    {
        Singleton<GameManager>.Instance.nextButton.GetComponent<Button>()
            .onClick.AddListener(OnDoneClick);

        if (isForwards)
        {
            var sequence = DOTween.Sequence();
            sequence.Join(Singleton<GameManager>.Instance.backButton.Show());
            sequence.Join(canvasGroup.Show());
            return sequence;
        }

        else
        {
            return canvasGroup.Show();
        }
    }

    public override Tween Hide(bool isForwards)
    {
        Singleton<GameManager>.Instance.nextButton.GetComponent<Button>()
            .onClick.RemoveListener(OnDoneClick);

        if (isForwards)
        {
            return canvasGroup.Hide();
        }

        else
        {
            var sequence = DOTween.Sequence();
            sequence.Join(Singleton<GameManager>.Instance.backButton.Hide());
            sequence.Join(canvasGroup.Hide());
            return sequence;
        }
    }

    public void OnDoneClick()
    {
        // The listener is removed first, so a further click on next during the hide no longer
        // reaches this method.
        Singleton<GameManager>.Instance.nextButton.GetComponent<Button>()
            .onClick.RemoveListener(OnDoneClick);

        Singleton<GameManager>.Instance.nextButton.Hide();
        Singleton<GameManager>.Instance.backButton.Hide();
        Singleton<GameManager>.Instance.SwitchActiveScene("Game", canvasGroup.Hide().WaitForCompletion());
    }
}
