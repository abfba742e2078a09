/*
 * While pulse is set, the tint is white times |sin(time)|, going from black to white and back
 * every π seconds. Start first sets it black.
 */
using UnityEngine;

public class PulseSign : MonoBehaviour {

	// Use this for initialization
	void Start () {
        material.SetColor(sTintProperty, Color.black);
	}

	private static readonly string sTintProperty = "_TintColor";
	/// <summary>
	/// Fetches the material in Awake because Start already uses it.
	/// </summary>
	void Awake(){
		material = GetComponent<MeshRenderer>().material;
	}
	
	// Update is called once per frame
	void Update () {
        if(pulse)
        {
            float percent = Mathf.Abs(Mathf.Sin(Time.time));
            material.SetColor(sTintProperty, Color.white*percent);
        }
	}

    private Material material;
    private Color baseColor = Color.white;
    public bool pulse = true;
}
