/// <summary>
/// What Scroll.updateKey did this frame.
/// </summary>
public class ScrollResult
{
	/// <summary>
	/// True while a pointer pressed inside the scroll's box is dragging it.
	/// </summary>
	public bool isDowning;
}
