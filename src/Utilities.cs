using System;
using System.Globalization;
using UnityEngine;

public static class Utilities
{
	//---- Static variables ----/
	public static readonly Vector2 v2_zero = Vector2.zero;
	public static readonly Vector3 v3_zero = Vector3.zero;
	public static readonly Vector2 v2_one = Vector2.one;
	public static readonly Vector3 v3_one = Vector3.one;

	//-------------------------/

	public static float DegFromVector2(Vector2 p_vector2)
	{
		// The result is shifted into 0 to 360, so (0,-1) gives 270.
		float degree = Mathf.Atan2(p_vector2.y, p_vector2.x) * Mathf.Rad2Deg;
		if (degree < 0)
			degree += 360f;
		return degree;
	}

	/// <summary>
	/// Reads a date stored in the invariant round-trip form ("o"); one stored before in the
	/// culture's form is read with the current culture, as it was written.
	/// </summary>
	public static DateTime ParseDate(string date)
	{
		DateTime parsed;
		return DateTime.TryParseExact(date, "o", CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind, out parsed) ? parsed : Convert.ToDateTime(date);
	}

	public static Vector2 DegtoVector2(float angle)
	{
		return new Vector2(Mathf.Cos(Mathf.Deg2Rad * angle), Mathf.Sin(Mathf.Deg2Rad * angle));
	}

	public static Vector2 Rotate(this Vector2 rotationVector, float degrees)
	{
		float sin = Mathf.Sin(degrees * Mathf.Deg2Rad);
		float cos = Mathf.Cos(degrees * Mathf.Deg2Rad);
		float tx = rotationVector.x;
		float ty = rotationVector.y;
		rotationVector.x = (cos * tx) - (sin * ty);
		rotationVector.y = (sin * tx) + (cos * ty);
		return rotationVector;
	}

	//An expansion from the bearing formula
	public static float Angle(Vector2 vec1, Vector2 vec2)
	{
		// Bearing from vec1 toward vec2 in 0 to 360, since subtracting 180 flips the direction;
		// vec1 (0,0) and vec2 (1,0) give 0.
		float angle = Mathf.Atan2(vec1.y - vec2.y, vec1.x - vec2.x) * Mathf.Rad2Deg - 180f;
		
		// Fix for resulting angles being negative instead of between 0-360
		if (angle < 0f)
			angle += 360f;
		
		return angle;
	}

	/// <summary>
	/// True when targetAngle lies within angleRange centred on angle, in whole degrees, allowing
	/// for wrap at 0/360.
	/// </summary>
	public static bool IsInAngleRange(int angle, int targetAngle, float angleRange)
	{
		int rangeStart = (int)(angle - (angleRange / 2.0f));
		int rangeEnd = (int)(angle + (angleRange / 2.0f));
		if (rangeStart < 0) rangeStart += 360;
		if (rangeEnd >= 360) rangeEnd -= 360;

		if (angleRange < 180)
		{
			// A span wider than angleRange means the window crossed 0, so it is the union of two
			// sides rather than one interval.
			if (Mathf.Abs(rangeEnd - rangeStart) > angleRange)
				return (targetAngle <= rangeEnd || targetAngle >= rangeStart);
			else
				return (targetAngle <= rangeEnd && targetAngle >= rangeStart);
		}
		else
		{
			// Ranges of 180 or more are tested as the complement: outside the opposite window of
			// width 360 - angleRange.
			float oppositeAngle = angle - 180;
			oppositeAngle = oppositeAngle < 0 ? 360f + oppositeAngle : oppositeAngle;
						
			return !(IsInAngleRange((int)oppositeAngle, targetAngle, 360.0f - angleRange));
		}
	}

	//This clamps the Vector2 to the nearest edge of the Axis Alligned Bounding Box
	public static Vector2 ClosestPointofRect(Vector2 point, Rect rect)
	{
		// Signed distances to the nearer vertical and horizontal edges; only the smaller one is
		// applied, so the point moves straight to its closest edge.
		float minDistX = MinXDistance(point, rect);
		float minDistY = MinYDistance(point, rect);
		if (Mathf.Abs(minDistX) > Mathf.Abs(minDistY))
			minDistX = 0;
		else
			minDistY = 0;

		return new Vector2(point.x + minDistX, point.y + minDistY);
	}

	private static float MinXDistance(Vector2 point, Rect rect)
	{
		if (point.x < rect.center.x)
			return rect.left - point.x;
		if (point.x > rect.center.x)
			return rect.right - point.x;
		return 0;
	}

	private static float MinYDistance(Vector2 point, Rect rect)
	{
		// rect.bottom/top follow Rect's yMax/yMin convention, so a point above the centre is
		// pushed to the y-maximum edge.
		if (rect.center.y < point.y)
			return rect.bottom - point.y;
		if (rect.center.y > point.y)
			return rect.top - point.y;
		return 0;
	}
}
