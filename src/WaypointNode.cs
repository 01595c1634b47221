/*
 * Scene graph node that keeps a parent link, a neighbor list and F, G and H path scores; when
 * selected, it draws a cube and its neighbor links, yellow if active and red otherwise.
 */
using System.Collections.Generic;
using UnityEngine;

[ExecuteInEditMode]
public class WaypointNode : MonoBehaviour {
	public int ID;
	public WaypointNode parent;
	public float F, H, G;
	public List<WaypointNode> neighbors;
	public bool isActive;

    public WaypointNode() { }

	public WaypointNode(Vector3 p, int id, WaypointNode wpParent = null, List<WaypointNode> n = null, float f = 0, float g = 0, float h = 0) {
		this.ID = id;
		this.parent = wpParent;
		this.neighbors = n;
		this.F = f;
		this.G = g;
		this.H = h;
	}

	/// <summary>
	/// Because of ExecuteInEditMode, Start also runs in the editor, so the collider is left on
	/// there.
	/// </summary>
	void Start () {
		// Disable the node's collider while the game is playing.
		if(Application.isPlaying)
			gameObject.GetComponent<Collider>().enabled = false;
	}

	void OnDrawGizmosSelected()
	{
		Gizmos.color = isActive ? Color.yellow : Color.red;
		Gizmos.DrawCube(transform.position, new Vector3(1, 1, 1));

		foreach (WaypointNode neighbor in neighbors) {
			if (neighbor != null) {
				Gizmos.color = isActive ? Color.yellow : Color.red;
				// Both ends are raised half a unit, to the top face of the unit cube.
				Gizmos.DrawLine(transform.position + Vector3.up * .5f, neighbor.transform.position + Vector3.up * .5f);
			}
		}

	}

}
