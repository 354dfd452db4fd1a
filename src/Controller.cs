using IXVETOR;

/// <summary>
/// Takes what the game server sends.
/// </summary>
public class Controller
{
	/// <summary>
	/// The rewards state: the categories, the player's progress in each, and the taken flags.
	/// </summary>
	public static void onPhucLoi(PhucLoiList[] arrPhucLoi, long[] count_phucloi, int[] active_phucloi)
	{
		PhucLoiList.arrPhucLoi = arrPhucLoi;
		Char.myCharz().count_phucloi = count_phucloi;
		Char.myCharz().active_phucloi = active_phucloi;
		PhucLoi.gI().ReloadDataUI();
	}
}
