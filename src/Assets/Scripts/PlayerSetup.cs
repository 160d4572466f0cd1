/*
 * Lets players claim characters before a game. Each toggle marks a character as taken, and
 * clicking a free one opens a name panel whose Done marks it on. Existing players are restored by
 * matching characters, so returning here keeps earlier names. Next is shown only with two or more
 * toggles on, and it turns them, in toggle order, into the player list handed to StartGame before
 * the scene switches.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public class PlayerSetup : MonoBehaviour
{
    public CanvasGroup canvasGroup;
    public CanvasGroup characterSelection;
    public CanvasGroup playerSetup;
    public CharacterToggle[] characterToggles;
    public CharacterVariant[] characterVariants;
    public UnityEngine.UI.Text playerSetupHeadline;
    public UnityEngine.UI.InputField playerName;
    public CanvasGroup doneButton;
    public CanvasGroup nextButton;
    CharacterToggle selectedCharacterToggle;

    void Start()
    {
        var players = GameManager.Instance.Players;
        foreach (var characterToggle in characterToggles)
        {
            // Each foreach iteration has its own variable in C#, so every listener passes its own
            // toggle.
            characterToggle.button.onClick.AddListener(() =>
            {
                OnCharacterToggleClicked(characterToggle);
            });
            if (players != null)
            {
                var existingPlayer = players.Find((Player player) =>
                {
                    return player.character == characterToggle.character;
                });
                if (existingPlayer != null)
                {
                    characterToggle.playerName.text = existingPlayer.name;
                    characterToggle.IsOn = true;
                }
            }
        }
        UpdateNextButton();
        Utility.Show(canvasGroup, isIndependentUpdate: false);
        Utility.Show(GameManager.Instance.helpButton, isIndependentUpdate: false);
        Utility.Show(GameManager.Instance.settingsButton.canvasGroup, isIndependentUpdate: false);
    }

    public void OnCharacterToggleClicked(CharacterToggle characterToggle)
    {
        // A toggle that is already on is turned off at once without opening the name panel. It
        // keeps its name text, which is reused if the character is picked again.
        if (characterToggle.IsOn)
        {
            characterToggle.IsOn = false;
            UpdateNextButton();
            return;
        }
        selectedCharacterToggle = characterToggle;
        var character = characterToggle.character;
        foreach (var characterVariant in characterVariants)
        {
            characterVariant.Character = character;
        }
        playerSetupHeadline.text = character.FullName;
        playerName.text = characterToggle.playerName.text;
        // Falls back to the character's own Name when the toggle has no player name yet.
        if (string.IsNullOrEmpty(playerName.text)) playerName.text = character.Name;
        var sequence = DOTween.Sequence();
        sequence.Append(Utility.Hide(characterSelection, isIndependentUpdate: false));
        sequence.Append(Utility.Show(playerSetup, isIndependentUpdate: false));
        // The input field is focused only after the setup panel has finished fading in.
        sequence.AppendCallback(playerName.ActivateInputField);
    }

    public void OnPlayerNameEndEdit()
    {
        Utility.Show(doneButton, isIndependentUpdate: false);
    }

    public void OnDoneClick()
    {
        var playerNameString = playerName.text;
        // An empty name leaves the toggle as it was, so Done with nothing typed just returns to
        // the selection.
        if (!string.IsNullOrEmpty(playerNameString))
        {
            selectedCharacterToggle.playerName.text = playerNameString;
            selectedCharacterToggle.IsOn = true;
            UpdateNextButton();
        }
        var sequence = DOTween.Sequence();
        sequence.Append(Utility.Hide(playerSetup, isIndependentUpdate: false));
        // The Done button is reset to hidden while both panels are invisible, so it only reappears
        // after the next name edit ends.
        sequence.AppendCallback(() =>
        {
            Utility.Init(doneButton, isShown: false);
        });
        sequence.Append(Utility.Show(characterSelection, isIndependentUpdate: false));
    }

    public void OnNextClick()
    {
        var players = new List<Player>();
        foreach (var characterToggle in characterToggles)
        {
            if (characterToggle.IsOn)
            {
                players.Add(new Player
                {
                    name = characterToggle.playerName.text,
                    character = characterToggle.character
                });
            }
        }
        GameManager.Instance.StartGame(players);
        // The canvas fade's completion wait is passed along so the scene switch can wait for it.
        GameManager.Instance.SwitchActiveScene(GameManager.Instance.IsTutorialEnabled ? "Tutorial" : "SharkPlacement", Utility.Hide(canvasGroup, isIndependentUpdate: false).WaitForCompletion());
    }

    /// <summary>
    /// Stops counting at the second toggle that is on, since two players are the minimum. Showing
    /// uses an instant Init while hiding fades.
    /// </summary>
    void UpdateNextButton()
    {
        int playerCount = 0;
        foreach (var characterToggle in characterToggles)
        {
            if (characterToggle.IsOn)
            {
                playerCount++;
                if (playerCount >= 2)
                {
                    Utility.Init(nextButton, isShown: true);
                    return;
                }
            }
        }
        Utility.Hide(nextButton, isIndependentUpdate: false);
    }
}
