using System.Globalization;

public class NinjaUtil
{
	private static NumberFormatInfo dots = new NumberFormatInfo { NumberGroupSeparator = "." };

	/// <summary>
	/// Groups the thousands with dots: 1500 gives "1.500".
	/// </summary>
	public static string getMoneys(long m)
	{
		return m.ToString("#,0", dots);
	}
}
