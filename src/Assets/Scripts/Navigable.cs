/*
 * Base for screens driven by the shared back and next buttons. Start subscribes OnBackClick and
 * OnNextClick to them, and a click or destruction unsubscribes both. Overrides must therefore call
 * the base method to stop receiving later clicks.
 */
using UnityEngine;

public class Navigable : MonoBehaviour
{
    protected virtual void Start()
    {
        GameManager.Instance.backButton.GetComponent<UnityEngine.UI.Button>().onClick.AddListener(OnBackClick);
        GameManager.Instance.nextButton.GetComponent<UnityEngine.UI.Button>().onClick.AddListener(OnNextClick);
    }

    protected virtual void OnDestroy()
    {
        RemoveListeners();
    }

    public virtual void OnBackClick()
    {
        RemoveListeners();
    }

    public virtual void OnNextClick()
    {
        RemoveListeners();
    }

    void RemoveListeners()
    {
        var gameManager = GameManager.Instance;
        // The null check keeps destruction from failing when no GameManager instance is left.
        if (gameManager != null)
        {
            gameManager.backButton.GetComponent<UnityEngine.UI.Button>().onClick.RemoveListener(OnBackClick);
            gameManager.nextButton.GetComponent<UnityEngine.UI.Button>().onClick.RemoveListener(OnNextClick);
        }
    }
}
