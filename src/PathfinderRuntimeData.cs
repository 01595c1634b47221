using UnityEngine;

/// <summary>
/// Runtime data of a pathfinder object, shown by PathFinderRuntimeInspector.
/// </summary>
public class PathfinderRuntimeData : MonoBehaviour
{
}
