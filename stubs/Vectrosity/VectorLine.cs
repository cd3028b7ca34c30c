// Stand-in for Vectrosity (Vectrosity): a line keeps its points and settings; drawing only counts, nothing is shown.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Vectrosity
{
    public enum LineType { Continuous, Discrete, Points }
    public enum Joins { Fill, Weld, None }

    public class VectorLine
    {
        public static Camera camera3D { get; private set; }

        public VectorLine(string name, List<Vector3> points, Texture texture, float width, LineType lineType = LineType.Discrete, Joins joins = Joins.None)
        {
            this.name = name;
            points3 = points ?? throw new ArgumentNullException(nameof(points));
            this.texture = texture;
            lineWidth = width;
            this.lineType = lineType;
            this.joins = joins;
        }

        public string name { get; set; }
        public List<Vector3> points3 { get; set; }
        public Texture texture { get; set; }
        public float lineWidth { get; set; }
        public LineType lineType { get; }
        public Joins joins { get; set; }
        public float textureScale { get; set; }
        public Color color { get; set; } = Color.white;
        public int layer { get; set; }
        public bool active { get; set; } = true;
        /// <summary>How many times the line was drawn (nothing is shown).</summary>
        public int drawCount { get; private set; }

        public static void SetCamera3D(Camera camera) { camera3D = camera; }

        public void Draw3D() { if (active) drawCount++; }
    }
}
