// Stand-in for the touch-controls package, not the real thing: numbered zones, each a screen rectangle,
// read from Input.touches every frame.
using System.Collections.Generic;
using UnityEngine;

public class TouchController : MonoBehaviour {
	public Dictionary<int, TouchZone> zones = new Dictionary<int, TouchZone>();

	public TouchZone GetZone(int id) { return zones[id]; }
	void Update() {
		foreach (var zone in zones.Values) zone.Read();
	}
}

public class TouchZone {
	float left, bottom, width, height;
	bool pressed, wasPressed;

	public TouchZone(float left, float bottom, float width, float height) {
		this.left = left; this.bottom = bottom; this.width = width; this.height = height;
	}
	internal void Read() {
		wasPressed = pressed;
		pressed = false;
		foreach (var t in Input.touches)
			pressed |= t.position.x >= left && t.position.x < left + width && t.position.y >= bottom && t.position.y < bottom + height;
	}
	public bool UniPressed(bool a, bool b) { return pressed; }
	public bool JustUniPressed(bool a, bool b) { return pressed && !wasPressed; }
}
