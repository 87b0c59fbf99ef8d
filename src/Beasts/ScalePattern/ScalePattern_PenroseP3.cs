/*
 * Fills the generator's soft outline with a Penrose P3 tiling of fat (36°/144°) and skinny
 * (72°/108°) rhombs and returns each rhomb as a four-point outline. GenerateOutlines places a
 * random first rhomb at the origin, then repeatedly takes a queued corner inside the outline and
 * attaches rhombs along its open edge until the angles around it close. Edges pair male with
 * female of the same letter, and corners are shared by rounded position. A pass that leaves a
 * corner unclosable is discarded and rerun, up to 50 times.
 */
using BeastBreaker.Arenas;
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;
using Vo;

namespace BeastBreaker.Beasts.ScalePattern
{
	public class ScalePattern_PenroseP3 : ScalePattern
	{
		/// <summary>
		/// Rhombs are built with this side length; resultScale converts internal units to output
		/// units.
		/// </summary>
		private const float kSideLength = 100.0f;

		/// <summary>
		/// An edge may only meet the opposite gender of the same letter; None is the no-match
		/// result.
		/// </summary>
		public enum SideId
		{
			None,
			A_Male,
			A_Female,
			B_Male,
			B_Female,
		}

		[Range(0, 20)] public int showCorner = 0;
		[Range(-180.0f, 180.0f)] public float testAngle = 0.0f;

		#region Shape Definition
		/// <summary>
		/// ids[i] labels edge i, and angles[i] is the turn taken after walking it; each set of four
		/// turns sums to 360, which closes the rhomb.
		/// </summary>
		public class ShapeDef
		{
			public SideId[] ids { get; private set; }
			public float[] angles { get; private set; }

			public ShapeDef(SideId[] ids, float[] angles)
			{
				this.ids = ids;
				this.angles = angles;
			}
		}

		private float sideScale;
		/// <summary>
		/// Example: sideScale 0.5 gives 0.005, so an internal corner at (100, 0) is output at (0.5,
		/// 0).
		/// </summary>
		private float resultScale => sideScale / kSideLength;

		private List<Shape> shapes = new List<Shape>();
		private Dictionary<int, Corner> cornerDict = new Dictionary<int, Corner>();
		private List<Corner> pendingCorners = new List<Corner>();
		private Vector2 origin;
		private List<Vector2> outline;

		const int kIntScale = 10000;

		/// <summary>
		/// Prefers the first queued corner that has lines and an open gap under 90°, otherwise
		/// takes the first queued; it is only called while the queue is non-empty. Any corner with
		/// lines has both pending lines, since AddShape attaches them in pairs.
		/// </summary>
		Corner GetNextPendingCorner()
		{
			foreach (var corner in pendingCorners)
			{
				if (corner.hasLines && corner.IsAcute())
					return corner;
			}

			return pendingCorners[0];
		}

		/// <summary>
		/// Walks four edges from position, reusing or creating the Corner at each vertex;
		/// startIndex picks which definition edge comes first. If IsValidNewAngle rejects any edge
		/// at either end, nothing is attached and null is returned, but corners created on the way
		/// stay queued; GenerateOutlines later drops those without lines.
		/// </summary>
		Shape AddShape(Vector2 position, float angle, ShapeDef shapeDef, int startIndex = 0)
		{
			var newShape = new Shape(4, position, angle);
			Vector2 pos = position;
			float ang = angle;
			var newCorners = new Corner[4];
			bool isValid = true;

			for (int i = 0; i < 4; ++i)
			{
				// Create Corners
				int index = (i + startIndex).Wrap(0, 4);
				int cornerHash = Corner.GetHashCode(pos);
				Corner corner;
				if (!cornerDict.ContainsKey(cornerHash))
				{
					corner = new Corner(pos);
					cornerDict[cornerHash] = corner;
					// Only corners inside the outline are queued, so growth stops at the border,
					// though rhombs placed there may reach past it.
					if (IsContained(pos))
						pendingCorners.Add(corner);
				}
				else
				{
					corner = cornerDict[cornerHash];
				}

				newCorners[index] = corner;
				// With fat turns from 0°, the edges head 0°, 36°, 180° and 216°.
				pos += VoHelp2D.GetVector(ang, kSideLength);
				ang += shapeDef.angles[index];
			}

			// Generate Lines
			for (int i = 0; i < 4; ++i)
			{
				int index = (i + startIndex).Wrap(0, 4);
				Line newLine = new Line();
				newLine.shape = newShape;
				newLine.id = shapeDef.ids[index];
				newLine.cornerA = newCorners[index];
				newLine.cornerB = newCorners[(index + 1).Wrap(0, 4)];

				if (!newLine.cornerA.IsValidNewAngle(newLine.GetRelativeAngle(newLine.cornerA)))
					isValid = false;
				else if (!newLine.cornerB.IsValidNewAngle(newLine.GetRelativeAngle(newLine.cornerB)))
					isValid = false;

				newShape.lines[index] = newLine;
			}

			// If valid assign to corners
			if (isValid)
			{
				// Incoming edges are attached first, then outgoing ones, so each corner receives
				// this rhomb's two edges at it as one consecutive pair, as Corner.AddLine expects.
				for (int i = 0; i < 4; ++i)
				{
					int index = (i + startIndex).Wrap(0, 4);
					var newLine = newShape.lines[index];
					newLine.cornerB.AddLine(newLine);
				}

				for (int i = 0; i < 4; ++i)
				{
					int index = (i + startIndex).Wrap(0, 4);
					var newLine = newShape.lines[index];
					newLine.cornerA.AddLine(newLine);
				}

				return newShape;
			}
			else
			{
				return null;
			}
		}

