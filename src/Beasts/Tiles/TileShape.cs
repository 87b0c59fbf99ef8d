/*
 * Abstract base for tile outlines, where subclasses supply a local point path. The base converts
 * that path to world space. It derives inner and outer outlines by passing the world path to
 * VoHelp2D.ExpandShape with -mortarSize and +mortarSize. It also builds a polygon collider from
 * the local path expanded by mortarSize.
 */
using System.Collections.Generic;
using ClipperLib;
using UnityEngine;
using Vo;

namespace BeastBreaker.Beasts.Tiles
{
    [DisallowMultipleComponent]
    public abstract class TileShape : MonoBehaviour
    {
        public float mortarSize = 8f;
        public JoinType cornerType = JoinType.jtRound;
        private const float kArcTolerance = 3000f;
        private const float kArcToleranceCollider = 10000f;

        /// <summary>
        /// True only while no Tile component is on this GameObject.
        /// </summary>
        public bool canEdit => GetComponent<Tile>() == null;

        public virtual bool isValid => false;

        public abstract List<Vector2> GetLocalPath();

        public virtual List<Vector2> GetPath()
        {
            return VoHelp2D.LocalToGlobal(GetLocalPath(), transform);
        }

        public virtual Vector2 GetCenter()
        {
            return transform.position;
        }

        public virtual List<Vector2> GetInnerOutline()
        {
            return VoHelp2D.GlobalToLocal(VoHelp2D.ExpandShape(GetPath(), -mortarSize, kArcTolerance, cornerType), transform);
        }

        public virtual List<Vector2> GetOuterOutline()
        {
            return VoHelp2D.GlobalToLocal(VoHelp2D.ExpandShape(GetPath(), mortarSize, kArcTolerance, cornerType), transform);
        }

        public virtual Collider2D CreateCollider()
        {
            var localPath = GetLocalPath();
            // Expands the local path directly with the larger collider arc tolerance, so the
            // collider needs no round trip through world space.
            var localOuter = VoHelp2D.ExpandShape(localPath, mortarSize, kArcToleranceCollider, cornerType);

            var collider = gameObject.AddComponent<PolygonCollider2D>();
            collider.SetPath(0, localOuter.ToArray());

            return collider;
        }

        public virtual void OnDrawGizmos()
        {
            if (!canEdit) // disable gizmos from in-game tiles
                return;

            Gizmos.color = Color.white;
            VoHelp2D.DrawPathGizmos(GetPath(), true);
        }
    }
}
