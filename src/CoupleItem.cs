using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Holding a pointer on this item previews it in the date screen, and releasing ends the preview.
/// Both calls depend on a live object named "UIDate(Clone)".
/// </summary>
public class CoupleItem : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{
    // Use this for initialization
    void Start () {
	
    }
	
    // Update is called once per frame
    void Update () {
	
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        GameObject.Find("UIDate(Clone)").SendMessage("PreviewItem");
    }

    

    public void OnPointerUp(PointerEventData eventData)
    {
        GameObject.Find("UIDate(Clone)").SendMessage("UnPreviewItem");
    }
}
