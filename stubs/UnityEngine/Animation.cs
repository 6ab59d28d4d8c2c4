// Stand-in for the game engine (UnityEngine): Animation with named states the host registers, AnimationState, AnimationClip; nothing is animated; not the engine's code.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class AnimationClip : Object
	{
		public float length = 1;
		public WrapMode wrapMode;
	}

	public class AnimationState
	{
		public string name;
		public AnimationClip clip;
		public WrapMode wrapMode;
		public float speed = 1;
		public float weight;
		public int layer;
		public AnimationBlendMode blendMode;
		public bool enabled;
		public float time;

		public float length { get { return clip == null ? 0 : clip.length; } }

		public float normalizedSpeed
		{
			get { return length > 0 ? speed / length : speed; }
			set { speed = length > 0 ? value * length : value; }
		}

		/// <summary>
		/// Empty in this stub; in Unity it limits the state to animating that transform and its
		/// children.
		/// </summary>
		public void AddMixingTransform(Transform mix)
		{
		}
	}

	public class Animation : Behaviour, IEnumerable
	{
		readonly List<AnimationState> States = new List<AnimationState>();
		public AnimationClip clip;
		public WrapMode wrapMode;

		public AnimationState this[string name]
		{
			get { return States.Find(s => s.name == name); }
		}

		public void AddClip(AnimationClip clip, string newName)
		{
			States.RemoveAll(s => s.name == newName);
			States.Add(new AnimationState { name = newName, clip = clip, wrapMode = clip != null ? clip.wrapMode : wrapMode });
			if (this.clip == null)
			{
				this.clip = clip;
			}
		}

		public bool IsPlaying(string name)
		{
			AnimationState s = this[name];
			return s != null && s.enabled;
		}

		public bool Play(string animation, PlayMode mode)
		{
			AnimationState target = this[animation];
			if (target == null)
			{
				return false;
			}
			foreach (AnimationState s in States)
			{
				if (s != target && (mode == PlayMode.StopAll || s.layer == target.layer))
				{
					Halt(s);
				}
			}
			if (!target.enabled)
			{
				target.time = 0;
			}
			target.enabled = true;
			target.weight = 1;
			return true;
		}

		/// <summary>
		/// Switches at once in this stub, with full weight; Unity fades this state in and the
		/// others on its layer out over 0.3 seconds.
		/// </summary>
		public void CrossFade(string animation)
		{
			Play(animation, PlayMode.StopSameLayer);
		}

		public void Stop()
		{
			States.ForEach(Halt);
		}

		static void Halt(AnimationState s)
		{
			s.enabled = false;
			s.weight = 0;
			s.time = 0;
		}

		public IEnumerator GetEnumerator()
		{
			return States.ToArray().GetEnumerator();
		}
	}
}
