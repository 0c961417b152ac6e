/*
 * On start, shrinks an orthographic camera's size so that its visible width is at least a fixed
 * design width of 5.4 units; a screen that is already wide enough keeps the size it has.
 */
using UnityEngine;

/// <summary>
/// 用于用Unity编辑器测试游戏时，调整不同分辨率下的显示比例
/// </summary>
public class CameraAdaptation : MonoBehaviour
{

    private float devHeight = 9.6f;
    private float devWidth = 5.4f;

    void Start()
    {
        float screenHeight = Screen.height;
        Debug.Log("screenHeight = " + screenHeight);
        float originSize = GetComponent<Camera>().orthographicSize;
        float ratio = (Screen.width * 1.0f) / Screen.height;
        float cameraWidth = originSize * 2 * ratio;
        Debug.Log("cameraWidth = " + cameraWidth);
        if (cameraWidth < devWidth)
        {
            // The size is worked back from the width: with ratio 0.5 it is 5.4 / (2 * 0.5) = 5.4,
            // so the view is 10.8 tall and 5.4 wide.
            float orthographicSize = devWidth / (2 * ratio);
            Debug.Log("new orthographicSize = " + orthographicSize);
            GetComponent<Camera>().orthographicSize = orthographicSize;
        }
    }


    // Update is called once per frame
    void Update()
    {

    }
}
