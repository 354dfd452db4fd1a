/// <summary>
/// The shared data of an item: iconID indexes SmallImage.imgNew, then type, name and description.
/// </summary>
public class ItemTemplate
{
	public int iconID;
	public int type;
	public string name;
	public string description;
}
