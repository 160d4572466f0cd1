/*
 * Shows a step whose loop swaps the first two markers along a half circle. Init records their
 * midpoint and half distance. The loop shows arrows, brings the markers to the front, tweens an
 * angle to -π while OnUpdateAngle repositions both markers, hides the arrows and restores the
 * original draw order. DoShow starts the loop after the canvas and board appear, and DoHide resets
 * the highlights.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class Turn3 : TutorialStep
{
    public LocalizedText text;
    public DynamicMarker[] markers;
    public Graphic[] highlights;
    public Graphic[] arrows;

    private Vector2 center;
    private float radius;
    private float angle;

    public override void Init()
    {
        Vector2 marker0 = markers[0].rectTransform.anchoredPosition;
        Vector2 marker1 = markers[1].rectTransform.anchoredPosition;

        // For markers at (0,0) and (100,0), this gives center (50,0) and radius 50.
        Vector2 halfDistance = (marker1 - marker0) * 0.5f;
        center = marker0 + halfDistance;
        radius = halfDistance.magnitude;

        // Records the draw order so the last loop callback can put it back after the swap.
        int[] siblingIndices = new int[markers.Length];
        for (int i = 0; i < markers.Length; i++)
        {
            siblingIndices[i] = markers[i].transform.GetSiblingIndex();
        }

        loop = DOTween.Sequence();

        foreach (Graphic item in arrows)
        {
            loop.Join(Utility.Show(item));
        }

        loop.AppendInterval(0.5f);

        loop.AppendCallback(() =>
        {
            foreach (DynamicMarker marker in markers)
            {
                // Drawn last so the moving markers are not covered by other children during the
                // swap.
                marker.transform.SetAsLastSibling();
            }
        });

        // Tweens the angle field to -π over 0.25s, and each update places the markers. In the
        // example, at -π/2 they are at (50,50) and (50,-50), and at -π they have traded places.
        loop.Append(DOTween.To(() => angle, (x) => angle = x, -Mathf.PI, 0.25f).OnUpdate(OnUpdateAngle));

        foreach (Graphic item in arrows)
        {
            loop.Join(Utility.Hide(item));
        }

        loop.AppendCallback(() =>
        {
            for (int i = 0; i < markers.Length; i++)
            {
                markers[i].transform.SetSiblingIndex(siblingIndices[i]);
            }
        });

        InitLoop(4);
    }

    private void Start()
    {
        // Fills the text with the first character in the accusative and the second in the dative
        // singular.
        text.Arguments = new object[] { markers[0].Character.AccusativeSingular, markers[1].Character.DativeSingular };
    }

    protected override Tween DoShow(bool isForwards)
    {
        Sequence sequence = DOTween.Sequence();

        sequence.Append(Utility.Show(canvasGroup));
        sequence.Join(Utility.Show(Singleton<Tutorial>.Instance.board));

        sequence.AppendCallback(() =>
        {
            loop.Play();
        });

        // Taken after the callback, so the highlights appear just as the loop starts.
        float delay = sequence.Duration();
        foreach (Graphic graphic in highlights)
        {
            sequence.Insert(delay, Utility.Show(graphic));
        }

        return sequence;
    }

    protected override Tween DoHide(bool isForwards)
    {
        Sequence sequence = DOTween.Sequence();

        sequence.Append(Utility.Hide(canvasGroup));
        sequence.Join(Utility.Hide(Singleton<Tutorial>.Instance.board));

        sequence.AppendCallback(() =>
        {
            foreach (Graphic graphic in highlights)
            {
                // Appended so the highlights are reset only after the canvas and board have faded.
                Utility.Init(graphic);
            }
        });

        return sequence;
    }

    private void OnUpdateAngle()
    {
        // The markers stay on opposite ends of a diameter through center. At angle 0, marker 0 is
        // at center minus (radius, 0).
        Vector2 diff = new Vector2(Mathf.Cos(angle), Mathf.Sin(angle)) * radius;
        markers[0].rectTransform.anchoredPosition = center - diff;
        markers[1].rectTransform.anchoredPosition = center + diff;
    }
}