		/// <summary>
		/// Finds the first definition edge matching attachToLine's label and walks from
		/// attachToLine.cornerB back along it, so the new rhomb's first edge lies on the existing
		/// one. Example: an A_Male edge needs A_Female, which is index 1 of the fat definition.
		/// </summary>
		Shape AddShape(Line attachToLine, ShapeDef shapeDef)
		{
			var matchingId = GetMatchingSide(attachToLine.id);
			int startingIndex = -1;
			for (int i = 0; i < shapeDef.ids.Length; ++i)
			{
				if (shapeDef.ids[i] == matchingId)
				{
					startingIndex = i;
					break;
				}
			}

			return AddShape(attachToLine.cornerB.position, attachToLine.GetRelativeAngle(attachToLine.cornerB), shapeDef, startingIndex);
		}

		void SolveCorner(Corner corner, ShapeDef shapeDef)
		{
			SolveCorner(corner, new ShapeDef[] { shapeDef });
		}

		/// <summary>
		/// Adds shapes onto the corner's first open line until the corner closes, with at most 20
		/// additions. Tries one option and then the other, if there is another.
		/// </summary>
		void SolveCorner(Corner corner, ShapeDef[] optionsList)
		{
			int attempts = 0;
			while (!corner.isSolved && attempts < 20)
			{
				// pendingLine1 borders the corner's open gap and moves as rhombs are added.
				Line line = corner.pendingLine1;
				ShapeDef[] options = optionsList.ShuffleList();
				Shape newShape = AddShape(line, options[0]);
				if (newShape == null && options.Length > 1)
					newShape = AddShape(line, options[1]);

				if (newShape == null)
				{
					break;
				}
				else
				{
					shapes.Add(newShape);
				}

				attempts++;
			}

			// Also logged when the 20th addition is the one that closes the corner.
			if (attempts >= 20)
				Debug.LogWarning("Failed to solve");
		}
		#endregion

		#region Utility
		bool IsContained(Vector2 position)
		{
			return VoHelp2D.IsPointInPolygon(position * resultScale, outline);
		}

		bool IsMatch(SideId id1, SideId id2)
		{
			return id2 == GetMatchingSide(id1);
		}

		SideId GetMatchingSide(SideId id)
		{
			switch (id)
			{
				case SideId.A_Male:
					return SideId.A_Female;
				case SideId.A_Female:
					return SideId.A_Male;
				case SideId.B_Male:
					return SideId.B_Female;
				case SideId.B_Female:
					return SideId.B_Male;
			}

			return SideId.None;
		}

		/// <summary>
		/// pendingLine1 and pendingLine2 are the outermost edges at this vertex so far, bounding
		/// its open gap; isSolved means rhombs now surround it fully.
		/// </summary>
		private class Corner
		{
			public Vector2 position { get; private set; }
			private bool waitingForPair = false;

			public bool isSolved { get; private set; }
			public Line pendingLine1 { get; private set; }
			public Line pendingLine2 { get; private set; }
			public List<Line> lines { get; private set; }

			public bool hasLines => lines.Count > 0;

			public Corner(Vector2 position)
			{
				this.position = position;
				lines = new List<Line>();
				isSolved = false;
			}

