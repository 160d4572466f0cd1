/*
 * Colors a gender toggle's icon by its state. Init sets the color and the toggle at once, while
 * OnValueChanged fades the icon linearly over 0.25 seconds.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class GenderToggle : MonoBehaviour
{
    public Toggle toggle;
    public Image icon;
    public Color iconColorOn;
    public Color iconColorOff;

    public void Init(bool isOn)
    {
        icon.color = isOn ? iconColorOn : iconColorOff;
        toggle.isOn = isOn;
    }

    public void OnValueChanged(bool isOn)
    {
        icon.DOColor(isOn ? iconColorOn : iconColorOff, 0.25f).SetEase(Ease.Linear);
    }
}
