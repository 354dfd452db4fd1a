/// <summary>
/// The popup that shows an item's details; only its star slots are kept here.
/// </summary>
public class ChatPopup
{
	public int starSlot;
	public int maxStarSlot;
}
