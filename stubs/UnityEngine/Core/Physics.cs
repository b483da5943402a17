// Stand-in for the Unity engine, written for this project: colliders, cloth and particle systems as plain data (no physics runs, nothing is emitted).
using System;

namespace UnityEngine
{
    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
        public bool isTrigger { get; set; }
        public Bounds bounds => new Bounds(transform.position, Vector3.zero);
        public Vector3 ClosestPoint(Vector3 position) => transform.position;
    }
    public class SphereCollider : Collider
    {
        public Vector3 center { get; set; }
        public float radius { get; set; } = 0.5f;
    }
    public class CapsuleCollider : Collider
    {
        public Vector3 center { get; set; }
        public float radius { get; set; } = 0.5f;
        public float height { get; set; } = 2f;
        public int direction { get; set; } = 1;
    }
    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = Vector3.one;
    }
    public class MeshCollider : Collider
    {
        public Mesh sharedMesh { get; set; }
        public bool convex { get; set; }
    }

    public struct ClothSphereColliderPair
    {
        public SphereCollider first { get; set; }
        public SphereCollider second { get; set; }
        public ClothSphereColliderPair(SphereCollider a) { first = a; second = null; }
        public ClothSphereColliderPair(SphereCollider a, SphereCollider b) { first = a; second = b; }
    }
    public struct ClothSkinningCoefficient { public float maxDistance; public float collisionSphereDistance; }

    public sealed class Cloth : Component
    {
        public bool enabled { get; set; } = true;
        public float bendingStiffness { get; set; } = 1f;
        public float stretchingStiffness { get; set; } = 1f;
        public ClothSkinningCoefficient[] coefficients { get; set; } = new ClothSkinningCoefficient[0];
        public float collisionMassScale { get; set; }
        public float damping { get; set; }
        public Vector3 externalAcceleration { get; set; }
        public Vector3 randomAcceleration { get; set; }
        public float friction { get; set; } = 0.5f;
        public float sleepThreshold { get; set; } = 0.1f;
        public float solverFrequency { get; set; } = 120f;
        public bool useContinuousCollision { get; set; }
        public bool useGravity { get; set; } = true;
        public float useVirtualParticles { get; set; } = 1f;
        public float worldAccelerationScale { get; set; } = 1f;
        public float worldVelocityScale { get; set; } = 0.5f;
        public ClothSphereColliderPair[] sphereColliders { get; set; } = new ClothSphereColliderPair[0];
        public CapsuleCollider[] capsuleColliders { get; set; } = new CapsuleCollider[0];
        public Vector3[] vertices => new Vector3[0];
        public Vector3[] normals => new Vector3[0];
        public void ClearTransformMotion() { }
        public void SetEnabledFading(bool enabled) => this.enabled = enabled;
        public void SetEnabledFading(bool enabled, float interpolationTime) => this.enabled = enabled;
    }

    public sealed class ParticleSystem : Component
    {
        bool m_playing = true;
        public bool isPlaying => m_playing;
        public bool isStopped => !m_playing;
        public bool isPaused => false;
        public bool isEmitting => m_playing;
        public int particleCount => 0;
        public float time { get; set; }
        public void Play() => Play(true);
        public void Play(bool withChildren) { m_playing = true; if (withChildren) foreach (var p in GetComponentsInChildren<ParticleSystem>(true)) p.m_playing = true; }
        public void Stop() => Stop(true);
        public void Stop(bool withChildren) { m_playing = false; if (withChildren) foreach (var p in GetComponentsInChildren<ParticleSystem>(true)) p.m_playing = false; }
        public void Pause() { }
        public void Clear() { }
        public void Simulate(float t) { }
        public void Emit(int count) { }
    }

    public struct RaycastHit
    {
        public Vector3 point { get; set; }
        public Vector3 normal { get; set; }
        public float distance { get; set; }
        public Collider collider { get; set; }
        public Transform transform => collider != null ? collider.transform : null;
    }

    public static class Physics
    {
        public static Vector3 gravity { get; set; } = new Vector3(0, -9.81f, 0);
        public static bool Raycast(Ray ray, out RaycastHit hitInfo) { hitInfo = default; return false; }
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance) { hitInfo = default; return false; }
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask) { hitInfo = default; return false; }
        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance = float.PositiveInfinity) => false;
        public static RaycastHit[] RaycastAll(Ray ray) => new RaycastHit[0];
    }
}
