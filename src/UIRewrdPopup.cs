/*
 * Holds references to a reward popup's icon image and label.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIRewrdPopup : MonoBehaviour
{
	public Image Icon;
	public Text Label;
	void Start ()
	{
	
	}

	void Update ()
	{
	
	}

	void SetReward()
	{
	}
}
