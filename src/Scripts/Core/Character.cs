/*
 * ScriptableObject asset for one character: its id, its colour palette and a key prefix under
 * which its localised word forms live. Each grammatical-form property asks the LocalizationManager
 * for the prefix plus a fixed suffix.
 */
using UnityEngine;

public class Character : ScriptableObject
{
    public int id;
    public Color[] colors;
    public string localizationKey;

    public string Name
    {
        get { return GetLocalizedString("Name"); }
    }

    public string FullName
    {
        get { return GetLocalizedString("FullName"); }
    }

    public string NominativeSingular2
    {
        get { return GetLocalizedString("NominativeSingular2"); }
    }

    public string NominativePlural
    {
        get { return GetLocalizedString("NominativePlural"); }
    }

    public string AccusativeSingular
    {
        get { return GetLocalizedString("AccusativeSingular"); }
    }

    public string AccusativePlural
    {
        get { return GetLocalizedString("AccusativePlural"); }
    }

    public string DativeSingular
    {
        get { return GetLocalizedString("DativeSingular"); }
    }

    public string AdjectiveNominativePlural
    {
        get { return GetLocalizedString("AdjectiveNominativePlural"); }
    }

    public string AdjectiveAccusativePlural
    {
        get { return GetLocalizedString("AdjectiveAccusativePlural"); }
    }

    public string GetLocalizedString(string key)
    {
        // With a localizationKey of "X" and key "Name", the lookup key is "X.Name". A key missing
        // from the strings comes back unchanged.
        return Singleton<LocalizationManager>.Instance.GetLocalizedString(localizationKey + "." + key);
    }
}
