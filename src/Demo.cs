/*
 * Unity component whose collision callback logs the collision info's cd value, and whose static
 * death handler moves a character unit to a stored origin position.
 */
using UnityEngine;

public class Demo : MonoBehaviour
{
    UnitCollider uc;
    private void Start()
    {
    }

    private void C_(Collision2D c)
    {
    }

    private void C(UnitCollider.CollisionInfo ci)
    {
        Debug.Log(ci.cd);
    }

    public static void OnRoleUnitDeath(CharacterUnit ru)
    {
        ru.transform.position = GameData.GetInstance().od.originPos.ToVecotr3();
    }
}
