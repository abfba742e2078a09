using System;
using System.Collections.Generic;
using System.Linq;

using UnityEngine;

/// <summary>
/// Builds a tag-to-asset map: English entries first, then entries for the system language overwrite
/// them by tag.
/// </summary>
public class LocalisationManager : MonoBehaviour {

    [Serializable]
    public class LocalisedAsset
    {
        [SerializeField] public SystemLanguage language; // this is the language code we load
        [SerializeField] public string tag; // used to fetch it for our use
        [SerializeField] public string filename; // path to the asset (should be in the Resources folder!)

        // possible types of asset we will be localising for the demo
        [SerializeField] public Texture2D texture;
        [SerializeField] public AudioClip audio;
    }

    public LocalisedAsset[] localisedAssets;

    private SystemLanguage currentLanguage;
    private Dictionary<string, LocalisedAsset> tags;

    private const SystemLanguage DEFAULT_LANGUAGE = SystemLanguage.English;
    private static readonly string VO_BASE_FILEPATH = "VO/";
    private static readonly string ENGLISH_VO_FILEPATH = VO_BASE_FILEPATH + DEFAULT_LANGUAGE.ToString();
    private static readonly string FRENCH_VO_FILEPATH = VO_BASE_FILEPATH + SystemLanguage.French.ToString();
    private static readonly string GERMAN_VO_FILEPATH = VO_BASE_FILEPATH + SystemLanguage.German.ToString();
    private static readonly string SPANISH_VO_FILEPATH = VO_BASE_FILEPATH + SystemLanguage.Spanish.ToString();

    void Awake()
    {
        currentLanguage = Application.systemLanguage;

        tags = new Dictionary<string, LocalisedAsset>();

        // Add the default values first
        for(int i = 0; i < localisedAssets.Length; i++)
        {
            if(localisedAssets[i].language == DEFAULT_LANGUAGE)
            {
                // Add throws on a duplicate English tag, while the overwrite pass below tolerates
                // duplicates, so the last one wins.
                tags.Add(localisedAssets[i].tag, localisedAssets[i]);
            }
        }

        // early return if default language is what we were looking for
        if(currentLanguage == DEFAULT_LANGUAGE)
        {
            return;
        }

        // replace the default values with ones found in the localised language (if there are any)
        for (int i = 0; i < localisedAssets.Length; i++)
        {
            if(localisedAssets[i].language == currentLanguage)
            {
                // Indexer assignment also adds tags that exist only in the system language.
                tags[localisedAssets[i].tag] = localisedAssets[i];
            }
        }
    }

    public LocalisedAsset GetLocalisedAsset(string tagName)
    {
        // Throws KeyNotFoundException for a tag with no entry in either language.
        return tags[tagName];
    }

    public AudioClip[] GetVoiceoverClips()
    {
        string localizedFilepath;

        // Any language other than French, German or Spanish loads the English folder, e.g.
        // "VO/English".
        switch (currentLanguage)
        {
            case SystemLanguage.French: localizedFilepath = FRENCH_VO_FILEPATH; break;
            case SystemLanguage.German: localizedFilepath = GERMAN_VO_FILEPATH; break;
            case SystemLanguage.Spanish: localizedFilepath = SPANISH_VO_FILEPATH; break;
            default: localizedFilepath = ENGLISH_VO_FILEPATH; break;
        }

        UnityEngine.Object[] result = Resources.LoadAll(localizedFilepath, typeof(AudioClip));
        if (result == null)
        {
            Debug.Log("LOCALISE MANAGER: could not find VO clip objects at " + localizedFilepath);
            return null;
        }

        // Objects that are not AudioClips become null entries rather than being dropped.
        AudioClip[] voClips = Array.ConvertAll(result, voClip => voClip as AudioClip);
        if (voClips == null)
        {
            Debug.Log("LOCALISE MANAGER: could not cast VO clip objects to audio clips");
            return null;
        }

        // Sorted by name so callers can index clips by their naming order.
        return voClips.OrderBy(audioClip => audioClip.name).ToArray<AudioClip>();
    }
}
