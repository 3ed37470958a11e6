using UnityEngine;
using System;
using System.Collections;

/// <summary>
/// Web request for the web player build, made through AsWWWBridge. loadData is a coroutine that
/// waits for the request and then calls success with the answer or fail with the error.
/// </summary>
public class AsWWW {
	
	private AsWWWBridge bridge;
	
	public AsWWW(string url) {
		bridge = new AsWWWBridge(url);
	}
	
	public void AddField(string index, string value) {
		bridge.AddField(index, value);
	}
	
	public IEnumerator loadData(Action<string> success, Action<string> fail) {
		bridge.load();
		while(!bridge.isDone) {
			yield return null;
		}
		
		if(bridge.error == null) {
			success(bridge.text);
		}else {
			fail(bridge.error);
		}
	}
	
	public IEnumerator loadData(Action<string, int> success, Action<string> fail, int index) {
		return loadData(text => success(text, index), fail);
	}
	
	public IEnumerator loadData(Action<string, UserLevelData> success, Action<string> fail, UserLevelData data) {
		return loadData(text => success(text, data), fail);
	}
}
