/*
 * Geometry queries on Unity vectors: distance from a point to a segment or a triangle, a
 * sphere-versus-segment test and a ray-versus-triangle test. The segment queries all build on the
 * squared segment distance. TriangleDistance falls back to NearestPointDistance over the
 * triangle's edges whenever the point's projection lands outside the triangle. All methods are
 * static and share no state.
 */
using UnityEngine;

public static class MathHelper
{
	/// <summary>
	/// Hit result: the hit point is origin + t * direction, and u and v are the weights of v1 and
	/// v2.
	/// </summary>
	public struct TriangleIntersectReturns
	{
		public float t;
		public float u;
		public float v;
	}

	/// <summary>
	/// Compares squared values, so no square root is taken; a segment that just touches the sphere
	/// counts as a hit.
	/// </summary>
	public static bool ShpereVsLineSegmentIntersect(Vector3 shpere_center, float shpere_redius, Vector3 line_segment_start, Vector3 line_segment_end)
	{
		return LineSegmentSqrDistance(shpere_center, line_segment_start, line_segment_end) <= shpere_redius * shpere_redius;
	}

	public static float LineSegmentDistance(Vector3 point, Vector3 line_segment_start, Vector3 line_segment_end)
	{
		return Mathf.Sqrt(LineSegmentSqrDistance(point, line_segment_start, line_segment_end));
	}

	/// <summary>
	/// Example: A=(0,0,0), B=(2,0,0), P=(1,1,0) gives projection 2 and lengthSqr 4, so the result
	/// is 2 - 4/4 = 1. A zero-length segment gives projection 0 and returns the distance to A
	/// without dividing.
	/// </summary>
	public static float LineSegmentSqrDistance(Vector3 point, Vector3 line_segment_start, Vector3 line_segment_end)
	{
		var vAB = line_segment_end - line_segment_start;
		var vAP = point - line_segment_start;
		float projection = Vector3.Dot(vAB, vAP);
		// projection is |AB| times P's signed length along AB, so it is compared with the squared
		// length rather than with 1.
		if (projection <= 0.0f)
		{
			return vAP.sqrMagnitude;
		}
		float lengthSqr = vAB.sqrMagnitude;
		if (projection > lengthSqr)
		{
			return (point - line_segment_end).sqrMagnitude;
		}
		return vAP.sqrMagnitude - projection * projection / lengthSqr;
	}

	public static bool TriangleIntersect(Ray ray, Vector3 v0, Vector3 v1, Vector3 v2, out TriangleIntersectReturns returns)
	{
		return TriangleIntersect(ray.origin, ray.direction, v0, v1, v2, out returns);
	}

	/// <summary>
	/// u and v are compared with det itself, so det is divided only after a hit. The sign branches
	/// keep the comparisons right for either winding, so both faces count. t is not checked, so a
	/// triangle behind origin returns true with a negative t.
	/// </summary>
	public static bool TriangleIntersect(Vector3 origin, Vector3 direction, Vector3 v0, Vector3 v1, Vector3 v2, out TriangleIntersectReturns returns)
	{
		returns = new TriangleIntersectReturns();
		var e1 = v1 - v0;
		var e2 = v2 - v0;
		var p = Vector3.Cross(direction, e2);
		var det = Vector3.Dot(e1, p);
		Vector3 t, q;
		float u, v;
		// A det this close to zero means the ray runs parallel to the triangle's plane.
		if (det > 1.1754944e-38f)
		{
			t = origin - v0;
			u = Vector3.Dot(t, p);
			if (u < 0.0f || u > det)
			{
				return false;
			}
			else
			{
				q = Vector3.Cross(t, e1);
				v = Vector3.Dot(direction, q);
				if (v < 0.0f || u + v > det)
				{
					return false;
				}
			}
		}
		else if (det < -1.1754944e-38f)
		{
			t = origin - v0;
			u = Vector3.Dot(t, p);
			if (u > 0.0f || u < det)
			{
				return false;
			}
			else
			{
				q = Vector3.Cross(t, e1);
				v = Vector3.Dot(direction, q);
				if (v > 0.0f || u + v < det)
				{
					return false;
				}
			}
		}
		else
		{
			return false;
		}

		var invDet = 1.0f / det;
		var tt = Vector3.Dot(e2, q);
		returns.t = tt * invDet;
		returns.u = u * invDet;
		returns.v = v * invDet;
		return true;
	}

	/// <summary>
	/// Casts a ray from point along the unit normal with the same steps as TriangleIntersect. On a
	/// hit, the absolute ray parameter is the distance to the plane, and direction is the normal
	/// flipped to point from point toward the triangle.
	/// </summary>
	public static float TriangleDistance(Vector3 point, Vector3 v0, Vector3 v1, Vector3 v2, out Vector3 direction)
	{
		var e1 = v1 - v0;
		var e2 = v2 - v0;
		var p = Vector3.Cross(e1, e2);
		p.Normalize();
		var q = Vector3.Cross(p, e2);
		var det = Vector3.Dot(e1, q);
		Vector3 t, eT;
		float u, v;
		if (det > 1.1754944e-38f)
		{
			t = point - v0;
			u = Vector3.Dot(t, q);
			if (u < 0.0f || u > det)
			{
				return NearestPointDistance(point, out direction, v0, v1, v2);
			}
			else
			{
				eT = Vector3.Cross(t, e1);
				v = Vector3.Dot(p, eT);
				if (v < 0.0f || u + v > det)
				{
					return NearestPointDistance(point, out direction, v0, v1, v2);
				}
			}
		}
		else if (det < -1.1754944e-38f)
		{
			t = point - v0;
			u = Vector3.Dot(t, q);
			if (u > 0.0f || u < det)
			{
				return NearestPointDistance(point, out direction, v0, v1, v2);
			}
			else
			{
				eT = Vector3.Cross(t, e1);
				v = Vector3.Dot(p, eT);
				if (v > 0.0f || u + v < det)
				{
					return NearestPointDistance(point, out direction, v0, v1, v2);
				}
			}
		}
		else
		{
			return NearestPointDistance(point, out direction, v0, v1, v2);
		}

		var tt = Vector3.Dot(e2, eT) / det;
		if (tt >= 0.0f)
		{
			direction = p;
		}
		else
		{
			tt = -tt;
			direction = -p;
		}
		return tt;
	}

	/// <summary>
	/// Treats points as a closed polygon: i runs up to Length, so the modulo adds the edge from the
	/// last point back to the first. Max keeps zero-length edges from dividing by zero. direction
	/// is the unit vector from point to the nearest point found.
	/// </summary>
	public static float NearestPointDistance(Vector3 point, out Vector3 direction, params Vector3[] points)
	{
		var nearest_dir = points[0] - point;
		var nearest = nearest_dir.sqrMagnitude;
		for (var i = 1; i <= points.Length; ++i)
		{
			var edge = points[i % points.Length] - points[i - 1];
			var dir = points[i - 1] + edge * Mathf.Clamp01(Vector3.Dot(point - points[i - 1], edge) / Mathf.Max(edge.sqrMagnitude, 1.1754944e-38f)) - point;
			var distance = dir.sqrMagnitude;
			if (distance < nearest)
			{
				nearest_dir = dir;
				nearest = distance;
			}
		}
		nearest = Mathf.Sqrt(nearest);
		direction = nearest_dir / nearest;
		return nearest;
	}
}
