/*
 * Defines a rectangular play area centred on the world origin and answers which region a point
 * falls in. SetArenaSize stores the width, derives the height from Constants.ARENA_ASPECT_RATIO,
 * moves and resizes the four wall colliders to enclose that rectangle, then raises onArenaSetup.
 * The bound properties read size every time, so they only describe the arena after SetArenaSize
 * has run. GetArenaDimensions gives the same width and height from a size alone.
 */
using System;
using UnityEngine;

namespace BeastBreaker.Arenas;

public class Arena : MonoBehaviour
{
	[Header("Collision")]
	public BoxCollider2D topWall;

	public BoxCollider2D bottomWall;

	public BoxCollider2D leftWall;

	public BoxCollider2D rightWall;

	public event Action onArenaSetup;

	public float size { get; private set; }

	public float width => size;

	public float height => size / Constants.ARENA_ASPECT_RATIO;

	public float left => -width / 2f;

	public float right => width / 2f;

	public float top => height / 2f;

	public float bottom => -height / 2f;

	public void SetArenaSize(float size)
	{
		this.size = size;
		// Each wall sits just outside the rectangle and is longer than its side by twice the
		// thickness, so the corners overlap. With size 20 the top wall is centred at y = top + 500
		// and is 2020 units wide.
		float wallThickness = 1000f;
		topWall.transform.position = new Vector2(0f, top + wallThickness / 2f);
		topWall.size = new Vector2(width + 2f * wallThickness, wallThickness);
		bottomWall.transform.position = new Vector2(0f, bottom - wallThickness / 2f);
		bottomWall.size = new Vector2(width + 2f * wallThickness, wallThickness);
		leftWall.transform.position = new Vector2(left - wallThickness / 2f, 0f);
		leftWall.size = new Vector2(wallThickness, height + 2f * wallThickness);
		rightWall.transform.position = new Vector2(right + wallThickness / 2f, 0f);
		rightWall.size = new Vector2(wallThickness, height + 2f * wallThickness);
		// Raised after all walls are placed, so handlers see the final bounds.
		this.onArenaSetup?.Invoke();
	}

	public bool IsPointInArea(Vector3 point, ArenaArea area)
	{
		switch (area)
		{
		case ArenaArea.Anywhere:
			return true;
		case ArenaArea.InBounds:
			// Points on the border count as in bounds, and OutOfBounds is the exact negation, so
			// every point is in exactly one of the two.
			if (left <= point.x && point.x <= right && bottom <= point.y)
			{
				return point.y <= top;
			}
			return false;
		case ArenaArea.OutOfBounds:
			if (!(left > point.x) && !(point.x > right) && !(bottom > point.y))
			{
				return point.y > top;
			}
			return true;
		case ArenaArea.CenterOfArena:
			// The centre region is the arena scaled by ARENA_CENTER_RATIO about the origin, and
			// EdgeOfArena is its negation.
			if (-width * Constants.ARENA_CENTER_RATIO / 2f <= point.x && point.x <= width * Constants.ARENA_CENTER_RATIO / 2f && -height * Constants.ARENA_CENTER_RATIO / 2f <= point.y)
			{
				return point.y <= height * Constants.ARENA_CENTER_RATIO / 2f;
			}
			return false;
		case ArenaArea.EdgeOfArena:
			if (!(-width * Constants.ARENA_CENTER_RATIO / 2f > point.x) && !(point.x > width * Constants.ARENA_CENTER_RATIO / 2f) && !(-height * Constants.ARENA_CENTER_RATIO / 2f > point.y))
			{
				return point.y > height * Constants.ARENA_CENTER_RATIO / 2f;
			}
			return true;
		// The triangles split the arena along its diagonals. The diagonal slope is height/width =
		// 1/ARENA_ASPECT_RATIO, so y times the ratio is compared with x. Points on a diagonal and
		// the origin go to North or South (<=), never to East or West (<).
		case ArenaArea.NorthTriangle:
			if (point.y >= 0f)
			{
				return Mathf.Abs(point.x) <= point.y * Constants.ARENA_ASPECT_RATIO;
			}
			return false;
		case ArenaArea.EastTriangle:
			if (point.x >= 0f)
			{
				return Mathf.Abs(point.y) * Constants.ARENA_ASPECT_RATIO < point.x;
			}
			return false;
		case ArenaArea.SouthTriangle:
			if (point.y < 0f)
			{
				return Mathf.Abs(point.x) <= -point.y * Constants.ARENA_ASPECT_RATIO;
			}
			return false;
		case ArenaArea.WestTriangle:
			if (point.x < 0f)
			{
				return Mathf.Abs(point.y) * Constants.ARENA_ASPECT_RATIO < -point.x;
			}
			return false;
		// Quadrants are overlapping half-planes: a point with x >= 0 and y >= 0 is in both North
		// and East. The zero lines belong to North and East.
		case ArenaArea.NorthQuadrant:
			return point.y >= 0f;
		case ArenaArea.EastQuadrant:
			return point.x >= 0f;
		case ArenaArea.SouthQuadrant:
			return point.y < 0f;
		case ArenaArea.WestQuadrant:
			return point.x < 0f;
		default:
			return false;
		}
	}

	/// <summary>
	/// Gives bounds from a size without an Arena instance, as the background gizmo uses it.
	/// </summary>
	public static Vector2 GetArenaDimensions(float size)
	{
		return new Vector2(size, size / Constants.ARENA_ASPECT_RATIO);
	}
}
