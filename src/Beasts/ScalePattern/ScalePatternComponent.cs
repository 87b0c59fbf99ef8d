/*
 * Builds a preview of scale meshes that cover a polygon area. GenerateShapes picks one enabled
 * pattern and asks it for outlines based on this component's settings. It optionally clips those
 * outlines to the hard outline, drops small pieces, then offsets each outline inward and outward.
 * Every surviving shape becomes a child object holding an inner mesh, an outer mesh and a
 * collider, all placed relative to the inner outline's center. The pattern used is kept so editor
 * gizmos can show its debug points.
 */
using ClipperLib;
using System.Collections.Generic;
using UnityEngine;
using Vo;

namespace BeastBreaker.Beasts.ScalePattern
{
    /// <summary>
    /// Holds one scale's polygon before and after offsetting; baseOutline is fixed at construction,
    /// while GenerateShapes fills in the inner and outer outlines.
    /// </summary>
    public class ScaleShape
    {
        public List<Vector2> innerOutline = new List<Vector2>();
        public List<Vector2> baseOutline { get; private set; }
        public List<Vector2> outerOutline = new List<Vector2>();
        public ScaleType type = ScaleType.Scale;

        public ScaleShape(List<Vector2> outline)
        {
            baseOutline = outline;
        }
    }

    public class ScalePatternGenerator : MonoBehaviour
    {
        // What do these need?
        // * A PolygonCollider2D acting as the area to cover
        // * A point of origin on that PolygonCollider2D
        // * Some settings, giving the base outline and size
        // * A method to run the generation that outputs a list of shapes

        [Header("General")]
        public Vector2 origin = Vector2.zero;
        /// <summary>
        /// Rotation in degrees passed to the patterns, which use it to orient cells and neighbor
        /// directions.
        /// </summary>
        [Range(-180, 180)]
        public float angle = 0;
        /// <summary>
        /// Offset distances for the inner and outer outlines: negative values shrink the base
        /// outline and positive values grow it, so the defaults put the outer outline four units
        /// beyond the inner one.
        /// </summary>
        public float innerExpand = -2;
        public float outerExpand = 2;
        /// <summary>
        /// Outlines whose area is below this, measured after hard-outline clipping, are discarded
        /// before any offsetting.
        /// </summary>
        public float minArea = 1500;
        /// <summary>
        /// Passed to ExpandShape together with round joins, so it sets how finely rounded corners
        /// are approximated.
        /// </summary>
        public float arcTolerance = 30;
        public bool showPatternGizmos;

        [Header("Pattern: Single")]
        public bool enableSingle = true;

        [Header("Pattern: Grid")]
        public bool enableGrid = false;
        [ShowIfBool("enableGrid")]
        public float gridCellWidth = 100;
        [ShowIfBool("enableGrid")]
        public float gridCellHeight = 100;
        [ShowIfBool("enableGrid")]
        public bool gridAlignToCorner;

        [Header("Pattern: Hex")]
        public bool enableHex = false;
        [ShowIfBool("enableHex")]
        public float hexRadius = 50;

        [Header("Pattern: Circles")]
        public bool enableCircles = false;
        [ShowIfBool("enableCircles")]
        public float circleRadius = 50;
        [ShowIfBool("enableCircles")]
        public float circleResolution = 30;

        [Header("Pattern: Penrose P3")]
        public bool enablePenroseP3 = false;
        [ShowIfBool("enablePenroseP3")]
        public float p3SideScale = 100;


        [Header("Pointers")]
        public PolygonCollider2D softOutline;
        public PolygonCollider2D hardOutline;
        public Material innerMaterial;
        public Material outerMaterial;
        public GameObject generatedPreview;
        private List<ScaleShape> shapes;

        /// <summary>
        /// Pattern from the most recent generation that got past the checks, kept only so
        /// OnDrawGizmos can call into it; early failures leave the previous one in place.
        /// </summary>
        private ScalePattern lastPattern;

        /// <summary>
        /// Editor context-menu entry; a successful run replaces any earlier preview object.
        /// </summary>
        [ContextMenu("Show Preview")]
        public void ShowPreview()
        {
            GenerateShapes();
        }

        /// <summary>
        /// Creates one fresh instance of each enabled pattern and returns one chosen by PickRandom,
        /// or null when none are enabled. Fresh instances mean debug points from earlier runs are
        /// not carried over.
        /// </summary>
        ScalePattern GetScalePattern()
        {
            List<ScalePattern> patterns = new List<ScalePattern>();
            if (enableSingle)
                patterns.Add(new ScalePattern_Single());
            if (enablePenroseP3)
                patterns.Add(new ScalePattern_PenroseP3());
            if (enableGrid)
                patterns.Add(new ScalePattern_Grid());
            if (enableHex)
                patterns.Add(new ScalePattern_Hex());
            if (enableCircles)
                patterns.Add(new ScalePattern_Circles());

            return patterns.Count > 0 ? patterns.PickRandom() : null;
        }

