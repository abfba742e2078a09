/*
 * Maps locale codes to textures inside an asset. A lookup for a missing locale falls back to the
 * first locale in LocalizationManager.Locales that has an entry and logs a warning. If none has
 * one, it logs an error and returns null. LocalizedTexture2D reads the texture for the manager's
 * active locale through such an asset.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(menuName = "Localization/Texture2D")]
public class LocalizedTexture2DAsset : ScriptableObject
{
    public IDictionary<string, Texture2D> LocalizedTextures = new Dictionary<string, Texture2D>();

    public Texture2D TextureForActiveLocale
    {
        // Follows the manager's current locale, so the result changes whenever ActiveLocale is
        // set.
        get { return this[Singleton<LocalizationManager>.Instance.ActiveLocale]; }
    }

    public Texture2D this[string locale]
    {
        get { return GetTexureForLocale(locale); }
    }

    public Texture2D GetTexureForLocale(string locale)
    {
        if (LocalizedTextures.ContainsKey(locale))
        {
            return LocalizedTextures[locale];
        }

        Texture2D defaultTexture = null;
        string defaultTextureLocale = null;

        // The fallback order follows Locales: with the default list, a missing "FR_FR" picks
        // "EN_US" if present, then "ES_ES", then "DE_DE".
        for (int i = 0; i < Singleton<LocalizationManager>.Instance.Locales.Length; i++)
        {
            defaultTextureLocale = Singleton<LocalizationManager>.Instance.Locales[i];
            if (LocalizedTextures.ContainsKey(defaultTextureLocale))
            {
                defaultTexture = LocalizedTextures[defaultTextureLocale];
                break;
            }
        }

        // This is also reached when the first matching key holds a null texture, because the loop
        // breaks on that key.
        if (defaultTexture == null)
        {
            Debug.LogError(string.Format(
                "Localized Texture Asset ({0}) does not contain a texture for locale ({1} and a default texture could not be found.",
                name, locale));
            return null;
        }

        Debug.LogWarning(string.Format(
            "Localized Texture Asset ({0}) does not contain a texture for locale ({1}. Defaulting to texture for locale ({2}).",
            name, locale, defaultTextureLocale));
        return defaultTexture;
    }
}

public class LocalizedTexture2D : MonoBehaviour
{
    public LocalizedTexture2DAsset Asset;
    public Texture2D LocalizedTexture
    {
        get { return Asset.TextureForActiveLocale; }
    }
}
