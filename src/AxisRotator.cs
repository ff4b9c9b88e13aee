/*
 * Spins the object about one of its local axes at a steady angular speed that does not depend on
 * frame rate.
 */
using UnityEngine;

public class AxisRotator : MonoBehaviour
{
	public float AnglePerSecond = 360;

	public Axis RotationAxis;

	private Quaternion newIncrement;

	private float amount;

	private void Start()
	{
	}

	private void Update()
	{
		// The angle scales with the frame time, so at 360 degrees per second a 0.02 s frame turns
		// 7.2 degrees.
		amount = Time.smoothDeltaTime * AnglePerSecond;
		switch (RotationAxis)
		{
			case Axis.X:
				newIncrement = Quaternion.Euler(amount, 0, 0);
				break;
			case Axis.Y:
				newIncrement = Quaternion.Euler(0, amount, 0);
				break;
			case Axis.Z:
				newIncrement = Quaternion.Euler(0, 0, amount);
				break;
		}
		// Multiplying on the right applies the step about the object's own axis, not the world
		// axis.
		transform.localRotation = transform.localRotation * newIncrement;
	}

	public enum Axis 
	{
		X, Y, Z
	}
}
