/*
 * Edits one Path. Set copies its loop and move flags into the toggles and lists its nodes, and
 * every add or delete changes the path first and then rebuilds the node list. While the panel is
 * enabled, a touch start with Left Control held adds a node at the touch's grid position.
 */
using UnityEngine;
using UnityEngine.UI;

public class UI_PathAttributePanel : MonoBehaviour {

	Path path;

	public UI_SelectPanel sp;

	public Toggle pathLoopToggle;

	public Toggle pathMoveToggle;

	void OnEnable () {
		XTouch.E_TouchStart += OnClick;
	}

	void OnDisable () {
		XTouch.E_TouchStart -= OnClick;
	}

	void Awake () {
		
	}

	public void Set (Path path) {
		this.path = path;
		this.pathLoopToggle.isOn = path.IsLoop;
		pathMoveToggle.isOn = path.IsPathMove;
		UpdateNode ();
	}

	/// <summary>
	/// Each frame keeps its PathNode in obj so DeleteNode can cast it back.
	/// </summary>
	void UpdateNode () {
		sp.Clear();
		for (int i = 0; i < path.list.Count; i++) {
			UI_SelectFrame sf = sp.Add (path.list[i].name);
			sf.obj = path.list[i];
			sf.E_DeleteCallback += DeleteNode;
		}
	}

	void DeleteNode (UI_SelectFrame sf) {
		path.DeleteNode ((PathNode) sf.obj);
		UpdateNode ();
	}

	public void AddNode () {
		AddNode (Tool.WorldPosToGridWorldPos (Camera.main.transform.position));
	}

	public void AddNode (Vector2 pos) {
		path.AddNode (pos, -1);
		UpdateNode ();
	}

	public void SetPathLoop (bool be) {
		path.IsLoop = pathLoopToggle.isOn;
	}

	public void SetPathMove (bool be) {
		path.IsPathMove = pathMoveToggle.isOn;
	}

	void OnClick (TouchInfo ti) {
		if (Input.GetKey (KeyCode.LeftControl)) {
			if (ti.touchID >= -1) {
				AddNode (ti.WorldPos_Grid);
			}
		}
	}
}
