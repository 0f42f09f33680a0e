// Part of the plain stand-in for the Unity engine (stubs/UnityEngine): the mesh a MeshCollider is shaped by.
namespace UnityEngine
{
    public partial class MeshCollider
    {
        [SerializeField] private Mesh m_Mesh;

        public Mesh sharedMesh
        {
            get => m_Mesh;
            set => m_Mesh = value;
        }

        partial void ReadMesh(ref Vector3[] vertices, ref int[] triangles)
        {
            if (m_Mesh != null)
            {
                vertices = m_Mesh.vertices;
                triangles = m_Mesh.triangles;
            }
        }
    }
}
