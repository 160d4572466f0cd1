/*
 * Lets the user pick a date of birth with year, month and day scroll pickers, and writes the
 * result to the profile. Start fills the pickers, and OnEnable moves them to the stored date. Each
 * selection limits the day picker to the length of the chosen month, and OK builds the date from
 * the three selected indices.
 */
using System;
using System.Collections;
using DG.Tweening;
using UnityEngine;

public class DateSelection : MonoBehaviour
{
    public CanvasGroup canvasGroup;
    public int minYear;
    public string dateLocalizationKey;
    public string[] monthLocalizationKeys;
    public ScrollPicker yearPicker;
    public ScrollPicker monthPicker;
    public ScrollPicker dayPicker;
    public Profile profile;

    private DateTime date;

    private void Start()
    {
        int maxYear = DateTime.Now.Year;
        // Clamps minYear so the year list always holds at least one entry, the current year.
        minYear = Math.Min(minYear, maxYear);
        string[] yearStrings = new string[maxYear - minYear + 1];

        for (int i = 0; i < yearStrings.Length; i++)
            yearStrings[i] = (minYear + i).ToString();

        yearPicker.Init(yearStrings);
        yearPicker.ItemSelected += OnDatePartSelected;

        string[] monthStrings = new string[monthLocalizationKeys.Length];

        for (int i = 0; i < monthStrings.Length; i++)
            monthStrings[i] = Singleton<LocalizationManager>.Instance.GetLocalizedString(monthLocalizationKeys[i]);

        monthPicker.Init(monthStrings);
        monthPicker.ItemSelected += OnDatePartSelected;

        string[] dayStrings = new string[31];

        for (int i = 0; i < dayStrings.Length; i++)
            dayStrings[i] = (i + 1).ToString("00");

        dayPicker.Init(dayStrings);
        dayPicker.ItemSelected += OnDatePartSelected;
    }

    private void OnEnable()
    {
        StartCoroutine(OnEnableCoroutine());
    }

    private IEnumerator OnEnableCoroutine()
    {
        // Waiting until the end of the frame lets Start fill the pickers before they are reset on
        // the first enable.
        yield return new WaitForEndOfFrame();

        // MinValue means no date is set, and the pickers then start at 1 January 1990.
        DateTime date = this.date != DateTime.MinValue ? this.date : new DateTime(1990, 1, 1);

        yearPicker.Reset(date.Year - minYear);
        monthPicker.Reset(date.Month - 1);
        // The second argument caps the day index. For February 2000 it is 29 - 1 = 28.
        dayPicker.Reset(date.Day - 1, DateTime.DaysInMonth(date.Year, date.Month) - 1);
    }

    private void OnDatePartSelected()
    {
        // Runs whenever any part changes. Switching to April, for example, allows day indices up
        // to 29.
        dayPicker.MaxSelectedItemIndex = DateTime.DaysInMonth(Year, Month) - 1;
    }

    private int Year
    {
        get { return minYear + yearPicker.SelectedItemIndex; }
    }

    private int Month
    {
        get { return monthPicker.SelectedItemIndex + 1; }
    }

    private int Day
    {
        get { return dayPicker.SelectedItemIndex + 1; }
    }

    public DateTime Date
    {
        get
        {
            return date;
        }

        set
        {
            date = value;

            // MinValue shows an empty field. Any other date is formatted through the localization
            // key.
            profile.dateOfBirth.text = date != DateTime.MinValue ?
                Singleton<LocalizationManager>.Instance.GetLocalizedString(dateLocalizationKey, date) : string.Empty;
        }
    }

    public void OnOkClick()
    {
        Date = new DateTime(Year, Month, Day);
        Hide();
    }

    public void OnCancelClick()
    {
        Hide();
    }

    private void Hide()
    {
        Sequence sequence = DOTween.Sequence();
        // Appended tweens run in turn, so this panel hides before the profile input shows.
        sequence.Append(Utility.Hide(canvasGroup, false));
        sequence.Append(Utility.Show(profile.input, false));
    }
}
