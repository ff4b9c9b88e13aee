/*
 * Shows a close-combat attack object for a set time: StartAction turns it on and restarts the
 * timer, Update advances the timer while active, and EndAction, given to the timer as its
 * callback, hides it again. DisabledAction blocks starting and updating without changing
 * readiness.
 */
using UnityEngine;

namespace BelveRio.Core
{
    public class CloseCombatAction : ActionBase
    {
        public NpcCore owner;
        public bool DisabledAction { get; set; }
        public Transform CloseCombatAttackObject;

        public CloseCombatAction(NpcCore owner, float attackTime)
        {
            // Without an owner or attack object the action stays unready with no Timer, and
            // StartAction, Update and EndAction all return early on IsReady.
            if(owner == null || owner.CloseCombatAttackObject == null)
            {
                IsReady = false;
                return;
            }
            Timer = new ActionTimer(attackTime, EndAction);
            CloseCombatAttackObject = owner.CloseCombatAttackObject;

            // Hidden until an attack starts.
            CloseCombatAttackObject.gameObject.SetActive(false);
        }

        
        public override void StartAction()
        {
            if(DisabledAction)
            {
                return;
            }
            
            if(!IsReady)
            {
                return;
            }

            base.StartAction();
            Timer.Reset();
            Timer.Start();
            CloseCombatAttackObject.gameObject.SetActive(true);
        }

        public override void EndAction()
        {
            if (!IsReady)
            {
                return;
            }
            CloseCombatAttackObject.gameObject.SetActive(false);
            base.EndAction();
        }

        public override void Update()
        {
            if(!IsReady)
            {
                return;
            }
            if(DisabledAction)
            {
                return;
            }

            if (IsActionHappening)
            {
                Timer.Update();
            }
        }
    }
}
