using UnityEngine;

public class Bedroom_Godray : MonoBehaviour {
	private const string kTextureName = "_MainTex";
	public Vector2 kPanRate;
	private Vector2 kPanOffset = Vector2.zero;
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		// Only the V offset moves. The sine swings it between -1 and 1, so the texture sways back
		// and forth rather than scrolling.
		kPanOffset.y = Mathf.Sin(kPanRate.y * Time.time);
		gameObject.GetComponent<MeshRenderer>().material.SetTextureOffset(kTextureName, kPanOffset);
	}
}
