/*
 * Runs the tutorial scene as steps paged with back and next buttons. Start sets up the character
 * buttons, the player display and every step, fades the panel in and shows step 0. Each change of
 * CurrentStepIndex builds one sequence: hide the old step, settle its loop, show the new step and
 * then start the new step's loop. Next on the last step fades the panel out and switches to the
 * Game scene.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class Tutorial : Singleton<Tutorial>
{
    public CanvasGroup canvasGroup;
    public TutorialStep[] steps;
    public CanvasGroup board;
    public CanvasGroup flowIndicator;
    public CanvasGroup nextButton;
    public CanvasGroup prevButton;
    public CharacterButton[] characterButtons;
    public CanvasGroup scoreInput;
    public ScoreToggle[] scoreToggles;
    public RectTransform scoreBonus;
    public CharacterVariant scoreBonusFill;
    public CharacterVariant[] scoreMultiplierImages;
    public CanvasGroup scoreConfirmButton;
    public Text scoreText;
    public PlayerDisplay playerDisplay;

    /// <summary>
    /// -1 means no step is shown yet, so the first change has nothing to hide.
    /// </summary>
    private int currentStepIndex = -1;
    private Sequence currentTransition;

    private void Start()
    {
        foreach (CharacterButton characterButton in characterButtons)
        {
            characterButton.Init();
        }
        playerDisplay.Init(Player);
        foreach (TutorialStep step in steps)
        {
            step.Init();
        }
        Utility.Show(canvasGroup, false);
        CurrentStepIndex = 0;
    }

    public void OnPrevClick()
    {
        // Below 0 the setter ignores the change, so Back on step 0 does nothing.
        CurrentStepIndex--;
    }

    public void OnNextClick()
    {
        if (currentStepIndex < steps.Length - 1)
        {
            CurrentStepIndex++;
        }
        else
        {
            Singleton<GameManager>.Instance.SwitchActiveScene("Game", Utility.Hide(canvasGroup, false).WaitForCompletion());
        }
    }

    public Player Player
    {
        // Reads the GameManager's active player, so StartGame must have run first.
        get { return Singleton<GameManager>.Instance.ActivePlayer; }
    }

    public Character ScoreCharacter
    {
        // Write-only: recolours every score toggle fill, the bonus fill and the multiplier images
        // to the given character's palette.
        set
        {
            foreach (ScoreToggle scoreToggle in scoreToggles)
            {
                scoreToggle.fill.Character = value;
            }
            scoreBonusFill.Character = value;
            foreach (CharacterVariant characterImage in scoreMultiplierImages)
            {
                characterImage.Character = value;
            }
        }
    }

    private int CurrentStepIndex
    {
        get { return currentStepIndex; }
        set
        {
            if (value < 0 || value >= steps.Length)
            {
                return;
            }
            if (currentTransition != null && currentTransition.IsActive())
            {
                // A transition still running is jumped to its end with callbacks, so its loop
                // handling and its Play call take place before a new sequence replaces it.
                currentTransition.Complete(true);
            }
            // Read before currentStepIndex is overwritten, since the old index decides the
            // direction.
            bool isForwards = value > currentStepIndex;
            currentTransition = DOTween.Sequence();
            if (currentStepIndex >= 0)
            {
                TutorialStep currentStep = steps[currentStepIndex];
                currentTransition.Append(currentStep.Hide(isForwards));
                currentTransition.AppendCallback(() =>
                {
                    Sequence loop = currentStep.Loop;
                    if (loop != null)
                    {
                        if (isForwards)
                        {
                            loop.Complete(true);
                        }
                        else
                        {
                            loop.Rewind();
                        }
                    }
                });
            }
            currentStepIndex = value;
            TutorialStep nextStep = steps[currentStepIndex];
            Sequence nextStepLoop = nextStep.Loop;
            if (!isForwards && nextStepLoop != null)
            {
                // Play does nothing on a completed tween, so a loop completed when the step was
                // left forwards is rewound before the step reappears, letting it play again.
                currentTransition.AppendCallback(() => nextStepLoop.Rewind());
            }
            currentTransition.Append(nextStep.Show(isForwards));
            // Adds a quarter-second pause between the step appearing and its loop starting.
            currentTransition.AppendInterval(0.25f);
            currentTransition.AppendCallback(() =>
            {
                if (nextStepLoop != null)
                {
                    nextStepLoop.Play();
                }
            });
        }
    }
}
