using UnityEngine;

public class AutoScale : MonoBehaviour {
    public Camera camera;
    Vector3 initScale;
    float scaleValue;
    public float baseValue = 5;
    // Use this for initialization
    void Start() {
        if (camera == null) {
            camera = Camera.main;
        }
        initScale = transform.localScale;
    }

    // Update is called once per frame
    public void Update() {
        // Avoids division by zero. baseValue is the orthographic size at which the scale factor is
        // 1.
        if (baseValue == 0) {
            return;
        }
        scaleValue = camera.orthographicSize / baseValue;
        // The start scale times the factor, never below the start scale: with initScale 2 and size
        // 10, base 5, factor 2 gives 4. When factor * init is below init, the bounds invert and
        // Mathf.Clamp returns the min.
        transform.localScale = new Vector3(
            Mathf.Clamp(scaleValue * initScale.x, initScale.x, scaleValue * initScale.x), 
            Mathf.Clamp(scaleValue * initScale.y, initScale.y, scaleValue * initScale.y), 
            Mathf.Clamp(scaleValue * initScale.z, initScale.z, scaleValue * initScale.z));
    }
}
