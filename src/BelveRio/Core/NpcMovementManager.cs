using UnityEngine;

namespace BelveRio.Core
{
    /// <summary>
    /// Moves an NPC straight toward a target at Speed units a second.
    /// </summary>
    public class NpcMovementManager
    {
        private Transform body;

        public NpcMovementManager(Transform body, float speed)
        {
            this.body = body;
            Speed = speed;
        }

        public float Speed { get; set; }

        /// <summary>
        /// Zero while the NPC stands.
        /// </summary>
        public Vector3 Velocity { get; private set; }

        /// <summary>
        /// A null target means standing still.
        /// </summary>
        public void MoveToward(Vector3? target)
        {
            Velocity = Vector3.zero;
            if (!target.HasValue)
            {
                return;
            }

            float distance = Vector3.Distance(body.position, target.Value);
            if (distance == 0)
            {
                return;
            }

            Velocity = Vector3.Normalize(target.Value - body.position) * Speed;
            // The last step stops on the target instead of passing it.
            body.position = distance <= Speed * Time.deltaTime ? target.Value : body.position + Velocity * Time.deltaTime;
        }
    }
}
