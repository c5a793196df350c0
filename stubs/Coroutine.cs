// Stand-in for the game engine (UnityEngine): coroutines and what they may wait for.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine {
	public class YieldInstruction { }

	public class WaitForSeconds : YieldInstruction {
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public sealed class Coroutine : YieldInstruction {
		internal MonoBehaviour owner;
		internal bool done;
		internal int lastFrame;
		readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		object wait;
		double until;

		internal Coroutine(MonoBehaviour owner, IEnumerator routine) { this.owner = owner; stack.Push(routine); }

		/// <summary>Runs to the next yield; a nested IEnumerator runs at once to its end.</summary>
		internal void Step() {
			lastFrame = Time.frameCount;
			try {
				while (stack.Count > 0) {
					IEnumerator e = stack.Peek();
					if (!e.MoveNext()) { stack.Pop(); continue; }
					wait = e.Current;
					if (wait is IEnumerator n) { stack.Push(n); continue; }
					if (wait is WaitForSeconds w) until = Time.timeD + w.seconds;
					return;
				}
			} catch (Exception ex) { EngineHost.LogException(ex); }
			done = true;
		}

		/// <summary>null: next frame; WaitForSeconds: scaled time; Coroutine: its end; WWW: until done.</summary>
		internal bool Ready() {
			switch (wait) {
				case null: return true;
				case WaitForSeconds _: return Time.timeD >= until - 1e-6;
				case Coroutine c: return c.done;
				case WWW w: return w.isDone;
			}
			return true;
		}
	}
}
