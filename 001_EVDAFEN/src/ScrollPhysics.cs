/*
 * One-dimensional scroll integrator: Update applies drag to velocity and then moves position;
 * SpringToTarget speeds velocity toward a target in proportion to the distance.
 */
using UnityEngine;

public class ScrollPhysics
{
	public float position;

	public float velocity;

	public float spring = 10.5f;

	public float drag = 0.3f;

	public void Update(float time)
	{
		velocity *= 1f - drag * time;
		position += velocity * time;
	}

	public void SpringToTarget(float targetPosition, float time)
	{
		velocity += (targetPosition - position) * spring * time;
	}
}
