/*
 * Runs an icon bar on top of the GenericScroll on the same object. Open fades the active icons in
 * after kFadeInIconDelay, and Close fades them out after kFadeOutIconDelay. Awake deactivates all
 * three icons, so UseMusicBoxData or UseInteractionData has to pick a set before Open; the fades
 * only act on icons active in the hierarchy. Both Use methods swap the scroll data and the active
 * set, then call Hide on every icon.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;


[RequireComponent(typeof(GenericScroll))]
public class ThunderbirdScroll : MonoBehaviour
{
    public bool kMusicBoxEnabled = true;
    public bool kFeedFoodEnabled;
    public bool kDrawCloser;
    public float kFadeInIconDelay = 2.0f;
    public float kFadeOutIconDelay;
    public GenericScroll.ScrollData kMusicBoxData;
    public GenericScroll.ScrollData kInteractionData;
    public ThunderbirdScrollIcon kMusicBoxIcon;
    public ThunderbirdScrollIcon kMeatIcon;
    public ThunderbirdScrollIcon kDisplayIcon;
    private ThunderbirdScrollIcon[] icons;
    private GenericScroll scroll;

	/// <summary>
	/// Both events read the scroll cached in Awake, so reading them before Awake runs throws a null
	/// reference.
	/// </summary>
	public GenericScroll.ScrollEvent OnFinishOpen { get { return scroll.OnFinishOpen; } }
	public GenericScroll.ScrollEvent OnFinishClose { get { return scroll.OnFinishClose; } }

    // Use this for initialization
    void Awake() 
    {
        scroll = GetComponent<GenericScroll>();
        // All three icon fields must be assigned, because any null entry throws in this loop and
        // in the fades.
        icons = new ThunderbirdScrollIcon[] { kMusicBoxIcon, kMeatIcon, kDisplayIcon };
        foreach (ThunderbirdScrollIcon icon in icons)
        {
            icon.gameObject.SetActive(false);
        }
    }

    public void Open() 
    {
        scroll.Open();
        StartCoroutine(delayedFadeIn());
    }

    IEnumerator delayedFadeIn()
    {
        yield return new WaitForSeconds(kFadeInIconDelay);
        foreach (ThunderbirdScrollIcon icon in icons) 
        { 
            // Inactive icons are skipped, so only the set chosen by the last Use call becomes
            // clickable.
            if (icon.gameObject.activeInHierarchy)
            {
                icon.kCanClick = true;
                icon.FadeIn();
            }
        }
    }

    public void Close()
    {
        // A fade-in still waiting from Open is dropped, so a closed scroll shows no icons.
        StopAllCoroutines();
        scroll.Close();
        StartCoroutine(delayedFadeOut());
    }


    IEnumerator delayedFadeOut()
    {
        yield return new WaitForSeconds(kFadeOutIconDelay);
        foreach (ThunderbirdScrollIcon icon in icons)
        {
            if (icon.gameObject.activeInHierarchy)
            {
                // Clicks are disabled before the fade starts, so a fading icon can no longer fire
                // an interaction.
                icon.kCanClick = false;
                icon.FadeOut();
            }
        }
    }

    public void UseMusicBoxData()
    {
        scroll.SetData(kMusicBoxData);

        kMusicBoxIcon.gameObject.SetActive(true);
        kMeatIcon.gameObject.SetActive(false);
        kDisplayIcon.gameObject.SetActive(false);

        // The music box icon is made clickable right away, without waiting for the delayed fade-in
        // from Open.
        kMusicBoxIcon.kCanClick = true;

        foreach (ThunderbirdScrollIcon icon in icons)
        {
            icon.Hide();
        }
    }

    public void UseInteractionData()
    {
        kMusicBoxIcon.gameObject.SetActive(false);
        kMeatIcon.gameObject.SetActive(true);
        kDisplayIcon.gameObject.SetActive(true);

        // Here the scroll data is set after the icon switch; the order differs from
        // UseMusicBoxData.
        scroll.SetData(kInteractionData);

        foreach (ThunderbirdScrollIcon icon in icons)
        {
            icon.Hide();
        }
    }
}
