/*
 * Base tutorial step that fades its canvas group in and out and can own a looping sequence for
 * subclasses to build. The loop repeats after an end pause until the step starts hiding.
 */
using DG.Tweening;
using UnityEngine;

public class Step : MonoBehaviour
{
    public CanvasGroup canvasGroup;
    
    protected Sequence loop;
    private bool isHiding;

    public virtual void Init() {}

    /// <summary>
    /// The loop must already be assigned. It is paused and kept alive after completion so it can be
    /// restarted, rewound or completed from outside.
    /// </summary>
    protected void InitLoop(float endInterval = 4f)
    {
        loop.AppendInterval(endInterval).Pause().SetAutoKill(false).OnComplete(OnLoopComplete);
    }

    private void OnLoopComplete()
    {
        // A loop that finishes while the step is hiding stays complete instead of restarting.
        if (!isHiding)
            loop.Restart();
    }

    private void OnDestroy()
    {
        if (loop != null)
            loop.Kill();
    }

    public virtual Tween Show(bool isForwards)
    {
        isHiding = false;
        return Utility.Show(canvasGroup, false);
    }
    
    public virtual Tween Hide(bool isForwards)
    {
        isHiding = true;
        return Utility.Hide(canvasGroup, false);
    }

    public Sequence Loop
    {
        get { return loop; }
    }
}
