// Plain stand-in for the Unity engine's navigation: open ground and no navmesh, so an agent goes
// straight to its destination.
using System;

namespace UnityEngine.AI
{
    public class NavMeshAgent : Behaviour
    {
        public float speed = 3.5f;
        public float angularSpeed = 120;
        public float stoppingDistance;
        Vector3 goal;
        bool going;

        public Vector3 destination { get => going ? goal : transform.position; set => SetDestination(value); }

        /// <summary>A destination given while the agent is disabled is ignored.</summary>
        public bool SetDestination(Vector3 target)
        {
            if (!enabled) return false;
            goal = target;
            going = true;
            return true;
        }

        /// <summary>While enabled, moves toward the destination at speed, facing its way, and stops within stoppingDistance.</summary>
        internal void Move(float deltaTime)
        {
            Vector3 way = goal - transform.position;
            if (!enabled || !going || way.magnitude <= stoppingDistance) return;
            transform.rotation = Quaternion.Euler(0, MathF.Atan2(way.x, way.z) * 180 / MathF.PI, 0);
            transform.position = Vector3.MoveTowards(transform.position, goal, speed * deltaTime);
        }
    }
}
