// Stands in for the Unity engine: coroutines and yield instructions.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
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

	public sealed class WaitForEndOfFrame : YieldInstruction
	{
	}

	public class AsyncOperation : YieldInstruction
	{
		internal bool done;

		public bool isDone { get { return done; } }
		/// <summary>
		/// Progress is only ever 0 or 1 here, while Unity also reports values in between as the
		/// operation runs.
		/// </summary>
		public float progress { get { return done ? 1f : 0f; } }
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal string methodName;
		IEnumerator routine;
		internal bool finished;
		object waitFor;
		int yieldFrame;
		float resumeAt;
		readonly List<Coroutine> waiters = new List<Coroutine>();

		internal static Coroutine Run(MonoBehaviour owner, IEnumerator routine, string methodName)
		{
			var c = new Coroutine { owner = owner, routine = routine, methodName = methodName };
			EngineHost.coroutines.Add(c);
			c.Advance();
			return c;
		}

		internal void Stop()
		{
			finished = true;
			EngineHost.coroutines.Remove(this);
		}

		void Advance()
		{
			while (!finished)
			{
				bool more;
				try
				{
					more = routine.MoveNext();
				}
				catch (Exception e)
				{
					Debug.LogException(e);
					more = false;
				}
				if (finished)
				{
					return;
				}
				if (!more)
				{
					Stop();
					foreach (Coroutine w in waiters.ToArray())
					{
						if (!w.finished && w.waitFor == this)
						{
							w.Advance();
						}
					}
					return;
				}
				object y = routine.Current;
				if (y is IEnumerator nested)
				{
					y = owner.StartCoroutine(nested);
				}
				if (y is Coroutine child)
				{
					if (child.finished)
					{
						continue;
					}
					child.waiters.Add(this);
				}
				waitFor = y;
				yieldFrame = Time.frameCount;
				if (y is WaitForSeconds ws)
				{
					resumeAt = Time.time + ws.seconds;
				}
				return;
			}
		}

		/// <summary>Resumes, after Update, the coroutines whose wait is over (all but end-of-frame waits).</summary>
		internal static void ResumeAfterUpdate()
		{
			foreach (Coroutine c in EngineHost.coroutines.ToArray())
			{
				if (c.finished || c.yieldFrame >= Time.frameCount)
				{
					continue;
				}
				bool ready;
				switch (c.waitFor)
				{
					case WaitForEndOfFrame _:
					case Coroutine _:
						ready = false;
						break;
					case WaitForSeconds _:
						ready = Time.time >= c.resumeAt;
						break;
					case AsyncOperation op:
						ready = op.isDone;
						break;
					case WWW www:
						ready = www.isDone;
						break;
					default:
						ready = true;
						break;
				}
				if (ready)
				{
					c.Advance();
				}
			}
		}

		internal static void ResumeEndOfFrame()
		{
			foreach (Coroutine c in EngineHost.coroutines.ToArray())
			{
				if (!c.finished && c.waitFor is WaitForEndOfFrame)
				{
					c.waitFor = null;
					c.Advance();
				}
			}
		}
	}
}
