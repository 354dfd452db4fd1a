/// <summary>
/// One category of the rewards window, as the server sends it.
/// </summary>
public class PhucLoiList
{
	/// <summary>
	/// Every category the server sent, hidden ones and empty slots included.
	/// </summary>
	public static PhucLoiList[] arrPhucLoi;
	public string TabName;
	/// <summary>
	/// Below 1 the tab is hidden; 2 makes the tiers bought rather than claimed.
	/// </summary>
	public int action;
	/// <summary>
	/// The unit shown after the player's progress.
	/// </summary>
	public string tichLuy;
	public string infoTab;
	public PhucLoiTemplate[] arrPhucLoiTemplates;
}
