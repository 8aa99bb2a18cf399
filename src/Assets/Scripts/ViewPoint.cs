/*
 * Holds a view direction as two angles. XZAngle always wraps into [0, 360), and yAngle stays
 * between bottomLimit and topLimit. GetAsVector turns both into an offset of the given length.
 */
using UnityEngine;

[System.Serializable]
public class ViewPoint {
	private float topLimit;
	private float bottomLimit;
	private float xzAngle;
	private float yAngle;
	
	public ViewPoint(float topLimit, float bottomLimit) {
		this.topLimit = topLimit;
		this.bottomLimit = bottomLimit;
		// Starts level, or at the nearest limit when 0 is outside the limits; a bottomLimit of 10
		// starts it at 10.
		yAngle = Mathf.Clamp(0, bottomLimit, topLimit);
	}
	
	// Degrees around the player, 0 looking along +z, growing to the right
	public virtual float XZAngle {
		get { return xzAngle; }
		// Wraps by whole turns: -30 becomes 330 and 725 becomes 5.
		set { xzAngle = value - Mathf.Floor(value / 360) * 360; }
	}
	
	// Degrees above the horizon
	public virtual float YAngle {
		get { return yAngle; }
	}
	
	public virtual void RotateXZ(float delta) {
		XZAngle = xzAngle + delta;
	}
	
	public virtual void MoveY(float delta) {
		yAngle = Mathf.Clamp(yAngle + delta, bottomLimit, topLimit);
	}
	
	public virtual Vector3 GetAsVector(float distance) {
		float xz = xzAngle * Mathf.Deg2Rad;
		float y = yAngle * Mathf.Deg2Rad;
		// For example, XZ 90 and Y 0 give (distance, 0, 0).
		return new Vector3(Mathf.Sin(xz) * Mathf.Cos(y), Mathf.Sin(y), Mathf.Cos(xz) * Mathf.Cos(y)) * distance;
	}
}
