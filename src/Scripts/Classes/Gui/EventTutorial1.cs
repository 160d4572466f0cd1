/*
 * Tutorial step whose only work is showing the shared next button on start.
 */
using DG.Tweening;
using UnityEngine;

public class EventTutorial1 : Step
{
    private void Start()
    {
        Singleton<GameManager>.Instance.nextButton.Show();
    }
}
