// Stand-in for UnityEngine's Plane (the Unity engine is not here): a normal and a distance from the origin.
namespace UnityEngine
{
    public struct Plane
    {
        public Vector3 normal;
        public float distance;
    }
}
