/*
 * Creates a top frame prefab under a given parent; Close destroys that parent object, not just the
 * frame.
 */
using UnityEngine;
using UnityEngine.UI;

public class UI_TopFrame : MonoBehaviour {

    public static UI_TopFrame Create(Transform parent)
    {
        return OBJ.CreateUI("UI/UI_TopFrame", parent).GetComponent<UI_TopFrame>();
    }

    public void Close() { Destroy(transform.parent.gameObject); }

}
