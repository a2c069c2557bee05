// Stand-in for UnityEngine.MeshCollider (PhysicsModule): a collider shaped by a mesh.
using System.Collections.Generic;
namespace UnityEngine
{
    public class MeshCollider : Collider
    {
        public Mesh sharedMesh { get; set; }

        internal override IList<Vector3> LocalPoints()
        {
            return sharedMesh != null ? sharedMesh.vertices : new Vector3[0];
        }
    }
}
