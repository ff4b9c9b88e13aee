/*
 * Each Update call moves a CharacterController straight toward a target at MoveSpeed; unlike the
 * ActionBase types it has no timer or end.
 */
using System;
using UnityEngine;

namespace BelveRio.Core
{
    public class ChaseAction
    {
        public float MoveSpeed;
        private Vector3 _moveDir;
        private CharacterController _controller;
        private GameObject ChaseTarget;
        public ChaseAction(float speed, CharacterController controller, GameObject chaseTarget)
        {
            MoveSpeed = speed;
            _controller = controller;
            ChaseTarget = chaseTarget;
        }

        
        public void Update()
        {
            
            // Normalizing makes speed independent of distance; SimpleMove treats the value as
            // units per second and ignores its y part.
            _moveDir = Vector3.Normalize(ChaseTarget.transform.position - _controller.transform.position);
            _controller.SimpleMove(_moveDir * MoveSpeed);
        
        }
    }
}
