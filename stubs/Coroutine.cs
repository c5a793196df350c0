// Stand-in for the game engine (UnityEngine): coroutines and what they may wait for.
using System;
using System.Collections;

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
		readonly IEnumerator routine;
		object wait;
		double until;

		internal Coroutine(MonoBehaviour owner, IEnumerator routine) { this.owner = owner; this.routine = routine; }

		/// <summary>Runs to the next yield.</summary>
		internal void Step() {
			lastFrame = Time.frameCount;
			try {
				if (routine.MoveNext()) {
					wait = routine.Current;
					if (wait is WaitForSeconds w) until = Time.timeD + w.seconds;
					return;
				}
			} catch (Exception ex) { EngineHost.LogException(ex); }
			done = true;
		}

		/// <summary>null: next frame; WaitForSeconds: scaled time; WWW: until done.</summary>
		internal bool Ready() {
			switch (wait) {
				case null: return true;
				case WaitForSeconds _: return Time.timeD >= until - 1e-6;
				case WWW w: return w.isDone;
			}
			return true;
		}
	}
}
