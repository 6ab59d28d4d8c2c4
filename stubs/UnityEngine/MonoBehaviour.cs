// Stand-in for the game engine (UnityEngine): MonoBehaviour (Invoke, coroutines, print) and yield instructions; not the engine's code.
using System.Collections;

namespace UnityEngine
{
	public class MonoBehaviour : Behaviour
	{
		internal bool awoken, started;

		internal Peer Owner
		{
			get { return gameObject?.peer ?? Peer.Current; }
		}

		public void Invoke(string methodName, float time)
		{
			Owner?.AddInvoke(this, methodName, time);
		}

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			if (gameObject != null && !gameObject.active)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
				return null;
			}
			Coroutine coroutine = new Coroutine(this, routine);
			Peer peer = Owner;
			if (peer == null)
				coroutine.Advance();
			else
				peer.Run(() => peer.StartCoroutine(coroutine));
			return coroutine;
		}

		public static void print(object message)
		{
			Debug.Log(message);
		}
	}

	public class YieldInstruction
	{
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;

		public WaitForSeconds(float seconds)
		{
			this.seconds = seconds;
		}
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal readonly MonoBehaviour owner;
		internal readonly IEnumerator routine;
		internal bool done;
		internal float resumeAt;
		internal int resumeStep;
		internal Coroutine waitingFor, waiter;

		internal Coroutine(MonoBehaviour owner, IEnumerator routine)
		{
			this.owner = owner;
			this.routine = routine;
		}

		internal void Advance()
		{
			if (done)
				return;
			waitingFor = null;
			if (!Messages.Step(owner, routine))
			{
				Finish();
				return;
			}
			Peer peer = owner.Owner;
			object current = routine.Current;
			resumeStep = (peer?.StepCount ?? 0) + 1;
			resumeAt = 0f;
			if (current is WaitForSeconds wait)
				resumeAt = (peer?.Time ?? 0f) + wait.seconds;
			else if (current is Coroutine inner && !inner.done)
			{
				waitingFor = inner;
				inner.waiter = this;
			}
		}

		internal void Finish()
		{
			done = true;
			Coroutine next = waiter;
			waiter = null;
			if (next != null && next.waitingFor == this && !next.done)
				next.Advance();
		}
	}
}
