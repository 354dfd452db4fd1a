/// <summary>
/// Sends the client's requests to the game server.
/// </summary>
public class Service
{
	private static Service instance;
	public GameServer server;

	public static Service gI()
	{
		if (instance == null)
		{
			instance = new Service();
		}
		return instance;
	}

	public void loadPhucLoi()
	{
		server.loadPhucLoi();
	}

	public void ActivePhucLoi(int id)
	{
		server.ActivePhucLoi(id);
	}
}
