using System;
using System.Collections.Generic;
using BelveRio.Core;
using UnityEngine;

namespace Example
{
    /// <summary>
    /// The BelveRio.Core NPC actions that no scene uses. An NPC chases a target for a few
    /// seconds, then its NpcCore runs a wave, a close-combat attack and its death; each start and
    /// end is logged with the time it happened.
    /// </summary>
    public static class ActionsProgram
    {
        public static void Register()
        {
            EngineHost.RegisterScene(0, "Actions", BuildScene);
        }

        static void BuildScene()
        {
            var target = Build.Obj("Target");
            target.transform.position = new Vector3(0, 0, 10);
            var npc = Build.Add<NpcCore>("Npc");
            npc.gameObject.AddComponent<CharacterController>();
            npc.CloseCombatAttackObject = Build.Obj("AttackObject", npc.transform).transform;
            npc.gameObject.AddComponent<Demo>().Target = target;
        }

        /// <summary>
        /// Hands the NPC its actions one after another, once the chase has timed out.
        /// </summary>
        public class Demo : NpcDecisionResolver
        {
            public GameObject Target;
            public float ChaseTime = 3;

            private NpcCore npc;
            private readonly Queue<ActionBase> actions = new Queue<ActionBase>();
            private ChaseAction chase;
            private ActionTimer chaseTimer;
            private float seconds;
            private bool attackShown;
            private string animation;

            public override void InjectActions(NpcCore npc)
            {
                this.npc = npc;
                Add(new AnimationDelayAction(npc, "Wave", 1));
                Add(new CloseCombatAction(npc, 0.5f));
                Add(new DieAction(1.5f));

                chase = new ChaseAction(2, GetComponent<CharacterController>(), Target);
                chaseTimer = new ActionTimer(ChaseTime, () => Log("ChaseAction times out"));
                chaseTimer.Start();
                Log("ChaseAction starts");
            }

            private void Add(ActionBase action)
            {
                string name = action.GetType().Name;
                action.ActionStarting += (sender, e) => Log(name + " starts");
                action.ActionEnding += (sender, e) => Log(name + " ends");
                actions.Enqueue(action);
            }

            private void Log(string what)
            {
                Debug.Log(string.Format("{0:0.00} s: {1}; {2:0.00} from target", seconds, what,
                    Vector3.Distance(transform.position, Target.transform.position)));
            }

            public override ActionBase ResolveNextAction()
            {
                if (chaseTimer.Enabled || actions.Count == 0)
                {
                    return null;
                }
                return actions.Dequeue();
            }

            void Update()
            {
                seconds += Time.deltaTime;
                // What the running action does to the NPC shows up as it changes.
                bool shown = npc.CloseCombatAttackObject.gameObject.activeSelf;
                if (shown != attackShown)
                {
                    attackShown = shown;
                    Log("attack object " + (shown ? "shown" : "hidden"));
                }
                if (npc.AnimationManager.CurrentAnimation != animation)
                {
                    animation = npc.AnimationManager.CurrentAnimation;
                    Log("animation " + animation);
                }
                if (chaseTimer.Enabled)
                {
                    chase.Update();
                    chaseTimer.Update();
                }
            }
        }
    }
}
