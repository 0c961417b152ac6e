/*
 * Holds a sprite renderer, move speed and move direction as public fields, with no behavior.
 */
using UnityEngine;
using Newtonsoft.Json;

public class FloatingOrnament : MonoBehaviour
{
    public SpriteRenderer sr;
    public float moveSpeed;
    public Vector2 moveDir;
}
