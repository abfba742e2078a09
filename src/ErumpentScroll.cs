/*
 * Runs an icon bar on top of the GenericScroll on the same object. Opening the scroll fades the
 * active icons in after kFadeInIconDelay, and closing fades them out after kFadeOutIconDelay.
 * Awake deactivates all three icons, so one of the Use methods has to activate a set before Open;
 * the fades only act on icons that are active in the hierarchy. UsePouchIcons and
 * UseInteractionIcons swap the scroll data and the active icon set, then call Hide on every icon
 * so that the next Open starts from hidden.
 */
using UnityEngine;
using System.Collections;

[RequireComponent(typeof(GenericScroll))]
public class ErumpentScroll : MonoBehaviour
{
    public bool kRollOverEnabled;
    public bool kDrawCloserEnabled = true;
    public bool kPouchEnabled;
    public float kFadeInIconDelay = 2.0f;
    public float kFadeOutIconDelay;
    public GenericScroll.ScrollData kPouchData;
    public GenericScroll.ScrollData kInteractionData;
    public ErumpentScrollIcon kDrawCloserIcon;
    public ErumpentScrollIcon kRolloverIcon;
    public ErumpentScrollIcon kPouchIcon;
    private ErumpentScrollIcon[] icons;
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
        // All three icon fields must be assigned in the inspector, because any null entry throws
        // in this loop and in the fades.
        icons = new ErumpentScrollIcon[] { kDrawCloserIcon, kRolloverIcon, kPouchIcon };
        foreach (ErumpentScrollIcon icon in icons)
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
        foreach (ErumpentScrollIcon icon in icons) 
        { 
            // Icons that the Use methods switched off are skipped, so only the current set becomes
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
        foreach (ErumpentScrollIcon icon in icons) 
        { 
            if (icon.gameObject.activeInHierarchy) 
            { 
                // Clicks are disabled before the fade starts, so an icon that is fading out can no
                // longer fire an interaction.
                icon.kCanClick = false;
                icon.FadeOut();
            }
        }
    }

    public void UsePouchIcons()
    {
        scroll.SetData(kPouchData);

        kDrawCloserIcon.gameObject.SetActive(false);
        kRolloverIcon.gameObject.SetActive(false);
        kPouchIcon.gameObject.SetActive(true);

        // Hide runs on every icon, including the ones just deactivated, so each icon's visual
        // state is reset.
        foreach (ErumpentScrollIcon icon in icons)
        {
            icon.Hide();
        }
    }

    public void UseInteractionIcons()
    {
        scroll.SetData(kInteractionData);

        kDrawCloserIcon.gameObject.SetActive(true);
        kRolloverIcon.gameObject.SetActive(true);
        kPouchIcon.gameObject.SetActive(false);

        foreach (ErumpentScrollIcon icon in icons)
        {
            icon.Hide();
        }
    }
}
