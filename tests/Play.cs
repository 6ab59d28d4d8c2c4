using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Starts the host's peers as README's start command does and plays them through their screens.
/// </summary>
public class Play
{
	public readonly GameHost Host = new GameHost();
	public readonly List<string> Log = new List<string>();

	public Play(params string[] names)
	{
		Peer.Output = (peer, text) => Log.Add("[" + peer.Name + "] " + text);
		foreach (string name in names)
		{
			Host.Add(name);
		}
		Host.Wait(1);
	}

	public Peer this[string name]
	{
		get { return Host.Find(name); }
	}

	public T Find<T>(string peer) where T : Object
	{
		return this[peer].Run(() => HelperFunctions.FindObjectOfType<T>());
	}

	public T[] FindAll<T>(string peer) where T : Object
	{
		return this[peer].Run(() => HelperFunctions.FindObjectsOfType<T>());
	}

	public List<GuiDraw> Screen(string peer)
	{
		return this[peer].ScreenDraws.Where(d => d.Visible).ToList();
	}

	public GuiDraw Draw(string peer, string style)
	{
		return Screen(peer).FirstOrDefault(d => d.Style == style);
	}

	public void Click(string peer, string style, float wait = 0.2f)
	{
		Rect r = Draw(peer, style).Rect;
		this[peer].Click(r.x + r.width / 2, r.y + r.height / 2);
		Host.Wait(wait);
	}

	public void Wait(float seconds)
	{
		Host.Wait(seconds);
	}

	public static readonly Dictionary<Team, string> TeamButton = new Dictionary<Team, string> { { Team.Red, "redTeamIconNotSelected" }, { Team.Blue, "blueTeamIconNotSelected" } };

	/// <summary>Each player picks "Team Mode" (as "Red FPS"); the host moves on to modes, then starts the match.</summary>
	public void Lobby(params string[] choices)
	{
		Choose(choices);
		Click(Host.Peers[0].Name, "startTheGameButton", 2);
	}

	/// <summary>Plays the lobby up to the host's start button.</summary>
	public void Choose(params string[] choices)
	{
		List<Peer> peers = Host.Peers;
		for (int i = 0; i < choices.Length; i++)
		{
			Click(peers[i].Name, TeamButton[(Team)System.Enum.Parse(typeof(Team), choices[i].Split(' ')[0])]);
		}
		Click(peers[0].Name, "allTeamsReadyButton");
		for (int i = 0; i < choices.Length; i++)
		{
			Click(peers[i].Name, "ModeSelectButton" + (int)(GameMode)System.Enum.Parse(typeof(GameMode), choices[i].Split(' ')[1]));
		}
	}

	/// <summary>The peer's item manager adds the item to its player's team, as a box or the debug panel does.</summary>
	public void AddItem(string peer, int itemID, bool isPremium = false)
	{
		Network_ItemManager items = Find<Network_ItemManager>(peer);
		this[peer].Run(() => items.AddItem(items.AssociatedTeam(), itemID, isPremium, items.AssociatedPlayer()));
	}

	/// <summary>The draw showing this text (a player's name) on the peer's screen.</summary>
	public GuiDraw Text(string peer, string text)
	{
		return Screen(peer).FirstOrDefault(d => d.Text == text);
	}
}
