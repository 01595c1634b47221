using System;
using UnityEngine;
using Object = UnityEngine.Object;

/// <summary>
/// Type of pathfinding to use. Specified on each pathfinder object.
/// </summary>

public enum PathfinderType
{
	/// <summary>
	/// Grid or waypoint search, chosen per pathfinder object.
	/// </summary>
	GridBased,
	WaypointBased
}
