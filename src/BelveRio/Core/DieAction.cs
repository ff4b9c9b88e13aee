/*
 * Runs a death phase of dieTime length: StartAction starts the timer, and Update advances it only
 * while the action is happening, with EndAction handed to the timer as its callback.
 */
using UnityEngine;

namespace BelveRio.Core
{
    public class DieAction : ActionBase
    {
        public DieAction(float dieTime)
        {
            Timer = new ActionTimer(dieTime, EndAction);
        }

        public override void StartAction()
        {
            base.StartAction();
            Timer.Start();
        }

        public override void Update()
        {
            if (IsActionHappening)
            {
                Timer.Update();
            }
        }
    }
}