			/// <summary>
			/// Lines come in pairs: a rhomb's two edges at this vertex. The first pair sets both
			/// pending lines. After that, a pending line that shares endpoints with one edge of the
			/// pair is replaced by the pair's other edge. If both pending lines become the pair
			/// itself, the last gap is filled and the corner is solved.
			/// </summary>
			public void AddLine(Line newLine)
			{
				if (isSolved)
					Debug.LogError($"Adding {newLine} to solved corner {this}");

				if (!waitingForPair)
				{
					waitingForPair = true;
				}
				else
				{
					var oldLine = lines[lines.Count - 1];
					if (pendingLine1 == null && pendingLine2 == null)
					{
						pendingLine1 = oldLine;
						pendingLine2 = newLine;
					}
					else
					{
						if (pendingLine1.DoesMatch(newLine)) pendingLine1 = oldLine;
						else if (pendingLine1.DoesMatch(oldLine)) pendingLine1 = newLine;

						if (pendingLine2.DoesMatch(newLine)) pendingLine2 = oldLine;
						else if (pendingLine2.DoesMatch(oldLine)) pendingLine2 = newLine;

						if (pendingLine1 == newLine && pendingLine2 == oldLine)
						{
							isSolved = true;
						}
						else if (pendingLine1 == oldLine && pendingLine2 == newLine)
						{
							isSolved = true;
						}
					}
					waitingForPair = false;
				}

				lines.Add(newLine);
			}

			/// <summary>
			/// Rejects a direction strictly between pendingLine2's and pendingLine1's angles, in
			/// whole degrees, with A lifted by 360 when smaller; the direction is tested as is and
			/// plus 360. Example: A 30 and B 300 make A 390; -30 fails as 330, while 40 passes.
			/// </summary>
			public bool IsValidNewAngle(float angle)
			{
				if (isSolved) return false;
				if (pendingLine1 == null || pendingLine2 == null) return true;

				int delAngle = Mathf.RoundToInt(angle);

				int pendingAngleA = Mathf.RoundToInt(pendingLine1.GetRelativeAngle(this));
				int pendingAngleB = Mathf.RoundToInt(pendingLine2.GetRelativeAngle(this));
				if (pendingAngleA < pendingAngleB) pendingAngleA += 360;

				// Test when current angle is negative
				if (delAngle > pendingAngleB && delAngle < pendingAngleA) return false;

				// Test when current angle is positive
				delAngle += 360;
				if (delAngle > pendingAngleB && delAngle < pendingAngleA) return false;

				return true;
			}

			/// <summary>
			/// Measures the gap from pendingLine1 to pendingLine2, adding 360 to the second when it
			/// is smaller: 350 and 20 give 30, so the gap is acute.
			/// </summary>
			public bool IsAcute()
			{
				float a = pendingLine1.GetRelativeAngle(this);
				float b = pendingLine2.GetRelativeAngle(this);
				if (b < a) b += 360.0f;

				return (b - a) < 90.0f;
			}

			public void DrawGizmos(Transform transform)
			{
				Gizmos.color = isSolved ? Color.blue : Color.yellow;
				Gizmos.DrawWireSphere(transform.TransformPoint(position), 10.0f);

				if (!isSolved && pendingLine1 != null && pendingLine2 != null)
				{
					Gizmos.color = Color.white;
					Gizmos.color = Color.black;
				}
			}

			public override string ToString()
			{
				return $"({Mathf.RoundToInt(position.x)}, {Mathf.RoundToInt(position.y)} / {GetHashCode()})";
			}

			public override int GetHashCode()
			{
				return GetHashCode(position);
			}

			/// <summary>
			/// Rounding to thousandths lets float drift along different edge paths still land a
			/// shared vertex on one key.
			/// </summary>
			static public int GetHashCode(Vector2 position)
			{
				return Tuple.Create(Mathf.RoundToInt((position.x) * 1000.0f) + 1073741824.0f, Mathf.RoundToInt((position.y) * 1000.0f) + 1073741824.0f).GetHashCode();
			}
		}

		private class Line
		{
			public SideId id;
			public Corner cornerA;
			public Corner cornerB;
			public Shape shape;

			public float angle => VoHelp2D.GetAngle(cornerB.position - cornerA.position);

			public bool DoesMatch(Line otherLine)
			{
				return (cornerA == otherLine.cornerA && cornerB == otherLine.cornerB) || (cornerA == otherLine.cornerB && cornerB == otherLine.cornerA);
			}

			/// <summary>
			/// Returns the direction away from the given corner: the line's angle from cornerA,
			/// reversed by 180 from cornerB. Any other corner logs an error and yields 0.
			/// </summary>
			public float GetRelativeAngle(Corner corner)
			{
				if (corner == cornerA)
				{
					return angle;
				}
				else if (corner == cornerB)
				{
					return (angle + 180.0f).WrapAngle();
				}

				Debug.LogError($"Corner {corner} is not part of line {this}");
				return 0.0f;
			}

			public override string ToString()
			{
				return $"Line[{cornerA}<->{cornerB} {angle}°]";
			}

