/*
 * Keeps the input field disabled except while it is being edited. A click enables and focuses it,
 * and OnEndEdit disables it again.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class ScrollViewInputField : MonoBehaviour, IPointerClickHandler
{
    public InputField inputField;

    public void OnPointerClick(PointerEventData eventData)
    {
        this.inputField.enabled = true;
        this.inputField.ActivateInputField();
    }

    public void OnEndEdit()
    {
        this.inputField.enabled = false;
    }
}
