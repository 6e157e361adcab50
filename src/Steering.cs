using UnityEngine;

/// <summary>
/// Steering forces for enemies; every method is static and the component holds no state.
/// </summary>
public class Steering : MonoBehaviour
{
	private static readonly Vector2 v2_zero = Vector2.zero;

	static public Vector2 Seek(Vector2 direction, Vector2 target, Vector2 position, float speed)
	{
		Vector2 velocity = ((target - position).normalized);
		var steer = velocity - direction;

		// Scaling by inverse squared distance makes the pull stronger when close, e.g. distance 2
		// gives a quarter of the raw steer. At distance 0 this divides by zero.
		steer = steer / (position - target).sqrMagnitude;
		return steer;
	}
	//--------------------------------------------------

	static public Vector2 SeekTheCenterOfTheMap(Vector2 direction, Vector2 position, float speed)
	{
		// Steers toward the world origin, which RunAwayFromBorder treats as the map centre.
		Vector2 velocity = (v2_zero - position).normalized;
		var steer = velocity - direction;

		return steer;
	}

	// For Punching and Fleeing from target.
	static public Vector2 Flee(Vector2 direction, Vector2 target, Vector2 position, float speed)
	{
		Vector2 velocity = (position - target).normalized;
		var steer = velocity - direction;
		// Same inverse-square falloff as Seek, so the push grows as the target comes closer.
		steer = steer / (position - target).sqrMagnitude;
		return steer;
	}
	//--------------------------------------------------

	// For Exploring random Environment.
	static public Vector2 Wander(Vector2 direction, float AICircleDistance, float AICircleRadius, float AngleChange, ref Vector2 displacement)
	{
		// A zero displacement marks the first call, so the wander circle is seeded with a random
		// point.
		if (displacement == v2_zero)
		{
			displacement = Random.insideUnitCircle;
			displacement = displacement * AICircleRadius;
		}
		else
		{
			// Turns by a random angle within plus or minus AngleChange / 2; the length stays the
			// radius.
			displacement = displacement.Rotate(Random.Range(0f, 1f) * AngleChange - AngleChange * 0.5f);
			displacement = displacement.normalized * AICircleRadius;
		}

		Vector2 wander = direction;
		// The circle centre lies AICircleDistance ahead along the current direction, and the
		// displacement is added from there.
		wander *= AICircleDistance;
		wander += displacement;

		return wander;
	}
	//--------------------------------------------------

	// Used for Tracking specific target.
	static public Vector2 Pursuit(Vector2 position, Vector2 direction, float speed, Vector2 targetPosition, Vector2 targetDirection, float targetSpeed)
	{
		// project forward in time as function of distance divided by speed/time
		// two entities with opposite vectors will cancel out this time step
		float scaledDistance = Vector2.Distance(targetPosition, position) / speed;
		// direction times speed with scaledDistance predicts the position of our pursuit target
		Vector2 predictedTarget = targetPosition + (targetDirection * targetSpeed * scaledDistance);
		// The predicted target is seeked, not the current one: where the target will be after
		// the time this agent needs to cover the distance.
		return Seek(direction, predictedTarget, position, speed);
	}
	//--------------------------------------------------

	// Used for Fleeing from specific target.
	static public Vector2 Evade(Vector2 direction, Vector2 position, float speed, Vector2 targetPosition, Vector2 targetDirection, float targetSpeed)
	{
		// project forward in time as function of distance divided by speed/time
		// two entities with opposite vectors will cancel out this time step
		float scaledDistance = Vector2.Distance(targetPosition, position) / speed;
		// direction times speed with scaledDistance predicts the position of our pursuit target
		Vector2 predictedTarget = targetPosition + (targetDirection * targetSpeed * scaledDistance);
		return Flee(direction, predictedTarget, position, speed);
	}
	//--------------------------------------------------

	// Used for Avoiding Objects like Rocks and Walls.
	static public Vector2 AvoidCollision(Collider2D obstacle, Vector2 direction, Vector2 position, float speed, float avoidForce)
	{
		Vector2 A = v2_zero;
		if (obstacle != null)
		{
			var closestPoint = (Vector2)obstacle.bounds.ClosestPoint(position);
			// Inside the bounds the closest point is the position itself, so the centre is fled.
			if (closestPoint == position)
				closestPoint = obstacle.bounds.center;
			A = Flee(direction, closestPoint, position, speed);
			// Inverse is better
			A /= (closestPoint - position).sqrMagnitude;
			A *= avoidForce;
		}

		return A;
	}
	//--------------------------------------------------

	// Set Angle in radians with Vector
	public static Vector2 SetAngle(Vector2 vec, float value)
	{
		// Keeps the vector's length and replaces only its angle.
		var len = vec.magnitude;
		vec.x = Mathf.Cos(value) * len;
		vec.y = Mathf.Sin(value) * len;
		return vec;
	}

	// Run away from border line
	public static Vector2 RunAwayFromBorder(Vector2 direction, Vector2 position, float speed, float avoidForce)
	{
		Vector2 A = v2_zero;

		// The map is a square of this side length centred on the origin, e.g. a size of 100 spans
		// -50 to 50 on both axes.
		var SQUARE_MAP_SIZE = GameManager.Instance.CurrentAreaSize;

		var mapArea = new Rect(-SQUARE_MAP_SIZE / 2, -SQUARE_MAP_SIZE / 2, SQUARE_MAP_SIZE, SQUARE_MAP_SIZE);
		// If Is Out Of Map
		if (!mapArea.Contains(position))
		{
			A = SeekTheCenterOfTheMap(direction, position, speed);

			// Inverse is better
			A /= DistancePointToRectangle(position, mapArea);
			A *= avoidForce;
		}

		return A;
	}

	/// <summary>
	/// Returns 0 inside the rect. Beside an edge it returns the straight distance to it, and past a
	/// corner the distance to that corner.
	/// </summary>
	public static float DistancePointToRectangle(Vector2 point, Rect rect)
	{
		if (point.x < rect.xMin)
		{
			if (point.y < rect.yMin)
			{ // point is out of the rectangle.
				return (point - new Vector2(rect.xMin, rect.yMin)).magnitude;
			}
			else if (point.y > rect.yMax)
			{ // point is out of the rectangle.
				return (point - new Vector2(rect.xMin, rect.yMax)).magnitude;
			}
			else
			{
				return rect.xMin - point.x;
			}
		}
		else if (point.x > rect.xMax)
		{
			if (point.y < rect.yMin)
			{ // point is out of the rectangle.
				return (point - new Vector2(rect.xMax, rect.yMin)).magnitude;
			}
			else if (point.y > rect.yMax)
			{ // point is out of the rectangle.
				return (point - new Vector2(rect.xMax, rect.yMax)).magnitude;
			}
			else
			{
				return point.x - rect.xMax;
			}
		}
		else
		{ // point.x is beetween rect.xMin and rect.xMax.
			if (point.y < rect.yMin)
			{
				return rect.yMin - point.y;
			}
			else if (point.y > rect.yMax)
			{
				return point.y - rect.yMax;
			}
			else
			{
				return 0;
			}
		}
	}
}
