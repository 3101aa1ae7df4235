/*
 * Relays an animation event to the serialized Unit's Attack method.
 */
using UnityEngine;

public class UnitAnimTrigger : MonoBehaviour
{
    [SerializeField]
    private Unit unit;

    public void Attack()
    {
        unit.Attack();
    }
}
