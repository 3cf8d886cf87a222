using UnityEngine;

/// <summary>
/// Holder whose only job is destroying its own GameObject when DestroyPopup is hooked up.
/// </summary>
public class UIRandomPopup : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public void DestroyPopup(){
		Destroy (gameObject);
	}
}
