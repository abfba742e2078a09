/*
 * Tracks the mortar used in the musk-grinding step. It maps each ingredient type to the place
 * where it sits in the mortar, reports the pouch target above it, and counts ground ingredients
 * against a fixed list of three. It also toggles the grindings object and plays a disappear
 * animation that fades the shadow cards as it runs.
 */
using UnityEngine;
using UnityEngine.Events;
using System.Collections;
using System.Collections.Generic;

public class Mortar : MonoBehaviour
{
	/// <summary>
	/// Three ingredients; HasAllIngredients is true once all three have been ground.
	/// </summary>
	private static readonly MuskIngredient.MuskIngredientType[] sIngredientOrder = new MuskIngredient.MuskIngredientType[]
	{
		MuskIngredient.MuskIngredientType.Ginger,
		MuskIngredient.MuskIngredientType.Ginseng,
		MuskIngredient.MuskIngredientType.Mandrake
	};

	[Tooltip("Move pestle to here")]
	public Transform kSmashTargetTransform;
	[Tooltip("Move to and rotate around this")]
	public Transform kSmashPivot;
	public Transform kAbove;
	[Tooltip("The transform of the ginger in the mortar")]
	public Transform kGingerInMortarTransform;
	[Tooltip("The transform of the ginseng in the mortar")]
	public Transform kGinsengInMortarTransform;
	[Tooltip("The transform of the mandrake in the mortar")]
	public Transform kMandrakeInMortarTransform;
	[Tooltip("Grindings to show after smashing")]
	public GameObject kGrindings;

	public MuskIngredient kIngredientInMortar;
	public GameObject kHideTarget;
	/// <summary>
	/// A public count that this class only reads; HasAllIngredients compares it with the
	/// three-entry order list.
	/// </summary>
	public int kNumberOfIngredientsGround = 0;

	public bool HasAllIngredients { get { return kNumberOfIngredientsGround == sIngredientOrder.Length; } }
	public Vector3 PouchTargetPosition { get { return kAbove.transform.position; } }

	private Animator anim;
	private int currentIngredientIndex = 0;

	private
	bool isDisappearing = false;
	public ShadowCardFade[] kShadowCards = new ShadowCardFade[0];

	private void Awake()
	{
		anim = GetComponent<Animator>();
	}

	private void Start()
	{
		StartCoroutine(waitUntilVisible());
	}

	private IEnumerator waitUntilVisible()
	{
		yield return new WaitUntil(() => anim.GetCurrentAnimatorStateInfo(0).IsName("Idle"));
	}

	/// <summary>
	/// Types outside the three listed log an error and fall back to the mortar's own transform, so
	/// callers still get a usable position.
	/// </summary>
	public Transform GetTransform(MuskIngredient ingredient)
	{
		switch(ingredient.kIngredientType)
		{
			case MuskIngredient.MuskIngredientType.Ginger:
				return kGingerInMortarTransform;
			case MuskIngredient.MuskIngredientType.Ginseng:
				return kGinsengInMortarTransform;
			case MuskIngredient.MuskIngredientType.Mandrake:
				return kMandrakeInMortarTransform;
		}
		Debug.LogError("Should have a transform for this");
		return transform;
	}

	public UnityEvent OnFinishPlacingIngredients = new UnityEvent();
	public UnityEvent OnCompletePuzzle = new UnityEvent();
	public UnityEvent OnDisappear = new UnityEvent();

	public void Smash()
	{
		kGrindings.SetActive(true);
	}

	public void Disappear()
	{
		// The flag makes Update start driving the shadow fade once the Animator reaches the
		// Disappear state.
		isDisappearing = true;
		anim.SetTrigger("Disappear");
	}

	public void DisableGrindings()
	{
		kGrindings.SetActive(false);
	}

	void Update()
	{
		if(isDisappearing)
		{
			if(anim.GetCurrentAnimatorStateInfo(0).IsName("Disappear"))
			{
				foreach(ShadowCardFade shadowCard in kShadowCards)
				{
					// The fade follows the animation's progress. For example, a normalized time of
					// 0.25 gives alpha 0.75, and anything from 1 onward clamps to 0.
					float alpha = Mathf.Clamp01(1f - anim.GetCurrentAnimatorStateInfo(0).normalizedTime);
					// Each shadow card is disabled before its fade is set directly.
					shadowCard.kEnabled = false;
					shadowCard.Fade = alpha;
				}
			}
		}
	}
}