        void GenerateShapes()
        {
            ScalePattern scalePattern = GetScalePattern();
            if (scalePattern == null)
            {
                Debug.LogError("Generate Shape Failure: No available scale patterns");
                return;
            }

            if (softOutline == null)
            {
                Debug.LogError("Generate Shape Failure: Cannot generate shapes without soft outline");
                return;
            }

            // The old preview is removed only after both checks pass, so a failed run leaves it
            // intact. DestroyImmediate is needed because this runs from the editor context menu,
            // where deferred Destroy is not allowed in edit mode.
            if (generatedPreview != null)
                DestroyImmediate(generatedPreview);

            var outlines = scalePattern.GenerateOutlines(this);
            if (hardOutline != null)
            {
                var constraintPoints = new List<Vector2>(hardOutline.points);
                // Removing in place shifts the next outline into slot i, so i is decremented to
                // revisit that slot; a null clip result drops the outline entirely.
                for (int i = 0; i < outlines.Count; i++)
                {
                    var outline = outlines[i];
                    outline = outlines[i] = VoHelp2D.ClipShapeIntersect(outline, constraintPoints);
                    if (outline == null)
                    {
                        outlines.RemoveAt(i);
                        i--;
                    }
                }
            }

            shapes = new List<ScaleShape>();
            foreach (var outline in outlines)
            {
                ScaleShape shape = new ScaleShape(outline);
                // Area is checked on the clipped base outline first, so slivers left by clipping
                // never reach the offset step; with minArea 1500, a 30 by 40 remnant of area 1200
                // is skipped.
                if (VoHelp2D.GetArea(shape.baseOutline) < minArea)
                    continue;

                // A null from either offset skips the shape, so every stored shape has non-null
                // inner and outer outlines.
                shape.innerOutline = shape.baseOutline.ExpandShape(innerExpand, arcTolerance, JoinType.jtRound, EndType.etClosedPolygon);
                if (shape.innerOutline == null)
                {
                    continue;
                }
                shape.outerOutline = shape.baseOutline.ExpandShape(outerExpand, arcTolerance, JoinType.jtRound, EndType.etClosedPolygon);
                if (shape.outerOutline == null)
                {
                    continue;
                }
                shapes.Add(shape);
            }

            lastPattern = scalePattern;


            // Each scale object sits at its inner outline's center, and the meshes and collider
            // below subtract that position so their vertices are local to it.
            generatedPreview = new GameObject("Mesh Preview");
            generatedPreview.transform.SetParent(transform, false);
            int scaleIndex = 0;
            foreach (var shape in shapes)
            {
                GameObject mainObject = new GameObject(string.Format("Scale [{0}]", scaleIndex));
                mainObject.transform.SetParent(generatedPreview.transform, false);
                mainObject.transform.localPosition = shape.innerOutline.GetCenter();

                // The inner mesh gets a zOffset of -1, which moves it one unit toward negative z
                // so it does not share the outer mesh's depth.
                CreatePathMesh(shape.innerOutline, mainObject.transform, "InnerScale", innerMaterial, -1);
                CreatePathMesh(shape.outerOutline, mainObject.transform, "OuterScale", outerMaterial);

                // The collider follows the outer outline, shifted by the same center as the
                // meshes.
                List<Vector2> realigned = new List<Vector2>();
                foreach (var vert in shape.outerOutline)
                    realigned.Add(vert - (Vector2)mainObject.transform.localPosition);
                var shapePoly =  mainObject.AddComponent<PolygonCollider2D>();
                shapePoly.SetPath(0, realigned.ToArray());
                scaleIndex++;
            }
        }
        
        /// <summary>
        /// Makes a named child of parent whose MeshGenerator is fed the path made relative to
        /// parent's local position, then assigns the material. Only localPosition is subtracted, so
        /// parent is expected to be a direct child of the preview that is already positioned.
        /// </summary>
        void CreatePathMesh(List<Vector2> path, Transform parent, string name, Material material, float zOffset = 0)
        {
            GameObject mainObject = new GameObject(name);
            mainObject.transform.SetParent(parent, false);
            // The offset is added to the world position after parenting, so it runs along world z
            // whatever the parent's placement.
            mainObject.transform.position += Vector3.forward * zOffset;
            List<Vector2> realigned = new List<Vector2>();
            foreach (var vert in path)
                realigned.Add(vert - (Vector2)parent.localPosition);
            // Generate Mesh
            MeshFilter meshFilter = mainObject.AddComponent<MeshFilter>();
            MeshRenderer meshRenderer = mainObject.AddComponent<MeshRenderer>();
            MeshGenerator meshGenerator = mainObject.AddComponent<MeshGenerator>();
            meshGenerator.outline = realigned;
            meshGenerator.Generate();
            meshRenderer.sharedMaterial = material;
        }



        /// <summary>
        /// Draws the origin as a radius-10 sphere and the soft outline as a closed loop, and, when
        /// showPatternGizmos is set, whatever the last pattern draws.
        /// </summary>
        private void OnDrawGizmos()
        {
            Gizmos.color = Color.yellow;
            Gizmos.DrawWireSphere(transform.TransformPoint(origin), 10);

            if (softOutline != null)
            {
                Gizmos.color = Color.black;
                for (int i = 0; i < softOutline.points.Length; i++)
                {
                    // The end index is wrapped against the point count so the final segment joins
                    // the last point back to the first. Points are transformed by this component's
                    // transform, not by the collider's.
                    Gizmos.DrawLine(transform.TransformPoint(softOutline.points[i]), transform.TransformPoint(softOutline.points[VoHelp.WrapCount(i + 1, softOutline.points.Length)]));
                }
            }

            if (lastPattern != null && showPatternGizmos)
                lastPattern.OnDrawGizmos(transform);
        }

        private void OnValidate()
        {
            // Snaps origin to whole units whenever it is edited, so (12.6, -3.2) becomes (13, -3).
            origin = new Vector2(Mathf.RoundToInt(origin.x), Mathf.RoundToInt(origin.y));
        }


    }

}
