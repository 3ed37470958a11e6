// Stand-in for Unity's Coroutine: a stack of enumerators that Engine resumes once per frame or when a WWW is done.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class Coroutine
	{
		internal MonoBehaviour owner;
		internal Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal object waitFor;
		internal bool done;
		internal int lastFrame;

		internal bool Ready
		{
			get
			{
				WWW www = waitFor as WWW;
				return www == null || www.isDone;
			}
		}

		// Runs the top enumerator to its next yield; a yielded enumerator runs nested until it ends.
		internal void Advance()
		{
			lastFrame = Engine.frame;
			waitFor = null;
			while (stack.Count > 0)
			{
				IEnumerator top = stack.Peek();
				bool moved;
				try
				{
					moved = top.MoveNext();
				}
				catch (System.Exception e)
				{
					Engine.LogException(e);
					done = true;
					return;
				}
				if (!moved)
				{
					stack.Pop();
					continue;
				}
				IEnumerator nested = top.Current as IEnumerator;
				if (nested != null)
				{
					stack.Push(nested);
					continue;
				}
				waitFor = top.Current;
				return;
			}
			done = true;
		}
	}
}
