// Stands in for Unity's mesh building for UI (UnityEngine.Mesh, UnityEngine.UIVertex, UnityEngine.UI.VertexHelper):
// vertices are kept, nothing is drawn.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Mesh : Object
    {
        internal UIVertex[] vertices = new UIVertex[0];
    }

    public struct UIVertex
    {
        public Vector3 position;
        public Color32 color;
        public Vector2 uv0;

        public static readonly UIVertex simpleVert = new UIVertex { position = Vector3.zero, color = Color.white };
    }
}

namespace UnityEngine.UI
{
    public class VertexHelper
    {
        readonly List<UIVertex> verts = new List<UIVertex>();

        public VertexHelper(Mesh m) { if (m != null) verts.AddRange(m.vertices); }

        public void Clear() { verts.Clear(); }
        /// <summary>
        /// Unity adds four vertices and two triangles, but this stub appends the whole array and
        /// records no triangles.
        /// </summary>
        public void AddUIVertexQuad(UIVertex[] verts) { this.verts.AddRange(verts); }
        public void FillMesh(Mesh mesh) { mesh.vertices = verts.ToArray(); }
    }
}
