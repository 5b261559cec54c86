/*
 * Resets a slope tile for reuse. Clear drops its links and flags, destroys every child object and
 * any Pile or BlockFall component, and moves the tile back to its local origin.
 */
using UnityEngine;

public class Field : MonoBehaviour {
	public	Slope parentSlope;
	public	int id = 0;
	public	FBFlag	fbFlag = null;
	public	bool isFire = false;

	public void Clear() {
		parentSlope = null;
		id = 0;
		
		fbFlag = null;
		isFire = false;
		
		Transform[] deleteChildren = GetComponentsInChildren<Transform>();
		foreach(Transform child in deleteChildren) {
			// GetComponentsInChildren includes this object's own Transform, which is skipped so
			// the tile itself survives.
			if(transform != child) Destroy(child.gameObject);
		}
		
		Pile pile = GetComponent<Pile>();
		if(pile != null) Destroy(pile);
		
		BlockFall blockFall = GetComponent<BlockFall>();
		if(blockFall != null) Destroy(blockFall);
		
		transform.localPosition = Vector3.zero;
	}
	
	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	}
}
