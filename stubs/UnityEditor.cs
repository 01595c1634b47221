// Stand-in for the Unity editor, not the real thing: the inspector base class and its attribute.
using System;

namespace UnityEditor {
	public class Editor { }
	public class CustomEditor : Attribute { public CustomEditor(Type inspected) { } }
}
