/*
 * Lazily created singleton that sends the Escape key to the most recently added IBackCatcher.
 * Catchers form a stack: Add pushes one and Free removes it.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class BackButtonHelper : MonoBehaviour {

	private static BackButtonHelper _instance;
	public static BackButtonHelper Instance {
		get {
			if (_instance == null) {
				_instance = new GameObject("BackButtonHelper").AddComponent<BackButtonHelper>();
			}
			return _instance;
		}
	}

	private List<IBackCatcher> _catchers;

	private void Awake() {
		_catchers = new List<IBackCatcher>();
	}
	
	private void Update() {
		if (Input.GetKeyDown(KeyCode.Escape)) {
			InvokeNextCatcher();
		}
	}

	public void Add(IBackCatcher catcher) {
		this._catchers.Add(catcher);
	}

	public void Free(IBackCatcher catcher) {
		this._catchers.Remove(catcher);
	}

	public void InvokeNextCatcher() {
		if (_catchers.Count == 0)
			return;
		
		var last = _catchers.Last();
		// Destroyed catchers at the top are dropped and the search moves down. A live catcher
		// without a handler ends the search.
		if (last == null) {
			_catchers.Remove(last);
			InvokeNextCatcher();
		}
		else {
			if (last.OnBackButtonPressed == null)
				return;
			
			last.OnBackButtonPressed();
		}
	}

}
