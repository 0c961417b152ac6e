/*
 * Destroys the GameObject it sits on, along with itself, when Delete runs.
 */
using UnityEngine;

public class GameStartDelete : MonoBehaviour
{
    void Delete()
    {
        Destroy(gameObject);
    }
}
