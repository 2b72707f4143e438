/// <summary>
/// The drag feedback that EnhanceScrollView looks for on its items in NGUIAndWorldInput mode; it
/// forwards drags as UDragEnhanceView does.
/// </summary>
public class DragEnhanceView : UDragEnhanceView
{
}
