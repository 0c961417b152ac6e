/*
 * Accumulates elapsed time each frame and about once a second adds 1 to the linked resource
 * through GameResourceManager.
 */
using UnityEngine;

public class GameTime : MonoBehaviour
{
    float time;
    float timeUpdateTime;
    public GameResourceData timeGRD;
    public float GetTime()
    {
        return time;
    }
    void Update()
    {
        time += Time.deltaTime;
        timeUpdateTime += Time.deltaTime;
        if(timeUpdateTime >= 1)
        {
            if (timeGRD != null)
            {
                // The cast truncates: 3.5 becomes 4. Resetting the counter to 0 drops any
                // overshoot past one second.
                GameResourceManager.SetResource(timeGRD, (int)(timeGRD.value + 1));
            }
            timeUpdateTime = 0;
        }
    }
}
