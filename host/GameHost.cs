/*
 * Runs a scripted multiplayer session in one process. The constructor resets shared Peer and lobby
 * state and registers the levels. Add creates peers that load level 0 and then either host or
 * connect. Execute turns one text command into a call on the host or on a named peer. Wait
 * advances every peer together by whole steps, so commands only take effect between steps.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using UnityEngine;

/// <summary>
/// Plays the engine's part: one peer a player, the first hosting, stepped 50 times a game second,
/// driven by the commands README lists.
/// </summary>
public class GameHost
{
	/// <summary>
	/// Read once, when the class is first used; without the variable, clients connect to the local
	/// machine.
	/// </summary>
	public static string ServerAddress = Environment.GetEnvironmentVariable("GAME_SERVER_ADDRESS") ?? "127.0.0.1";
	public static bool DebugItems = Environment.GetEnvironmentVariable("GAME_DEBUG_ITEMS") == "1";
	public readonly List<Peer> Peers = new List<Peer>();

	/// <summary>
	/// Clearing Peer.All and the network clock lets a later host in the same process start from
	/// nothing, and the same seed gives the same Unity Random sequence.
	/// </summary>
	public GameHost(int seed = 1)
	{
		Peer.All.Clear();
		Peer.NetworkTime = 0;
		NetworkMainGameStart.isAllPlayersReady = false;
		Levels.Register();
		UnityEngine.Random.InitState(seed);
	}

	public Peer Add(string name)
	{
		// Taken before the peer is added, so only the first peer ever added hosts.
		bool hosting = Peers.Count == 0;
		Peer peer = new Peer(name);
		Peers.Add(peer);
		peer.Run(() =>
		{
			peer.LoadLevel(0);
			if (hosting)
			{
				Network.InitializeServer(32, NetworkSettings.serverPort, false);
			}
			else
			{
				Network.Connect(ServerAddress, NetworkSettings.serverPort);
			}
		});
		return peer;
	}

	public Peer Find(string name)
	{
		return Peers.Find(p => p.Name == name);
	}

	public void Wait(float seconds)
	{
		// Seconds are rounded to whole steps: 1.5 s at a 0.02 s step is 75 steps, while a time
		// under half a step, or a negative one, runs no step.
		int steps = (int)Math.Round(seconds / Peer.DeltaTime);
		for (int i = 0; i < steps; i++)
		{
			Peer.StepAll();
		}
	}

	public void Run(TextReader input, TextWriter error)
	{
		string line;
		while ((line = input.ReadLine()) != null)
		{
			Execute(line, Console.Out, error);
		}
	}

	public bool Execute(string line, TextWriter output, TextWriter error)
	{
		int comment = line.IndexOf('#');
		// Text after '#' is dropped and the rest is split on any whitespace, so blank and
		// comment-only lines succeed without doing anything.
		string[] words = (comment >= 0 ? line.Substring(0, comment) : line).Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
		if (words.Length == 0)
		{
			return true;
		}
		// Looked up for every command, so join is refused when the name is already taken.
		Peer peer = words.Length > 1 ? Find(words[1]) : null;
		float a, b;
		switch (words[0])
		{
			case "wait":
				if (words.Length == 2 && TryNumber(words[1], out a))
				{
					Wait(a);
					return true;
				}
				break;
			case "click":
				if (words.Length == 4 && peer != null && TryNumber(words[2], out a) && TryNumber(words[3], out b))
				{
					peer.Click(a, b);
					return true;
				}
				break;
			case "key":
				KeyCode key;
				if (words.Length == 3 && peer != null && Enum.TryParse(words[2], out key))
				{
					peer.PressKey(key);
					return true;
				}
				break;
			case "hold":
				if (words.Length >= 4 && peer != null && TryNumber(words[words.Length - 1], out a))
				{
					// The words between the peer name and the final number form the axis name, so
					// "hold p Mouse X 0.5" sets axis "Mouse X" to 0.5.
					peer.Axes[string.Join(" ", words, 2, words.Length - 3)] = a;
					return true;
				}
				break;
			case "screen":
				if (words.Length == 2 && peer != null)
				{
					output.Write(peer.ScreenText());
					return true;
				}
				break;
			case "gizmos":
				if (words.Length == 2 && peer != null)
				{
					foreach (string gizmo in Gizmos(peer))
					{
						output.WriteLine(gizmo);
					}
					return true;
				}
				break;
			case "join":
				if (words.Length == 2 && peer == null)
				{
					Add(words[1]);
					return true;
				}
				break;
		}
		error.WriteLine("not understood: " + line.Trim());
		return false;
	}

	public List<string> Gizmos(Peer peer)
	{
		peer.Gizmos.Clear();
		peer.RecordGizmos = true;
		peer.Run(() =>
		{
			foreach (MonoBehaviour script in peer.ActiveScripts)
			{
				Messages.Call(script, "OnDrawGizmos", new object[0]);
			}
		});
		peer.RecordGizmos = false;
		return new List<string>(peer.Gizmos);
	}

	static bool TryNumber(string text, out float value)
	{
		return float.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out value);
	}
}
