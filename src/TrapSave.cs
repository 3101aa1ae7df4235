/*
 * Value record of one placed trap for saving: asset id, position, the left flag, remaining HP and
 * ammo.
 */
using UnityEngine;

public struct TrapSave {
    public int id;
    public Vector3 pos;
    public bool left;
    public int hp;
    public int ammo;

    public TrapSave(int id, Vector3 pos, bool left, int hp, int ammo) {
        this.id = id;
        this.pos = pos;
        this.left = left;
        this.hp = hp;
        this.ammo = ammo;
    }
}
