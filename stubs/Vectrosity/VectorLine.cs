// Stand-in for Vectrosity line drawing: a VectorLine keeps its points and object and draws nothing.
using UnityEngine;

namespace Vectrosity
{
    public enum LineType
    {
        Continuous
    }

    public class VectorLine
    {
        public Vector3[] points3;
        public float textureScale { get; set; }
        public GameObject vectorObject { get; private set; }

        public VectorLine(string name, Vector3[] points, Color color, Material material, float width, LineType lineType)
        {
            points3 = points;
            vectorObject = new GameObject(name);
        }

        public void StopDrawing3DAuto()
        {
        }

        public void Draw3D()
        {
        }

        public void SetColor(Color color)
        {
        }

        public void MakeSpline(Vector3[] splinePoints, int segments, bool loop)
        {
            int n = splinePoints.Length;
            if (n < 2 || segments < 1)
            {
                return;
            }
            if (points3 == null || points3.Length < segments + 1)
            {
                points3 = new Vector3[segments + 1];
            }
            int spans = loop ? n : n - 1;
            for (int i = 0; i <= segments; i++)
            {
                float u = (float)i * spans / segments;
                int k = Mathf.Min((int)u, spans - 1);
                float t = u - k;
                Vector3 p0 = At(splinePoints, k - 1, loop), p1 = At(splinePoints, k, loop);
                Vector3 p2 = At(splinePoints, k + 1, loop), p3 = At(splinePoints, k + 2, loop);
                points3[i] = 0.5f * (2f * p1 + (p2 - p0) * t + (2f * p0 - 5f * p1 + 4f * p2 - p3) * (t * t)
                    + (3f * p1 - p0 - 3f * p2 + p3) * (t * t * t));
            }
        }

        static Vector3 At(Vector3[] p, int i, bool loop)
        {
            int n = p.Length;
            return loop ? p[(i % n + n) % n] : p[Mathf.Clamp(i, 0, n - 1)];
        }

        public static void Destroy(ref VectorLine line)
        {
            if (line != null && line.vectorObject != null)
            {
                Object.Destroy(line.vectorObject);
            }
            line = null;
        }
    }
}
