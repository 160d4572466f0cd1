/*
 * Steps through an array of Steps using the GameManager's back and next buttons. Each move builds
 * one sequence that hides the current step, settles its loop, shows the next step and starts that
 * step's loop after 0.25 s.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class StepSequence : MonoBehaviour
{
    public CanvasGroup canvasGroup;
    public Step[] steps;

    /// <summary>
    /// Starting at -1 means the first move to 0 counts as forwards and has no step to hide.
    /// </summary>
    private int currentStepIndex = -1;
    private Sequence currentTransition;
    
    protected virtual void Start()
    {
        Singleton<GameManager>.Instance.backButton.GetComponent<Button>().onClick.AddListener(OnPrevClick);
        Singleton<GameManager>.Instance.nextButton.GetComponent<Button>().onClick.AddListener(OnNextClick);
        Utility.Show(canvasGroup, false);
        this.CurrentStepIndex = 0;
    }

    private void OnDestroy()
    {
        var gameManager = Singleton<GameManager>.Instance;
        // The GameManager may already be gone when this object is destroyed, and its listeners are
        // then not removed.
        if (gameManager != null)
        {
            gameManager.backButton.GetComponent<Button>().onClick.RemoveListener(OnPrevClick);
            gameManager.nextButton.GetComponent<Button>().onClick.RemoveListener(OnNextClick);
        }
    }

    public void OnPrevClick()
    {
        this.CurrentStepIndex--;
    }

    public void OnNextClick()
    {
        this.CurrentStepIndex++;
    }

    private int CurrentStepIndex
    {
        get { return currentStepIndex; }
        set
        {
            // Out-of-range indices are ignored, so back on the first step and next on the last do
            // nothing.
            if (0 <= value && value < steps.Length)
            {
                // A transition still running is finished at once with its callbacks, so the loops
                // are left in their final states before the new transition starts.
                if (currentTransition != null && currentTransition.IsActive())
                    currentTransition.Complete(true);
                
                var isForwards = value > currentStepIndex;
                currentTransition = DOTween.Sequence();
                if (currentStepIndex >= 0)
                {
                    var currentStep = steps[currentStepIndex];
                    currentTransition.Append(currentStep.Hide(isForwards));
                    currentTransition.AppendCallback(() =>
                    {
                        var loop = currentStep.Loop;
                        if (loop != null)
                        {
                            // Going forwards leaves the old loop completed, and going back resets
                            // it to its start.
                            if (isForwards)
                                loop.Complete(true);
                            else
                                loop.Rewind();
                        }
                    });
                }

                // The index changes immediately, before the transition has played.
                currentStepIndex = value;
                var nextStep = steps[currentStepIndex];
                var nextStepLoop = nextStep.Loop;
                // When going back, the step being returned to has its loop rewound before it is
                // shown again.
                if (!isForwards && nextStepLoop != null)
                    currentTransition.AppendCallback(() => nextStepLoop.Rewind());
                currentTransition.Append(nextStep.Show(isForwards));
                currentTransition.AppendInterval(0.25f);
                currentTransition.AppendCallback(() =>
                {
                    if (nextStepLoop != null)
                        nextStepLoop.Play();
                });
            }
        }
    }
}
