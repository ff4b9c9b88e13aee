/*
 * Plays a named animation on an NPC and keeps the action running for a set time: StartAction
 * restarts the timer and triggers the animation, Update advances the timer only while the action
 * runs, and EndAction is handed to the timer as its callback.
 */
using UnityEngine;

namespace BelveRio.Core
{
    public class AnimationDelayAction : ActionBase
    {
        private NpcCore _npc;

        public AnimationDelayAction(NpcCore npc, string animationName, float actionTotalTime)
        {
            AnimationName = animationName;

            _npc = npc;

            Timer = new ActionTimer(actionTotalTime, EndAction);
        }

        public string AnimationName { get; set; }
        public float Duration 
        { 
            get { return Timer.TimeLimit; } 
            set { Timer.TimeLimit = value; } 
        }

        public override void Update()
        {
            if (this.IsActionHappening)
            {
                Timer.Update();
            }
        }

        public override void StartAction()
        {
            base.StartAction();
            if(this.IsActionHappening)
            {
                // base.StartAction has just set IsActionHappening, so the timer is reset on every
                // start.
                Timer.Reset();
            }

            Timer.Start();

            _npc.AnimationManager.PlayAnimation(AnimationName);
        }

        public virtual void HandleAnimationEvent()
        {

        }
    }

}
