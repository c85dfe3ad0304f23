// Stand-in for Unity's Mesh: vertex streams and sub-mesh triangle lists. Getters return copies and
// never null; setting null empties a stream.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    // Copied whole by the game, never read.
    public struct BoneWeight { }

    public sealed class Mesh : Object
    {
        Vector3[] vertexArray = new Vector3[0], normalArray = new Vector3[0];
        Vector4[] tangentArray = new Vector4[0];
        Vector2[] uvArray = new Vector2[0], uv2Array = new Vector2[0];
        Color[] colorArray = new Color[0];
        BoneWeight[] boneWeightArray = new BoneWeight[0];
        Matrix4x4[] bindposeArray = new Matrix4x4[0];
        List<int[]> subMeshes = new List<int[]> { new int[0] };

        static T[] Copy<T>(T[] a) { return a == null ? new T[0] : (T[])a.Clone(); }

        public Vector3[] vertices { get { return Copy(vertexArray); } set { vertexArray = Copy(value); } }
        public Vector3[] normals { get { return Copy(normalArray); } set { normalArray = Copy(value); } }
        public Vector4[] tangents { get { return Copy(tangentArray); } set { tangentArray = Copy(value); } }
        public Vector2[] uv { get { return Copy(uvArray); } set { uvArray = Copy(value); } }
        public Vector2[] uv2 { get { return Copy(uv2Array); } set { uv2Array = Copy(value); } }
        public Color[] colors { get { return Copy(colorArray); } set { colorArray = Copy(value); } }
        public BoneWeight[] boneWeights { get { return Copy(boneWeightArray); } set { boneWeightArray = Copy(value); } }
        public Matrix4x4[] bindposes { get { return Copy(bindposeArray); } set { bindposeArray = Copy(value); } }
        public int vertexCount { get { return vertexArray.Length; } }

        public int subMeshCount
        {
            get { return subMeshes.Count; }
            set { while (subMeshes.Count < value) subMeshes.Add(new int[0]); if (value < subMeshes.Count) subMeshes.RemoveRange(value, subMeshes.Count - value); }
        }
        public int[] triangles
        {
            get { return subMeshes.SelectMany(s => s).ToArray(); }
            set { subMeshes = new List<int[]> { Copy(value) }; }
        }
        public int[] GetTriangles(int submesh) { return Copy(subMeshes[submesh]); }
        /// <summary>
        /// Unlike Unity, which checks that each index points at an existing vertex and refuses the
        /// list otherwise, this stub stores any index list as given, and it does not recalculate
        /// bounds either.
        /// </summary>
        public void SetTriangles(int[] triangles, int submesh) { subMeshes[submesh] = Copy(triangles); }

        public void Clear()
        {
            vertexArray = normalArray = new Vector3[0]; tangentArray = new Vector4[0]; uvArray = uv2Array = new Vector2[0];
            colorArray = new Color[0]; boneWeightArray = new BoneWeight[0];
            for (int i = 0; i < subMeshes.Count; i++) subMeshes[i] = new int[0];
        }

        internal Mesh Copy()
        {
            return new Mesh
            {
                name = name, vertexArray = vertexArray, normalArray = normalArray, tangentArray = tangentArray, uvArray = uvArray, uv2Array = uv2Array,
                colorArray = colorArray, boneWeightArray = boneWeightArray, bindposeArray = bindposeArray, subMeshes = subMeshes.ToList()
            };
        }
    }
}
