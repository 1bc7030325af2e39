// Stand-in for Unity's navigation (UnityEngine.AI) and NavMeshPlus' NavMeshSurface: one shared 2D navmesh in the
// XY plane, baked from the non-trigger Box colliders under each surface.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.AI;

namespace UnityEngine.AI
{
    public struct NavMeshHit
    {
        public Vector3 position;
    }

    public struct NavMeshTriangulation
    {
        public Vector3[] vertices;
        public int[] indices;
    }

    public static class NavMesh
    {
        public const int AllAreas = -1;
        static readonly Dictionary<object, List<Vector3>> _data = new Dictionary<object, List<Vector3>>();

        static NavMesh() { World.ResetHooks += () => _data.Clear(); }

        internal static void Set(object owner, List<Vector3> triangles) => _data[owner] = triangles;
        internal static void Remove(object owner) => _data.Remove(owner);

        public static NavMeshTriangulation CalculateTriangulation()
        {
            var v = _data.Values.SelectMany(t => t).ToArray();
            return new NavMeshTriangulation { vertices = v, indices = Enumerable.Range(0, v.Length).ToArray() };
        }

        /// <summary>The nearest point of the mesh (in XY) within maxDistance of sourcePosition.</summary>
        public static bool SamplePosition(Vector3 sourcePosition, out NavMeshHit hit, float maxDistance, int areaMask)
        {
            // areaMask is ignored here, unlike Unity, which only samples the areas in the mask.
            // Every stored triangle is searched in XY, and the hit keeps the z of sourcePosition.
            hit = default;
            float best = float.MaxValue;
            var p = (Vector2)sourcePosition;
            foreach (var tris in _data.Values)
                for (int i = 0; i + 2 < tris.Count; i += 3)
                {
                    var q = Closest(p, tris[i], tris[i + 1], tris[i + 2]);
                    float d = (q - p).magnitude;
                    if (d < best) { best = d; hit.position = new Vector3(q.x, q.y, sourcePosition.z); }
                }
            if (best > maxDistance) hit.position = Vector3.zero;
            return best <= maxDistance;
        }

        static Vector2 Closest(Vector2 p, Vector2 a, Vector2 b, Vector2 c)
        {
            float d1 = Cross(b - a, p - a), d2 = Cross(c - b, p - b), d3 = Cross(a - c, p - c);
            bool neg = d1 < 0 || d2 < 0 || d3 < 0, pos = d1 > 0 || d2 > 0 || d3 > 0;
            if (!(neg && pos)) return p;
            var best = OnSegment(p, a, b);
            foreach (var q in new[] { OnSegment(p, b, c), OnSegment(p, c, a) })
                if ((q - p).sqrMagnitude < (best - p).sqrMagnitude) best = q;
            return best;
        }

        static float Cross(Vector2 u, Vector2 v) => u.x * v.y - u.y * v.x;

        static Vector2 OnSegment(Vector2 p, Vector2 a, Vector2 b)
        {
            var ab = b - a;
            float t = ab.sqrMagnitude < 1e-12f ? 0 : Mathf.Clamp01(((p.x - a.x) * ab.x + (p.y - a.y) * ab.y) / ab.sqrMagnitude);
            return a + ab * t;
        }
    }
}

namespace NavMeshPlus.Components
{
    public class NavMeshSurface : MonoBehaviour
    {
        public void BuildNavMesh()
        {
            var tris = new List<Vector3>();
            // Each box becomes two triangles over its rectangle. Unity's navmesh build shrinks the
            // walkable area by the agent radius, but no radius or step height is applied here.
            foreach (var box in GetComponentsInChildren<BoxCollider2D>().Where(c => !c.isTrigger && c.enabled))
            {
                Vector3 P(float x, float y) => box.transform.TransformPoint(box.offset + new Vector2(x * box.size.x, y * box.size.y) * 0.5f);
                tris.AddRange(new[] { P(-1, -1), P(1, -1), P(1, 1), P(-1, -1), P(1, 1), P(-1, 1) });
            }
            NavMesh.Set(this, tris);
        }

        public void RemoveData() => NavMesh.Remove(this);

        void OnDestroy() => RemoveData();
    }
}
