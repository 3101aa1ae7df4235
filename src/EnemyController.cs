/*
 * Unity component whose Start and Update hooks are empty, adding no behaviour.
 */
using UnityEngine;

public class EnemyController : MonoBehaviour 
{
	void Start() 
	{

	}

	void Update()
	{

	}
}
