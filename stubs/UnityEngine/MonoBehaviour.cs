// Stand-in for Unity's MonoBehaviour: the base of game scripts; Engine calls their life cycle methods by reflection.
using System.Collections;

namespace UnityEngine
{
	public class MonoBehaviour : Behaviour
	{
		[System.NonSerialized] internal bool awoken;
		[System.NonSerialized] internal bool started;
		[System.NonSerialized] internal bool onEnableCalled;

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			return Engine.StartCoroutine(this, routine);
		}
	}
}
