/*
 * Rating screen where each star button reports its own index. The first choice slides the stars up
 * and reveals the comment field and send button. Fills are then shown or hidden so that stars 0
 * through index are filled. Send stores the rating and comment, skip stores nothing, and both move
 * on to "Credits".
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using DG.Tweening;

public class Feedback : MonoBehaviour
{
    public CanvasGroup canvasGroup;
    public RectTransform starContainer;
    public FeedbackStar[] stars;
    public CanvasGroup commentCanvasGroup;
    public InputField comment;
    public CanvasGroup sendButton;

    /// <summary>
    /// -1 means no star has been chosen yet; otherwise this is the index of the highest filled
    /// star.
    /// </summary>
    private int selectedStarIndex = -1;

    private void Start()
    {
        for (int i = 0; i < stars.Length; i++)
        {
            // A per-iteration copy is needed because a for loop shares one variable, so without it
            // every lambda would capture the final i.
            int iCopy = i;
            stars[i].button.onClick.AddListener(() => OnStarClick(iCopy));
        }

        canvasGroup.Show();
    }

    private void OnStarClick(int index)
    {
        if (selectedStarIndex < 0)
        {
            starContainer.DOAnchorPosY(136f, 0.4f);
            commentCanvasGroup.Show().SetDelay(0.15f);
            sendButton.Show().SetDelay(0.15f);
        }

        // Going from 1 to 3 shows fills 2 and 3; going from 3 to 1 hides fills 3 and 2; choosing
        // the same index changes nothing.
        if (index > selectedStarIndex)
        {
            for (int i = selectedStarIndex + 1; i <= index; i++)
            {
                stars[i].fill.Show();
            }
        }

        else if (index < selectedStarIndex)
        {
            for (int i = selectedStarIndex; i > index; i--)
            {
                stars[i].fill.Hide();
            }
        }

        selectedStarIndex = index;
    }

    public void OnSendClick()
    {
        // Indices are 0-based, so index 4 is saved as a rating of 5.
        Singleton<GameManager>.Instance.SaveFeedback(selectedStarIndex + 1, comment.text);
        Next();
    }

    public void OnSkipClick()
    {
        Next();
    }

    private void Next()
    {
        Singleton<GameManager>.Instance.SwitchActiveScene("Credits", canvasGroup.Hide().WaitForCompletion());
    }
}
