/*
 * Lets the active player correct their own score. The display starts expanded. Selecting it hides
 * the content and the next, help and settings buttons, and moves the display into an edit pose
 * with a hint text. Ending the score edit reverses all of that. Next goes to "MarkerReturn" in the
 * tutorial; otherwise it hides next and goes to "SharkMovement".
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using DG.Tweening;

public class ScoreCorrection : Navigable
{
    public CanvasGroup canvasGroup;
    public CanvasGroup content;
    public Text scoreCorrectionText;
    public PlayerDisplay playerDisplay;

    protected override void Start()
    {
        base.Start();

        playerDisplay.Init(Singleton<GameManager>.Instance.ActivePlayer);
        playerDisplay.Select += OnPlayerDisplaySelect;
        playerDisplay.scoreInputField.onEndEdit.AddListener(OnScoreEndEdit);
        // Complete(true) jumps the expand tween straight to its end, callbacks included, so the
        // display starts expanded without animating.
        playerDisplay.Expand().Complete(true);
        canvasGroup.Show();
        Singleton<GameManager>.Instance.nextButton.Show();
    }

    private void OnPlayerDisplaySelect(PlayerDisplay playerDisplay)
    {
        content.Hide();

        playerDisplay.DOKill();
        playerDisplay.rectTransform.DOAnchorPos(new Vector2(-368f, -224f), 0.25f);
        playerDisplay.rectTransform.DOScale(1f, 0.25f);

        // The hint appears once the 0.25 s move has finished.
        scoreCorrectionText.Show().SetDelay(0.25f);

        Singleton<GameManager>.Instance.nextButton.Hide();
        Singleton<GameManager>.Instance.helpButton.Hide();
        Singleton<GameManager>.Instance.settingsButton.canvasGroup.Hide();
    }

    private void OnScoreEndEdit(string scoreString)
    {
        // SetSelectedGameObject must not be called while the event system is already selecting, so
        // clearing focus from the input field is guarded by this check.
        if (!EventSystem.current.alreadySelecting)
        {
            EventSystem.current.SetSelectedGameObject(null);
        }

        content.Show();

        playerDisplay.DOKill();
        // The display returns to the overview pose at scale 1.5, reversing the scale 1 edit pose
        // set on select.
        playerDisplay.rectTransform.DOAnchorPos(new Vector2(0, -616), 0.25f);
        playerDisplay.rectTransform.DOScale(1.5f, 0.25f);

        scoreCorrectionText.Hide();
        Singleton<GameManager>.Instance.nextButton.Show();
        Singleton<GameManager>.Instance.helpButton.Show();
        Singleton<GameManager>.Instance.settingsButton.canvasGroup.Show();
    }

    public override void OnNextClick()
    {
        base.OnNextClick();
        
        string sceneName;

        if (Singleton<GameManager>.Instance.IsTutorialEnabled)
        {
            sceneName = "MarkerReturn";
        }

        else
        {
            Singleton<GameManager>.Instance.nextButton.Hide();

            sceneName = "SharkMovement";
        }

        Singleton<GameManager>.Instance.SwitchActiveScene(sceneName, canvasGroup.Hide().WaitForCompletion());
    }
}
