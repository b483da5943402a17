// Stand-in for the Unity engine, written for this project: colliders, cloth and particle systems as plain data (no physics runs, nothing is emitted).

namespace UnityEngine
{
    public class Collider : Component
    {
    }
    public class SphereCollider : Collider
    {
    }
    public class CapsuleCollider : Collider
    {
        public int direction { get; set; } = 1;
    }

    public struct ClothSphereColliderPair
    {
        public SphereCollider first { get; set; }
        public SphereCollider second { get; set; }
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
        /// <summary>
        /// Always empty here, unlike Unity's simulated cloth vertices and normals.
        /// </summary>
        public Vector3[] vertices => new Vector3[0];
        public Vector3[] normals => new Vector3[0];
        public void ClearTransformMotion() { }
        /// <summary>
        /// Sets enabled at once and ignores interpolationTime, over which Unity fades.
        /// </summary>
        public void SetEnabledFading(bool enabled, float interpolationTime) => this.enabled = enabled;
    }

    public sealed class ParticleSystem : Component
    {
        public void Stop() { }
        public void Clear() { }
    }
}
