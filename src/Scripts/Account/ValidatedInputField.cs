using UnityEngine;
using UnityEngine.UI;

public class ValidatedInputField : MonoBehaviour
{
    public InputField inputField;
    public CanvasGroup errorBorder;

    public void DoReset()
    {
        Utility.Init(errorBorder, false);
    }
}
