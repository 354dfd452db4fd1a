/// <summary>
/// The player's character; only its rewards state is kept here.
/// </summary>
public class Char
{
	private static Char myChar;
	/// <summary>
	/// The player's progress, by the category's index in PhucLoiList.arrPhucLoi.
	/// </summary>
	public long[] count_phucloi;
	/// <summary>
	/// Taken flags by tier Id; nonzero is taken.
	/// </summary>
	public int[] active_phucloi;

	public static Char myCharz()
	{
		if (myChar == null)
		{
			myChar = new Char();
		}
		return myChar;
	}
}
