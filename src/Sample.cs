/*
 * Shows how AvocadoSDK_Unity_Plugin is called: Start initializes the SDK, sends one log and shows
 * a banner. Every OnGUI pass draws a Send Log button, and a Show Notice button only while
 * GetFlagABanner returns true.
 */
using UnityEngine;
using UnityEngine.UI;
using AvocadoSDK_Unity;
public class Sample : MonoBehaviour {
	
	void Start () {
		AvocadoSDK_Unity_Plugin.InitAvocadoSDK();
		AvocadoSDK_Unity_Plugin.SendALog("{UNIQUE_USER_ID}", "1", new string[3] { "100", "200", "300"});
		AvocadoSDK_Unity_Plugin.ShowABanner();
		
	}
	
	void OnGUI(){
		GUIStyle uiStyle = new GUIStyle("button");
		uiStyle.fontSize = 24;

		if (GUILayout.Button("Send Log", uiStyle, GUILayout.Width(300), GUILayout.Height(150)))
		{
			AvocadoSDK_Unity_Plugin.SendALog("{UNIQUE_USER_ID}", "1", new string[3] { "100", "200", "300" });
		}

		if (AvocadoSDK_Unity_Plugin.GetFlagABanner())
			if(GUILayout.Button("Show Notice", uiStyle, GUILayout.Width(300), GUILayout.Height(150)))
			{
				AvocadoSDK_Unity_Plugin.ShowANotice();
			}
		
	}

}
