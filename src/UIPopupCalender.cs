/*
 * An HPopup subclass that adds no fields or methods of its own.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class UIPopupCalender : HPopup
{
}
