/*
 * Toggleable score option whose label reads "x" plus the score for a multiplier, the plain score
 * below MAX_SCORE, or MAX_SCORE followed by "+" at or above it. Show parents the score label under
 * this toggle, prepares a paused tween moving the label to a target, and pops the toggle in.
 * Turning the toggle on plays that tween forwards, and turning it off plays it backwards. Hide
 * blocks interaction and shrinks the toggle out.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class ScoreToggle : MonoBehaviour
{
    public const int MAX_SCORE = 7;
    public int score;
    public bool isMultiplier;

    public Toggle toggle;
    public RectTransform rectTransform;
    public RectTransform scoreTransform;
    public Text text;
    public Text ghostText;
    public CharacterVariant fill;

    /// <summary>
    /// Read once in Start and restored each time the label is parented back under this toggle.
    /// </summary>
    private Vector3 scoreScale;
    private Tween tween;

    private void Start()
    {
        scoreScale = scoreTransform.localScale;

        var scoreString = isMultiplier
            ? "x" + score
            : score < MAX_SCORE
            ? score.ToString()
            : MAX_SCORE.ToString() + "+";

        text.text = scoreString;
        ghostText.text = scoreString;
    }

    public Tween Show(Vector2 targetPosition)
    {
        // When the label has another parent, it is reparented with centred anchors, its original
        // scale and its active state restored.
        if (scoreTransform.parent != transform)
        {
            scoreTransform.SetParent(transform);
            
            var half = new Vector2(0.5f, 0.5f);

            scoreTransform.anchorMin = half;
            scoreTransform.anchorMax = half;
            scoreTransform.localScale = scoreScale;
            scoreTransform.gameObject.SetActive(true);
        }

        scoreTransform.anchoredPosition = Vector2.zero;

        if (tween != null)
        {
            tween.Kill();
        }

        // The target is in the parent's space, so subtracting this toggle's position gives an
        // offset from its centre: a target of (300, 100) with the toggle at (100, 0) moves the
        // label to (200, 100). Auto-kill is off and the tween starts paused, so OnValueChanged can
        // play it both ways repeatedly.
        tween = scoreTransform.DOAnchorPos(targetPosition - rectTransform.anchoredPosition, 0.25f)
            .SetAutoKill(false)
            .Pause();

        toggle.isOn = false;
        toggle.interactable = true;

        // Starting from scale 0 lets the OutBack tween pop the toggle in, and the object is
        // activated when that tween starts.
        transform.localScale = Vector3.zero;
        transform.DOKill();

        return transform.DOScale(1f, 0.4f)
            .SetEase(Ease.OutBack)
            .OnStart(() => gameObject.SetActive(true));
    }

    public Tween Hide()
    {
        toggle.interactable = false;

        transform.DOKill();

        return transform.DOScale(0f, 0.4f)
            .SetEase(Ease.InBack)
            .OnComplete(() => gameObject.SetActive(false));
    }

    public void OnValueChanged(bool isOn)
    {
        if (isOn)
        {
            // While selected, a capped score shows the plain number instead of the "+" form;
            // turning the toggle off restores the ghost copy's text.
            if (score >= MAX_SCORE && !isMultiplier)
            {
                text.text = MAX_SCORE.ToString();
            }

            // Moving to the last sibling draws this toggle above its siblings while its label
            // moves out.
            transform.SetAsLastSibling();

            tween.SetEase(Ease.OutQuad);
            tween.PlayForward();
        }
        
        else
        {
            text.text = ghostText.text;

            tween.SetEase(Ease.InQuad);
            tween.PlayBackwards();
        }
    }
}
