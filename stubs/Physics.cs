// Stand-in for the physics and navigation of the Unity engine's UnityEngine namespace that src/ calls:
// every collider is a sphere at its object's position, the nav mesh one flat walkable rectangle.
using System;
using System.Linq;

namespace UnityEngine
{
    public class Collider : Component
    {
        public bool isTrigger;
        public float radius = 0.5f;
    }

    public class SphereCollider : Collider { }

    public class CharacterController : Collider
    {
        public float height = 2;
    }

    public struct RaycastHit
    {
        public Transform transform;
        public float distance;
    }

    public static class Physics
    {
        // The nearest non-trigger collider the ray enters within maxDistance; one around the origin is
        // passed over.
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = new RaycastHit { distance = float.MaxValue };
            Vector3 dir = direction.normalized;
            foreach (Collider c in Engine.Colliders().Where(c => !c.isTrigger))
            {
                Vector3 toCentre = c.transform.position - origin;
                float along = Vector3.Dot(toCentre, dir);
                float squareMiss = Vector3.Dot(toCentre, toCentre) - along * along;
                if (toCentre.magnitude <= c.radius || along < 0 || squareMiss > c.radius * c.radius)
                    continue;
                float distance = along - (float)Math.Sqrt(c.radius * c.radius - squareMiss);
                if (distance <= maxDistance && distance < hitInfo.distance)
                    hitInfo = new RaycastHit { transform = c.transform, distance = distance };
            }
            return hitInfo.transform != null;
        }
    }

    public struct NavMeshHit
    {
        public Vector3 position;
    }

    public static class NavMesh
    {
        // The walkable rectangle, set by the scene: x from min.x to max.x, z from min.z to max.z.
        public static Vector3 min, max;

        public static bool SamplePosition(Vector3 sourcePosition, out NavMeshHit hit, float maxDistance, int areaMask)
        {
            hit = new NavMeshHit { position = new Vector3(Math.Clamp(sourcePosition.x, min.x, max.x), min.y, Math.Clamp(sourcePosition.z, min.z, max.z)) };
            return Vector3.Distance(hit.position, sourcePosition) <= maxDistance;
        }
    }

    public class NavMeshAgent : Behaviour
    {
        public float speed;
        Vector3 target;
        bool hasTarget;

        public Vector3 destination
        {
            get { return hasTarget ? target : transform.position; }
            set { target = value; hasTarget = true; }
        }

        public bool SetDestination(Vector3 target)
        {
            destination = target;
            return true;
        }

        // Walks straight toward the destination, facing the way it goes.
        internal void Move(float deltaTime)
        {
            Vector3 way = destination - transform.position;
            float step = speed * deltaTime;
            if (way.magnitude < 1e-5f)
                return;
            transform.forward = way.normalized;
            transform.position = way.magnitude <= step ? destination : transform.position + way.normalized * step;
        }
    }
}
