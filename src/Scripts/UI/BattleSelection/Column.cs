/*
 * Pairs a color with a localization key, and Adjective looks up the text again on every read.
 */
using System;
using UnityEngine;

[Serializable]
public class Column
{
    public Color color;
    public string adjectiveLocalizationKey;

    public string Adjective
    {
        get { return Singleton<LocalizationManager>.Instance.GetLocalizedString(adjectiveLocalizationKey); }
    }
}
