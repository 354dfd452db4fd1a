/// <summary>
/// An option's id, which addItemDetail checks for 107 and 102, and its name, where # stands for the
/// param.
/// </summary>
public class ItemOptionTemplate
{
	public int id;
	public string name;
}
