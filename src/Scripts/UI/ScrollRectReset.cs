/*
 * Whenever the object is enabled, waits until the end of that frame and then scrolls its
 * ScrollRect to the top (normalized position 1).
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof (ScrollRect))]
public class ScrollRectReset : MonoBehaviour
{
    private void OnEnable()
    {
        StartCoroutine(Reset());
    }

    private IEnumerator Reset()
    {
        yield return new WaitForEndOfFrame();
        GetComponent<ScrollRect>().verticalNormalizedPosition = 1f;
    }
}
