/*
 * Calls Update once per frame on each Timer registered through AddTimer, in list order.
 */
using UnityEngine;
using System.Collections.Generic;

public class TimerSystem : MonoBehaviour {
	private int iter;
	public List<Timer> timers = new List<Timer>();
	private void Update() {
		iter = 0;
		// Count is re-read on each pass, so a timer added mid-loop also runs this frame.
		while(iter < timers.Count) {
			timers[iter].Update();
			iter++;
		}
	}
	
	public void AddTimer(Timer t) {
		timers.Add(t);
	}
	
	public void RemoveTimer(Timer t) {
		timers.Remove(t);
	}
}
