/*
 * Pins the object's y to -7.4 every frame, keeping x and z.
 */
using UnityEngine;

public class Toppa : MonoBehaviour {
	
	void Start () 
	{
	}
	
	void Update () 
	{
		transform.position = new Vector3(transform.position.x, -7.4f, transform.position.z);
	}
}
