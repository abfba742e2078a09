using UnityEngine;

/// <summary>
/// Generic container for asset that can be localized.
/// </summary>
/// <typeparam name="T">Type of the localized asset.</typeparam>
public class LocalizedAsset<T> : ScriptableObject
    where T : Object
{
    // Parameter-less constructor required for concrete serialized assets.
    public LocalizedAsset()
    {
    }

    /// <summary>
    /// Container for an object that will be used for a particular locale.
    /// </summary>
    [System.Serializable]
    public class ConcreteLocaleAsset : LocaleAsset<T>
    {
    }

    public T foo;

    [SerializeField]
    public ConcreteLocaleAsset bar;

    [SerializeField]
    public LocaleAsset<T>[] Assets;

    /// <summary>
    /// Gets the asset for the locale currently being used by the LocalizationManager.
    /// </summary>
    /// <remarks>
    /// If there is no asset for the current locale, the asset for the first
    /// locale is returned. If the LocalizationManager is not found or there
    /// are no assets, null is returned.
    /// </remarks>
    public T Asset
    {
        // Matches by exact string against ActiveLocale and falls back to the first entry with a
        // warning.
        get
        {
            if (Singleton<LocalizationManager>.Instance)
            {
                string activeLocale = Singleton<LocalizationManager>.Instance.ActiveLocale;
                foreach (var localeAsset in Assets)
                {
                    if (localeAsset.Locale == activeLocale)
                    {
                        return localeAsset.Asset;
                    }
                }

                Debug.LogWarningFormat(
                    "LocalizedAsset ({0}) does not contain an asset for current locale {1}.",
                    name,
                    activeLocale);

                // If Assets is empty, execution falls through and also logs the error before
                // returning null.
                if (Assets.Length > 0)
                {
                    return Assets[0].Asset;
                }
            }

            // Also reached when the manager instance is missing, with no warning first.
            Debug.LogErrorFormat(
                "LocalizedAsset ({0}) does not contain an asset for any locale.",
                name);
            return null;
        }
    }
}
