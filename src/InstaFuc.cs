/*
 * Deals 999 damage to any collider on the player layer that enters this 2D trigger.
 */
using UnityEngine;

public class InstaFuc : MonoBehaviour {
    void OnTriggerEnter2D(Collider2D col) {
        if (col.gameObject.layer == Definitions.kPlayerLayer) {
            PlayerController pc = col.GetComponent<PlayerController>();
            pc.TakeDamage(999);
        }
    }
}
