// Stand-in for the game server: runs in-process on a JSON data file (the categories, the player's
// progress and taken flags) and answers the rewards window's requests.
using System.IO;
using Newtonsoft.Json;

public class GameServer
{
	public class State
	{
		public PhucLoiList[] arrPhucLoi;
		public long[] count_phucloi;
		public int[] active_phucloi;
	}

	private State state;

	public GameServer(string path)
	{
		state = JsonConvert.DeserializeObject<State>(File.ReadAllText(path));
	}

	public void loadPhucLoi()
	{
		send();
	}

	/// <summary>
	/// Marks the tier taken when it is open, not taken yet, and the player's progress in its
	/// category has reached its max_count.
	/// </summary>
	public void ActivePhucLoi(int id)
	{
		for (int i = 0; i < state.arrPhucLoi.Length; i++)
		{
			if (state.arrPhucLoi[i] == null || state.arrPhucLoi[i].arrPhucLoiTemplates == null)
			{
				continue;
			}
			foreach (PhucLoiTemplate tier in state.arrPhucLoi[i].arrPhucLoiTemplates)
			{
				if (tier != null && tier.Id == id && tier.active == 0 && state.active_phucloi[id] == 0 && state.count_phucloi[i] >= tier.max_count)
				{
					state.active_phucloi[id] = 1;
				}
			}
		}
		send();
	}

	/// <summary>
	/// The client gets its own copy of the state, as it would over a network.
	/// </summary>
	private void send()
	{
		State reply = JsonConvert.DeserializeObject<State>(JsonConvert.SerializeObject(state));
		Controller.onPhucLoi(reply.arrPhucLoi, reply.count_phucloi, reply.active_phucloi);
	}
}
