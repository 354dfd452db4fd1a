/// <summary>
/// An item: its template, its quantity, and the options that Panel.addItemDetail reads stars from.
/// </summary>
public class Item
{
	public ItemTemplate template;
	public int quantity;
	public ItemOption[] itemOption;
}
