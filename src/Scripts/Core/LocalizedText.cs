/*
 * Keeps a UI Text showing the localised string for key, formatted with optional arguments. It
 * re-renders at Start and whenever the key or the arguments change through their properties. Set
 * writes the key field directly and then the Arguments property, so one call renders once.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Text))]
public class LocalizedText : MonoBehaviour
{
    public string key;

    private object[] arguments;

    private void Start()
    {
        UpdateText();
    }

    public string Key
    {
        get { return key; }
        set
        {
            key = value;
            UpdateText();
        }
    }

    public object[] Arguments
    {
        get { return arguments; }
        set
        {
            arguments = value;
            UpdateText();
        }
    }

    public void Set(string key, params object[] arguments)
    {
        this.key = key;
        Arguments = arguments;
    }

    private void UpdateText()
    {
        var localizationManager = Singleton<LocalizationManager>.Instance;
        // An empty key, or no LocalizationManager yet, leaves the current text untouched.
        if (!string.IsNullOrEmpty(key) && localizationManager != null)
        {
            GetComponent<Text>().text = localizationManager.GetLocalizedString(key, arguments);
        }
    }
}