			public void DrawGizmos(Transform transform, Vector2 shapeCenter)
			{
				Color[] idColors = new Color[] { Color.black, Color.Lerp(Color.red, Color.white, 0.75f), Color.Lerp(Color.red, Color.black, 0.0f), Color.Lerp(Color.green, Color.white, 0.75f), Color.Lerp(Color.green, Color.black, 0.0f) };
				Gizmos.color = idColors[(int)id];
				Gizmos.DrawLine(transform.TransformPoint(Vector2.Lerp(cornerA.position, shapeCenter, 0.05f)), transform.TransformPoint(Vector2.Lerp(cornerB.position, shapeCenter, 0.05f)));
			}
		}

		private class Shape
		{
			public Vector2 position;
			public float angle;
			public Line[] lines;
			public Shape[] attachedShapes;

			public Shape(int numSides, Vector2 position, float angle)
			{
				this.position = position;
				this.angle = angle;
				lines = new Line[numSides];
				attachedShapes = new Shape[numSides];
			}

			public void DrawGizmos(Transform transform)
			{
				Vector2 shapeCenter = Vector2.zero;
				float count = 0.0f;
				foreach (var line in lines)
				{
					shapeCenter += line.cornerA.position;
					shapeCenter += line.cornerB.position;
					count += 2.0f;
				}
				shapeCenter /= count;

				foreach (var line in lines)
					line.DrawGizmos(transform, shapeCenter);
			}

			public List<Vector2> GetOutline(float scale)
			{
				var outline = new List<Vector2>();
				foreach (var line in lines)
					outline.Add(line.cornerA.position * scale);

				return outline;
			}
		}
		#endregion

		/// <summary>
		/// sideScale is set first because resultScale, used to convert origin, depends on it.
		/// Example: origin (1, 2) with resultScale 0.005 becomes (200, 400).
		/// </summary>
		public override List<List<Vector2>> GenerateOutlines(ScalePatternGenerator generator)
		{
			sideScale = generator.p3SideScale;
			origin = generator.origin / resultScale;
			outline = new List<Vector2>(generator.softOutline.points);

			if (!IsContained(origin))
			{
				Debug.LogError($"Origin ({origin}) is not contained in outline");
				return new List<List<Vector2>>();
			}

			// Define Shapes
			ShapeDef fatShape = new ShapeDef(new SideId[] { SideId.A_Male, SideId.A_Female, SideId.B_Female, SideId.B_Male }, new float[] { 36.0f, 144.0f, 36.0f, 144.0f });
			ShapeDef skinnyShape = new ShapeDef(new SideId[] { SideId.A_Female, SideId.B_Female, SideId.B_Male, SideId.A_Male }, new float[] { 72.0f, 108.0f, 72.0f, 108.0f });
			var shapeDefAll = new ShapeDef[] { fatShape, skinnyShape };
			bool hasPendingCorner = false;

			int failures = 0;
			do
			{
				shapes = new List<Shape>();
				cornerDict = new Dictionary<int, Corner>();
				pendingCorners = new List<Corner>();

				hasPendingCorner = false;

				// The first rhomb's type is random, and the first queued corner is closed using
				// that type only.
				var shapeDef_1st = UnityEngine.Random.value < 0.5f ? fatShape : skinnyShape;

				Vector2 firstPosition = new Vector2(Mathf.Floor(origin.x), Mathf.Floor(origin.y));
				var newShape = AddShape(firstPosition, generator.angle, shapeDef_1st);
				shapes.Add(newShape);

				int attempts = 0;
				hasPendingCorner = false;

				while (pendingCorners.Count > 0 && attempts < kIntScale)
				{
					var corner = GetNextPendingCorner();
					if (corner.hasLines)
					{
						// Fill open Areas
						if (attempts == 0)
							SolveCorner(corner, shapeDef_1st);
						else
							SolveCorner(corner, shapeDefAll);

						// One unclosable corner abandons the pass, and the outer loop starts
						// afresh with cleared collections.
						if (!corner.isSolved)
						{
							hasPendingCorner = true;
							break;
						}
					}
					else
					{
						// Lineless corners come from rejected AddShape calls and are dropped from
						// the dictionary too.
						cornerDict.Remove(corner.GetHashCode());
					}
					pendingCorners.Remove(corner);
					attempts++;
				}

				// Hitting the visit cap also ends the retries; the rhombs built so far are
				// returned.
				if (attempts >= kIntScale)
				{
					Debug.LogError("Infinite Loop");
					break;
				}

				// Each pass counts as one failure; if the 50th still leaves a corner pending, all
				// shapes are dropped and an empty list is returned.
				failures++;
			} while (hasPendingCorner && failures < 50);

			if (hasPendingCorner)
			{
				shapes.Clear();
				Debug.LogError("Too many failures");
			}

			var outlines = new List<List<Vector2>>();
			foreach (var shape in shapes)
				outlines.Add(shape.GetOutline(resultScale));
			return outlines;
		}
	}

}
