/*
 * Pairs a GenericScroll on the same object with three icons. Awake hides the icons. Open opens the
 * scroll, activates the icons and, after kFadeInIconDelay seconds, makes each active one clickable
 * and fades it in. Close closes the scroll and, after kFadeOutIconDelay, makes the icons
 * unclickable and fades them out. UseScrollData passes kScrollData to the scroll, then activates
 * each icon and calls Hide on it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GraphornScroll : MonoBehaviour {

    public float kFadeInIconDelay = 2.0f;
    public float kFadeOutIconDelay = 0.0f;

    public GenericScroll.ScrollData kScrollData;
    public GraphornScrollIcon kLeanIcon;
    public GraphornScrollIcon kMeatIcon;
    public GraphornScrollIcon kPotionIcon;

    GraphornScrollIcon[] icons;

    GenericScroll scroll;

    /// <summary>
    /// Forwards the scroll's own event, so it can be read only after Awake has fetched the scroll.
    /// </summary>
    public GenericScroll.ScrollEvent OnFinishOpen
    {
        get { return scroll.OnFinishOpen; }
    }

    public GenericScroll.ScrollEvent OnFinishClose
    {
        get { return scroll.OnFinishClose; }
    }

    void Awake()
    {
        scroll = GetComponent<GenericScroll>();
        // All three icon fields must be assigned, since Awake and both coroutines use every entry.
        icons = new GraphornScrollIcon[]{kLeanIcon, kMeatIcon, kPotionIcon};
        foreach (GraphornScrollIcon icon in icons)
        {
            icon.gameObject.SetActive(false);
        }
    }

    public void Open()
    {
        scroll.Open();
        foreach (GraphornScrollIcon icon in icons)
        {
            icon.gameObject.SetActive(true);
        }
        StartCoroutine(delayedFadeIn());
    }

    IEnumerator delayedFadeIn()
    {
        yield return new WaitForSeconds(kFadeInIconDelay);
        foreach (GraphornScrollIcon icon in icons)
        {
            // The check runs after the delay, so an icon deactivated in the meantime is skipped.
            if (icon.gameObject.activeInHierarchy)
            {
                icon.kCanClick = true;
                icon.FadeIn();
            }
        }
    }

	public void Close()
    {
        scroll.Close();
        StartCoroutine(delayedFadeOut());
    }

    IEnumerator delayedFadeOut()
    {
        yield return new WaitForSeconds(kFadeOutIconDelay);
        foreach (GraphornScrollIcon icon in icons)
        {
            if (icon.gameObject.activeInHierarchy)
            {
                icon.kCanClick = false;
                icon.FadeOut();
            }
        }
    }

    public void UseScrollData()
    {
        scroll.SetData(kScrollData);
        kLeanIcon.gameObject.SetActive(true);
        kMeatIcon.gameObject.SetActive(true);
        kPotionIcon.gameObject.SetActive(true);

        foreach (GraphornScrollIcon icon in icons)
        {
            icon.Hide();
        }
    }
}
