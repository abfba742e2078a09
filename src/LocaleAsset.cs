using UnityEngine;

/// <summary>
/// Asset used for a particular locale.
/// </summary>
/// <typeparam name="T">Type of the localized asset.</typeparam>
public class LocaleAsset<T> : ScriptableObject
{
    public string Locale;

    public T Asset;
}
