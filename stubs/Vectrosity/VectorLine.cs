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

        /// <summary>
        /// Color, material, width and line type are dropped here, whereas Vectrosity keeps them to
        /// draw with.
        /// </summary>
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
