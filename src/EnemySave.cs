/*
 * Value pair of a world position and a unit id for one enemy.
 */
using UnityEngine;

public struct EnemySave {

	public Vector3 position;
	public int unitId;
	
	public EnemySave (Vector3 pos, int id){
		position = pos;
		unitId = id;
	}
}
