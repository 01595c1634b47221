/*
 * Registers an empty custom inspector for PathfinderRuntimeData, so Unity draws its default
 * fields.
 */
using UnityEditor;
using UnityEngine;

[CustomEditor(typeof(PathfinderRuntimeData))]
public class PathFinderRuntimeInspector : Editor
{
}
