/// <summary>
/// One reward tier of a category: claimable once the progress reaches max_count.
/// </summary>
public class PhucLoiTemplate
{
	/// <summary>
	/// Index of the tier's taken flag in Char.active_phucloi.
	/// </summary>
	public int Id;
	public string info;
	public int active;
	public long max_count;
	public Item[] arrItemPhucLoi;
}
