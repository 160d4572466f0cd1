/*
 * Component with one public CanvasGroup field and no methods.
 */
using UnityEngine;

public class SettingsButton : MonoBehaviour
{
    public CanvasGroup canvasGroup;
}
