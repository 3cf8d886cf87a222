/*
 * Forwards an animation event's string parameter to the assigned CallbackFunc, if one is set.
 */
using UnityEngine;

public class AnimationCallback : MonoBehaviour
{
    public delegate void AnimationCallbackFunc(string a_strParam);

    public AnimationCallbackFunc CallbackFunc = null;

    void OnAnimationCallback(string a_strParam)
    {
        if (CallbackFunc != null)
            CallbackFunc(a_strParam);
    }

}
