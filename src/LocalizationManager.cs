/*
 * Holds the list of locale codes and the index of the active one as a singleton; an unknown code
 * given to ActiveLocale is ignored.
 */
using System;

using UnityEngine;

public class LocalizationManager : Singleton<LocalizationManager>
{
    public string ActiveLocale
    {
        get { return Locales[localeIndex]; }
        set
        {
            int activeLocaleIndex = IndexOfLocale(value);
            // Array.IndexOf returns -1 for a missing code, which fails this check and keeps the
            // previous locale.
            if (activeLocaleIndex >= 0 && activeLocaleIndex < Locales.Length)
            {
                localeIndex = activeLocaleIndex;
            }
        }
    }

    public string[] Locales = { "EN_US", "ES_ES", "DE_DE", "FR_FR" };

    private int localeIndex = 0;

    public int IndexOfLocale(string locale)
    {
        return Array.IndexOf(Locales, locale);
    }

    /// <summary>
    /// Stores the index without a range check, so ActiveLocale throws afterwards if the index is
    /// outside Locales.
    /// </summary>
    public void SetLocaleByIndex(int index)
    {
        localeIndex = index;
    }
}
