/// <summary>
/// Whatever a command or a menu entry hands its action to.
/// </summary>
public interface IActionListener
{
	void perform(int idAction, object p);
}
