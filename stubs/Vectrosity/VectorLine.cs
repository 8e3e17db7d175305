// Stand-in for the Vectrosity line library: VectorLine and LineType, with the list of lines currently drawn.
using System.Collections.Generic;
using UnityEngine;

namespace Vectrosity
{
    public enum LineType
    {
        Continuous,
        Discrete
    }

    public class VectorLine
    {
        // Lines drawn and not destroyed (a scene load removes them too).
        public static readonly List<VectorLine> drawnLines = new List<VectorLine>();

        public VectorLine(string name, List<Vector3> points, float width, LineType lineType)
        {
            this.name = name;
            points3 = points;
        }

        public string name { get; set; }

        public Color color { get; set; } = Color.white;

        public List<Vector3> points3 { get; set; }

        public Texture texture { get; set; }

        public float textureScale { get; set; }

        public void Draw3D()
        {
            if (!drawnLines.Contains(this))
            {
                drawnLines.Add(this);
            }
        }

        public static void Destroy(ref VectorLine line)
        {
            if (line != null)
            {
                drawnLines.Remove(line);
            }
            line = null;
        }
    }
}
