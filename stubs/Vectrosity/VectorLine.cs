// Stand-in for Vectrosity's VectorLine: keeps the points of its last Draw (nothing is rendered).
using System.Collections.Generic;
using UnityEngine;

namespace Vectrosity
{
    public class VectorLine
    {
        public string name;
        public List<Vector2> points2;
        public float textureOffset;
        public float textureScale;
        public Color color = Color.white;
        /// <summary>The points as last drawn.</summary>
        public List<Vector2> drawnPoints = new List<Vector2>();
        /// <summary>Every line made, so the host can show what is drawn.</summary>
        public static readonly List<VectorLine> lines = new List<VectorLine>();

        public VectorLine(string name, List<Vector2> points, Material material, float width)
        {
            this.name = name;
            points2 = points;
            lines.Add(this);
        }

        public void Resize(int count)
        {
            while (points2.Count > count) points2.RemoveAt(points2.Count - 1);
            while (points2.Count < count) points2.Add(Vector2.zero);
        }

        public void SetColor(Color c) { color = c; }
        public void Draw() { drawnPoints = new List<Vector2>(points2); }
    }
}
