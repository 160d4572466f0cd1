/*
 * Runs the signed-in start screen. It greets the user by name and swaps between the main content
 * and the profile form with fades that run one after the other. On start it fades itself out and
 * then hands over to the PlayerSetup scene.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class Dashboard : MonoBehaviour
{
    public CanvasGroup canvasGroup;
    public CanvasGroup content;
    public Text userName;
    public Profile profile;

    private void Start()
    {
        User user = Singleton<GameManager>.Instance.User;
        userName.text = user.Name;

        Utility.Init(profile.input, false);
        // Content starts hidden in exactly the case in which the profile form is opened at once
        // below, so the two panels never begin visible together.
        Utility.Init(content, user.hasSeenProfile || user.isComplemented);

        if (!user.hasSeenProfile && !user.isComplemented)
        {
            OnProfileClick();
        }

        Utility.Show(canvasGroup, false);
    }

    public void OnProfileClick()
    {
        profile.gameObject.SetActive(true);

        Sequence sequence = DOTween.Sequence();
        sequence.Append(Utility.Hide(content, false));
        sequence.Append(Utility.Show(profile.input, false));
    }

    public void HideProfile()
    {
        Sequence sequence = DOTween.Sequence();
        sequence.Append(Utility.Hide(profile.input, false));
        // The profile object is deactivated only after its fade-out ends and before the content
        // fades back in.
        sequence.AppendCallback(() => profile.gameObject.SetActive(false));
        sequence.Append(Utility.Show(content, false));
    }

    public void OnStartClick()
    {
        Singleton<GameManager>.Instance.SwitchActiveScene("PlayerSetup", Utility.Hide(canvasGroup, false).WaitForCompletion());
    }
}
