/*
 * Draws an editor-only red wire sphere of radius range when drawGizmos is on.
 */
using UnityEngine;

public class weaponRangeVisualizer : MonoBehaviour
{
	public bool drawGizmos = false;
	public float range = 100;
	
	void OnDrawGizmos() 
	{
		if (drawGizmos)
		{
			Gizmos.color = Color.red;
			Gizmos.DrawWireSphere (transform.position, range);
		}
	}
}
