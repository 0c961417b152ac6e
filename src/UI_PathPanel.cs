/*
 * Lists the current level's paths and keeps one selected. The selected path is drawn at full
 * alpha, the previous one fades to 0.25, and the shared attribute panel opens for it, or closes on
 * cancel or deletion. Frames carry the Path in obj and are rebuilt from LevelManager after every
 * create and delete.
 */
using UnityEngine;
using UnityEngine.UI;

public class UI_PathPanel : MonoBehaviour {

	public UI_SelectPanel sp;

	void Start () {
		sp.E_OnSelect_C += OnSelect;
		UpdatePath ();
	}

	void UpdatePath () {
		sp.Clear ();
		for (int i = 0; i < LevelManager.CurrentLevel.pathList.Count; i++) {
			UI_SelectFrame sf = sp.Add (LevelManager.CurrentLevel.pathList[i].name + " - " + i);
			sf.obj = LevelManager.CurrentLevel.pathList[i];
			sf.E_DeleteCallback += OnDelete;
		}
	}

	void OnDelete (UI_SelectFrame sf) {
		// 删除的是选中的路径时关闭它的属性面板,之后不能再向它添加节点
		if ((Path) sf.obj == currentSelectPath) {
			currentSelectPath = null;
			UI_GameEditor.GetInstance ().ap.ClosePanel (UI_GameEditor.GetInstance ().ap.pap.gameObject);
		}
		((Path) sf.obj).Delete ();
		UpdatePath ();
	}

	public Path currentSelectPath;

	void OnSelect (UI_SelectFrame sf, bool isCancel) {
		Path path = (Path) sf.obj;
		path.SetAlpha (1);
		if (currentSelectPath) {
			// The previous path fades when another path takes over or when the same one is
			// deselected; selecting it again without cancel leaves it at alpha 1.
			if ((currentSelectPath != path) || (currentSelectPath == path && isCancel)) {
				currentSelectPath.SetAlpha (0.25f);
			}
		}
		currentSelectPath = path;
		if (isCancel) {
			currentSelectPath = null;
			UI_GameEditor.GetInstance ().ap.ClosePanel (UI_GameEditor.GetInstance ().ap.pap.gameObject);
		} else {
			UI_GameEditor.GetInstance ().ap.OpenPanel (UI_GameEditor.GetInstance ().ap.pap.gameObject);
			UI_GameEditor.GetInstance ().ap.pap.Set ((Path) sf.obj);
		}
	}

	//-------------------------------------------------------------------------------------------
	//public

	public void CreatePath () {
		Path path = Path.Create (LevelManager.CurrentLevel);
		UpdatePath ();
		// Selects the last frame of the rebuilt list.
		sp.Select (sp.GetSelectFrameCount () - 1);
	}

	public void SelectPath (Path path) {
		if (path == null) {
			if (sp.GetCurrentSelectFrame ()) {
				sp.GetCurrentSelectFrame ().OnClick ();
			}
		} else {
			// Selects only when another path or nothing is selected, so the path already selected
			// is not selected a second time.
			if ((sp.GetCurrentSelectFrame () && (Path) sp.GetCurrentSelectFrame ().obj != path) || !sp.GetCurrentSelectFrame ()) {
				sp.Select (path);
			}
		}
	}
}
