/*
 * Base MonoBehaviour for scenes: Start prepares the catalogue, the saved data and a message queue
 * that Update pumps every frame. Scene changes are added to the queue as messages instead of
 * happening at once.
 */
using UnityEngine;

/// <summary>
/// Scene: data and attribute of gameobjects in this scene
/// </summary>
[System.Serializable]
public class Scene : MonoBehaviour {
	[HideInInspector] public MsgQueue m_msgQueue;

	public virtual void Awake() {
	}

	public virtual void OnGUI() {
	}

	public virtual void Start() {
		// Keeps the screen from dimming during play.
		Screen.sleepTimeout = SleepTimeout.NeverSleep;

		MD.Init();
		GD.Load();
		m_msgQueue = new MsgQueue();
	}

	public virtual void Update() {
		m_msgQueue.Update();
	}

	public virtual void LoadLevel(string _scnName) {
		m_msgQueue.Add(new MsgElement(700/1000.0f, gameObject, "msgLoadLevel", _scnName));
	}

	public virtual void LoadLevelByLoadingScreen(string _scnName, float _time) {
		m_msgQueue.Add(new MsgElement(700/1000.0f, gameObject, "msgLoadLevelByLoadingScreen", _scnName + "^" + _time));
	}

	public virtual void msgLoadLevel(string _scnName) {
		Application.LoadLevel(_scnName);
	}

	public virtual void msgLoadLevelByLoadingScreen(string _param) {
		// Unpacks the "name^time" string built by LoadLevelByLoadingScreen, e.g. "Game^2.5" gives
		// "Game" and 2.5, so scene names must not contain ^.
		string[] paramArray = _param.Split("^"[0]);
		string _scnName = paramArray[0];
		float _time = float.Parse(paramArray[1]);
		
		jsScnLoading.LoadScreen(_scnName, _time);
	}
}
