/*
 * Holds the signed-in account's data, built by Parse from the server's login JSON. Every missing
 * text field except sessionId becomes an empty string, a missing country becomes 0 and a missing
 * flag becomes false. Copy gives a field-by-field duplicate, and Name picks a display name.
 */
using System;
using System.Globalization;
using Newtonsoft.Json.Linq;

public class User
{
    public enum Type
    {
        Regular,
        Promo
    }

    public string sessionId;
    public Type type;
    public string emailAddress;
    public string firstName;
    public string lastName;
    public string gender;
    public DateTime dateOfBirth;
    public string streetAddress;
    public string zipCode;
    public string city;
    public int countryId;
    public bool isSubscribedToNewsletter;
    public bool isComplemented;
    public bool isConfirmed;
    public bool isNew;
    public bool hasSeenProfile;
    public bool hasAgreedToPrivacyPolicy;
    public bool hasAgreedToGeneralTerms;

    public string Name
    {
        get
        {
            // Trim drops the joining space when one part is empty, so a first name alone comes
            // back without a trailing space. When both parts are empty, the email address is used.
            string name = (firstName + " " + lastName).Trim();
            return name.Length > 0 ? name : emailAddress;
        }
    }

    public User Copy()
    {
        // Every field is a string, a value type or an enum, so the shallow copy shares no mutable
        // state with the original.
        return (User)MemberwiseClone();
    }

    public static User Parse(JObject login)
    {
        DateTime dateOfBirth;

        // A missing "dob", or one not in yyyy-MM-dd form, gives DateTime.MinValue.
        if (!DateTime.TryParseExact((string)login["dob"], "yyyy-MM-dd", CultureInfo.InvariantCulture, DateTimeStyles.None, out dateOfBirth))
        {
            dateOfBirth = DateTime.MinValue;
        }

        // Only the exact string "promo" gives Promo, and anything else, including a missing type,
        // gives Regular. isNew and hasSeenProfile are not read from the JSON and start false.
        return new User
        {
            sessionId = (string)login["sid"],
            type = (string)login["type"] == "promo" ? Type.Promo : Type.Regular,
            emailAddress = (string)login["email"] ?? string.Empty,
            firstName = (string)login["firstname"] ?? string.Empty,
            lastName = (string)login["lastname"] ?? string.Empty,
            gender = (string)login["sex"] ?? string.Empty,
            dateOfBirth = dateOfBirth,
            streetAddress = (string)login["street"] ?? string.Empty,
            zipCode = (string)login["zip"] ?? string.Empty,
            city = (string)login["city"] ?? string.Empty,
            countryId = (int?)login["country"] ?? 0,
            isSubscribedToNewsletter = (int?)login["newsletter"] == 1,
            isComplemented = (int?)login["complemented"] == 1,
            isConfirmed = (int?)login["confirmed"] == 1,
            hasAgreedToPrivacyPolicy = (int?)login["privacy"] == 1,
            hasAgreedToGeneralTerms = (int?)login["terms"] == 1
        };
    }
}
