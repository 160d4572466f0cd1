/*
 * Turn handover screen: on start it asks the game manager to activate the next player and shows
 * that player's character and name. Next goes to "TutorialSelection" with the settings button
 * hidden when the tutorial is on. Otherwise it goes to the manager's TurnStartScene.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class NextPlayer : MonoBehaviour
{
    public CanvasGroup canvasGroup;
    public CharacterVariant character;
    public LocalizedText text;

    private void Start()
    {
        var player = Singleton<GameManager>.Instance.ActivateNextPlayer();
        character.Character = player.character;
        // The player's name is handed to the localized text as its argument.
        text.Arguments = new object[] { player.name };
        canvasGroup.Show();
    }

    public void OnNextClick()
    {
        string sceneName;

        if (Singleton<GameManager>.Instance.IsTutorialEnabled)
        {
            Singleton<GameManager>.Instance.settingsButton.canvasGroup.Hide();
            sceneName = "TutorialSelection";
        }

        else
        {
            sceneName = Singleton<GameManager>.Instance.TurnStartScene;
        }

        Singleton<GameManager>.Instance.SwitchActiveScene(sceneName, canvasGroup.Hide().WaitForCompletion());
    }
}
