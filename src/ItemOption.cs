public class ItemOption
{
	public ItemOptionTemplate optionTemplate;
	public int param;

	/// <summary>
	/// The option's name with # replaced by its param.
	/// </summary>
	public string getOptionString()
	{
		return optionTemplate.name.Replace("#", param.ToString());
	}
}
