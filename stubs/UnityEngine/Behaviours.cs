// Stand-in for UnityEngine.MonoBehaviour and its coroutines (Coroutine, WaitForSeconds) plus the ExecuteInEditMode attribute.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class MonoBehaviour : Behaviour
	{
		internal bool started;

		// Runs at once up to the first yield; Unity refuses it on an inactive object.
		public Coroutine StartCoroutine(IEnumerator routine)
		{
			if (!go.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
				return null;
			}
			Coroutine c = new Coroutine { owner = this, root = routine };
			c.stack.Push(routine);
			Engine.routines.Add(c);
			c.Step();
			return c;
		}
		public Coroutine StartCoroutine(string methodName)
		{
			var m = Engine.FindMethod(GetType(), methodName, 0);
			if (m == null) { Debug.LogError("Coroutine '" + methodName + "' couldn't be started!"); return null; }
			return StartCoroutine((IEnumerator)Engine.Invoke(m, this, null));
		}
		public void StopCoroutine(IEnumerator routine)
		{
			foreach (Coroutine c in Engine.routines) if (c.owner == this && c.root == routine) c.done = true;
		}
	}

	public sealed class WaitForSeconds
	{
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	// A running coroutine: a stack of enumerators (a yielded IEnumerator runs nested), waiting for
	// a game time, another coroutine, or the next frame.
	public sealed class Coroutine
	{
		internal MonoBehaviour owner;
		internal IEnumerator root;
		internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal double until;
		internal Coroutine wait;
		internal bool done;
		internal int frame;

		internal bool Ready { get { return wait != null ? wait.done : Engine.time + 1e-6 >= until; } }

		internal void Step()
		{
			frame = Engine.frame;
			wait = null;
			until = 0;
			while (!done)
			{
				IEnumerator e = stack.Peek();
				bool more;
				try { more = e.MoveNext(); }
				catch (Exception x) { Console.Error.WriteLine(x); done = true; return; }
				if (done) return;
				if (!more)
				{
					stack.Pop();
					if (stack.Count == 0) done = true;
					continue;
				}
				object y = e.Current;
				if (y is WaitForSeconds w) { until = Engine.time + w.seconds; return; }
				if (y is Coroutine c) { wait = c; return; }
				if (y is IEnumerator n) { stack.Push(n); continue; }
				return;
			}
		}
	}

	[AttributeUsage(AttributeTargets.Class, Inherited = false)]
	public sealed class ExecuteInEditMode : Attribute { }
}
