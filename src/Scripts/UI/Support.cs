/*
 * Opens the platform's mail or phone handler for the shown address or number, with spaces removed
 * from the number for the tel: URI.
 */
using UnityEngine;
using UnityEngine.UI;

public class Support : MonoBehaviour
{
    public Text email;
    public Text phone;

    public void OnEmailClick()
    {
        Application.OpenURL("mailto:" + this.email.text);
    }

    public void OnPhoneClick()
    {
        Application.OpenURL("tel:" + this.phone.text.Replace(" ", string.Empty));
    }
}
