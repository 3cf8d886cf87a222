/*
 * Each frame, sets the attached camera's orthographic size to DefaultSize times the static Scale.
 * SetCameraSize stores a requested size as that ratio; for example, a size of 8 gives Scale 2.
 */
using UnityEngine;

public class HCamera : MonoBehaviour {
    public static float Scale = 1.0f;

    public static float DefaultSize = 4.0f;

	// Update is called once per frame
	void Update () {
        GetComponent<Camera>().orthographicSize = DefaultSize * Scale;
	}

    public void    SetCameraSize( float a_fSize )
    {
        Scale = a_fSize / DefaultSize;
    }
}
