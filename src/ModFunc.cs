/// <summary>
/// Player settings.
/// </summary>
public class ModFunc
{
	/// <summary>
	/// Set for weak devices: the upgrade borders on item cells are not drawn.
	/// </summary>
	public static bool downImage;
}
