/*
 * Checks three tools on a peer's screen and scene: the lobby skin helper that lists, sorts,
 * duplicates and deletes a GUI skin's custom styles, SmoothRandom driving a moving object, and the
 * turret-range and minimap gizmos. Screen draws are filtered by kind, style, text and position to
 * read lists and to find buttons to click.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class ToolTests
{
	/// <summary>
	/// Returns, in draw order, the texts of label draws of the given kind at x 0 and at or below y,
	/// which is how the style list is read.
	/// </summary>
	static List<string> Texts(Play play, string peer, string kind, float y)
	{
		return play.Screen(peer).Where(d => d.Kind == kind && d.Style == "label" && d.Rect.x == 0 && d.Rect.y >= y).Select(d => d.Text).ToList();
	}

	/// <summary>
	/// Clicks the centre of the nth button with this text (0-based, in draw order) and waits one
	/// step for the GUI to react.
	/// </summary>
	static void Press(Play play, string peer, string text, int n = 0)
	{
		Rect r = play.Screen(peer).Where(d => d.Kind == "Button" && d.Text == text).ElementAt(n).Rect;
		play[peer].Click(r.x + r.width / 2, r.y + r.height / 2);
		play.Wait(0.1f);
	}

	[Fact]
	public void J35_LobbySkinHelperListsSortsDuplicatesAndDeletesTheSkinsStyles()
	{
		Play play = new Play("Alice", "Bob");
		GUISkin skin = play.Find<SkinHelper>("Alice").skin;
		List<string> names = skin.customStyles.Select(s => s.name).ToList();
		Assert.Contains(play.Screen("Alice"), d => d.Text == "Skin: " + skin.name);
		Assert.Contains(play.Screen("Alice"), d => d.Text == "Custom Styles: " + names.Count);
		Assert.Equal(names, Texts(play, "Alice", "Label", 40));
		Assert.All(names, n => Assert.Contains(play.Screen("Alice"), d => d.Kind == "Box" && d.Text == "Box" && d.Style == n));

		Press(play, "Alice", "Sort by name");
		names.Sort(string.Compare);
		Assert.Equal(names, Texts(play, "Alice", "Label", 40));

		// Duplicate copies the first style and appends it with " Copy" added to its name; NotSame
		// shows the copy is a new object, not a second reference.
		GUIStyle first = skin.customStyles[0];
		Press(play, "Alice", "Duplicate");
		Assert.Equal(names.Concat(new[] { names[0] + " Copy" }), Texts(play, "Alice", "Label", 40));
		Assert.NotSame(first, skin.customStyles.Last());

		// The second Delete button removes the second row; the local list is updated the same way
		// to predict the new order and count.
		Press(play, "Alice", "Delete", 1);
		names.Add(names[0] + " Copy");
		names.RemoveAt(1);
		Assert.Equal(names, Texts(play, "Alice", "Label", 40));
		Assert.Contains(play.Screen("Alice"), d => d.Text == "Custom Styles: " + names.Count);
	}

	[Fact]
	public void SkinHelper_WithoutSkinSaysSo()
	{
		Play play = new Play("Alice");
		play.Find<SkinHelper>("Alice").skin = null;
		play.Wait(0.1f);
		Assert.Contains(play.Screen("Alice"), d => d.Text == "No skin set for SkinHelper");
		Assert.DoesNotContain(play.Screen("Alice"), d => d.Text == "Sort by name");
	}

	class Wobble : MonoBehaviour
	{
		public List<Vector3> moves = new List<Vector3>();
		public List<float> values = new List<float>();

		/// <summary>
		/// Each frame moves to a SmoothRandom position with scale 10 and records a SmoothRandom
		/// value with scale 1000, so steps between frames can be checked.
		/// </summary>
		void Update()
		{
			transform.position = SmoothRandom.GetVector3(10);
			moves.Add(transform.position);
			values.Add(SmoothRandom.Get(1000));
		}
	}

	[Fact]
	public void J36_SmoothRandomMovesAScriptSmoothlyWithTime()
	{
		Play play = new Play("Alice", "Bob");
		Wobble wobble = play["Alice"].Run(() => new GameObject("Wobble").AddComponent<Wobble>());
		play.Wait(2);
		List<Vector3> moves = wobble.moves;
		// Frame to frame moves stay within 0.01, yet over 2 s the object drifts more than 0.1,
		// with x, y and z differing, so each axis varies on its own.
		Assert.All(moves.Zip(moves.Skip(1), (a, b) => (b - a).magnitude), d => Assert.InRange(d, 0, 0.01f));
		Assert.True((moves.Last() - moves[0]).magnitude > 0.1f);
		Assert.Contains(moves, v => v.x != v.y && v.y != v.z && v.x != v.z);
		List<float> values = wobble.values;
		Assert.All(values.Zip(values.Skip(1), (a, b) => Mathf.Abs(b - a)), d => Assert.InRange(d, 0, 0.01f));
		Assert.True(Mathf.Abs(values.Last() - values[0]) > 0.02f);
	}

	[Fact]
	public void J37_GizmosShowTheTurretsRangeAndTheMiniMapsCornersOnlyWhenAsked()
	{
		Play play = new Play("Alice", "Bob");
		play.Lobby("Red FPS", "Blue Racer");
		weaponRangeVisualizer range = play.Find<weaponRangeVisualizer>("Alice");
		// Expected gizmos are a red sphere of radius 30 at the turret and four blue lines for the
		// minimap's corners; with both drawGizmos flags off none are drawn.
		Assert.Equal(new[] {
			"sphere " + range.transform.position + " 30.0 red",
			"line (-40.0, 0.0, 90.0) (-40.0, 0.0, -90.0) blue",
			"line (-40.0, 0.0, 90.0) (80.0, 0.0, 90.0) blue",
			"line (-40.0, 0.0, -90.0) (80.0, 0.0, -90.0) blue",
			"line (80.0, 0.0, -90.0) (80.0, 0.0, 90.0) blue" }, play.Host.Gizmos(play["Alice"]));
		range.drawGizmos = false;
		play.Find<MiniMap2D>("Alice").drawGizmos = false;
		Assert.Empty(play.Host.Gizmos(play["Alice"]));
	}
}
