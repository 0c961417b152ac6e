/*
 * Plain holder for a character's hit points and move speed.
 */
using UnityEngine;

public class CharacterAttribute
{
    public float hp;

    public float moveSpeed;
}
