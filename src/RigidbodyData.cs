/*
 * Holds a 2D rigidbody's body type and gravity, with editor labels.
 */
using UnityEngine;

public class RigidbodyData {
    [Info(Name = "类型")]
    public RigidbodyType2D type = RigidbodyType2D.Dynamic;
    [Info(Name = "重力")]
    public double gravity = 1;
}
