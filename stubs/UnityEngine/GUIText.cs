// Stand-in for the game engine (UnityEngine): the GUIText component (not drawn); not the engine's code.
namespace UnityEngine
{
	public class GUIText : Behaviour
	{
	}
}
