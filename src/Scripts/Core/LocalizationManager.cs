/*
 * Reads key=value lines from a Resources text asset into a dictionary at Awake and serves lookups
 * from it. Arguments are formatted with German number and date rules, and the score helpers pick
 * singular or plural keys. A lookup made before Awake finds the dictionary empty and gets its key
 * back.
 */
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

public class LocalizationManager : Singleton<LocalizationManager>
{
    public string stringsResource = "Strings";
    public string scoreSingularKey = "Score.Singular";
    public string scorePluralKey = "Score.Plural";
    public string scoreLabelSingularKey = "ScoreLabel.Singular";
    public string scoreLabelPluralKey = "ScoreLabel.Plural";

    private static readonly CultureInfo culture = new CultureInfo("de-DE");
    private readonly Dictionary<string, string> strings = new Dictionary<string, string>();

    protected override void Awake()
    {
        base.Awake();
        foreach (var line in Resources.Load<TextAsset>(stringsResource).text.Split('\n'))
        {
            var trimmed = line.Trim();
            var separatorIndex = trimmed.IndexOf('=');
            // Skips # comment lines, blank lines and lines with no key before the first "=", such
            // as "=x". Only the first "=" splits, so values may contain more. A later duplicate
            // key overwrites an earlier one, and a literal \n in a value becomes a line break.
            if (trimmed.StartsWith("#") || separatorIndex <= 0)
                continue;
            strings[trimmed.Substring(0, separatorIndex).Trim()] = trimmed.Substring(separatorIndex + 1).Trim().Replace("\\n", "\n");
        }
    }

    public string GetLocalizedString(string key, params object[] args)
    {
        string value;
        // A null or unknown key is returned as it is, so a missing entry yields its own key and
        // null yields null.
        if (key == null || !strings.TryGetValue(key, out value))
            return key;
        return args == null || args.Length == 0 ? value : string.Format(culture, value, args);
    }

    public string GetLocalizedScoreString(int score)
    {
        // Only exactly 1 is singular, so 0 and negative scores use the plural key. The score is
        // passed as the format argument.
        return GetLocalizedString(score == 1 ? scoreSingularKey : scorePluralKey, score);
    }

    public string GetLocalizedScoreLabel(int score)
    {
        // No argument is passed, so the chosen label string comes back unformatted.
        return GetLocalizedString(score == 1 ? scoreLabelSingularKey : scoreLabelPluralKey);
    }
}
