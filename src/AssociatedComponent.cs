/*
 * Mirrors this component's enabled state onto other objects: enabling it activates the GameObject
 * of each listed component, and disabling it deactivates them. Null entries are skipped.
 */
using UnityEngine;

public class AssociatedComponent : MonoBehaviour {
    public MonoBehaviour[] associatedComponent;
    void OnEnable() {
        for (int i = 0; i < associatedComponent.Length; i++) {
            if (associatedComponent[i]) {
                associatedComponent[i].gameObject.SetActive(true);
            }
        }
    }
    void OnDisable() {
        for (int i = 0; i < associatedComponent.Length; i++) {
            if (associatedComponent[i]) {
                associatedComponent[i].gameObject.SetActive(false);
            }
        }
    }
}
