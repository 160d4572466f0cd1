/*
 * Keeps the login credentials and a first-game flag in Unity's PlayerPrefs. Every setter calls
 * PlayerPrefs.Save at once, so each change is written to disk without waiting for the application
 * to quit.
 */
using UnityEngine;

public static class CustomPlayerPrefs
{
    public static void SaveLoginCredentials(string emailAddress, string password)
    {
        EmailAddress = emailAddress;
        Password = password;
    }

    public static string EmailAddress
    {
        get { return PlayerPrefs.GetString("EmailAddress", string.Empty); }
        set { SetString("EmailAddress", value); }
    }

    public static string EmailAddressOld
    {
        get { return PlayerPrefs.GetString("EmailAddressOld", string.Empty); }
        set { SetString("EmailAddressOld", value); }
    }

    public static string Password
    {
        get { return PlayerPrefs.GetString("Password", string.Empty); }
        set { SetString("Password", value); }
    }

    public static bool IsFirstGame
    {
        // Defaults to 1, so a device with no saved value counts as a first game until something
        // sets the flag to false.
        get { return PlayerPrefs.GetInt("IsFirstGame", 1) == 1; }
        set
        {
            PlayerPrefs.SetInt("IsFirstGame", value ? 1 : 0);
            PlayerPrefs.Save();
        }
    }

    private static void SetString(string key, string value)
    {
        PlayerPrefs.SetString(key, value);
        PlayerPrefs.Save();
    }
}
