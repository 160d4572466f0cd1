/*
 * Pairs an input field with an error border. DoReset clears the text and hides the border at once,
 * without a fade.
 */
using UnityEngine;
using UnityEngine.UI;

public class ValidatedInputField : MonoBehaviour
{
    public InputField inputField;
    public CanvasGroup errorBorder;

    public void DoReset()
    {
        inputField.text = string.Empty;
        Utility.Init(errorBorder, false);
    }
}
