/// <summary>
/// A view that HSuperView keeps on its popup stack, above the views.
/// </summary>
public class HPopup : HView
{
}
