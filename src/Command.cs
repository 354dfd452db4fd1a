/// <summary>
/// A button caption and the action it performs on its listener.
/// </summary>
public class Command
{
	public string caption;
	public IActionListener actionListener;
	public int idAction;

	public Command(string caption, IActionListener actionListener, int idAction)
	{
		this.caption = caption;
		this.actionListener = actionListener;
		this.idAction = idAction;
	}

	public void performAction()
	{
		actionListener.perform(idAction, null);
	}
}
