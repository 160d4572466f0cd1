/*
 * Bobs the pointer endlessly with one relative yoyo tween made in Awake. The tween plays on
 * enable, pauses on disable and is killed on destroy. Its 15-unit drop scales with the local y
 * scale.
 */
using DG.Tweening;
using UnityEngine;

public class Pointer : MonoBehaviour
{
    public RectTransform rectTransform;
    private Tween tween;

    private void Awake()
    {
        tween = rectTransform.DOAnchorPosY(-15f * transform.localScale.y, 0.3f).SetRelative().SetLoops(-1, LoopType.Yoyo).SetEase(Ease.InOutSine);
    }

    private void OnDestroy()
    {
        tween.Kill();
    }

    private void OnEnable()
    {
        tween.Play();
    }

    private void OnDisable()
    {
        tween.Pause();
    }
}
