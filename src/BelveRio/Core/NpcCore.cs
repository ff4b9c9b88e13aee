using System;
using UnityEngine;

namespace BelveRio.Core
{
    /// <summary>
    /// An NPC: runs the actions of its NpcDecisionResolver, walks toward its PathTargetResolver's
    /// target, takes hits, and on death hands over to its NpcDeathHandler components. It expires
    /// unless a handler clears ExpireNPC; when no handler shows the death itself, it plays "Die"
    /// for DieTime seconds first.
    /// </summary>
    public class NpcCore : MonoBehaviour, IDifficultySettable
    {
        public float MaxHealth = 100;
        public float MoveSpeed = 3;
        public float DieTime = 2;
        public Transform CloseCombatAttackObject;

        /// <summary>
        /// A suspended NPC neither acts nor moves.
        /// </summary>
        public bool IsSuspended;

        private NpcDecisionResolver resolver;
        private PathTargetResolver pathTarget;
        private ActionBase currentAction;
        private DifficultySetting diff_MaxHealth;
        private bool hasExpired;

        public event EventHandler Expired;
        public event EventHandler OnNpcHurt;

        public float Health { get; private set; }
        public bool IsDead { get; private set; }

        /// <summary>
        /// Null until the first hit.
        /// </summary>
        public NpcHurtInfo LastHurtInfo { get; private set; }
        public NpcAnimationManager AnimationManager { get; private set; }
        public NpcMovementManager MovementManager { get; private set; }

        public Renderer[] Renderers
        {
            get { return GetComponentsInChildren<Renderer>(true); }
        }

        public NpcCore()
        {
            AnimationManager = new NpcAnimationManager();
        }

        void Start()
        {
            MovementManager = new NpcMovementManager(transform, MoveSpeed);
            // Scales from the inspector MaxHealth, like the hero's health setter.
            diff_MaxHealth = new DifficultySetting(MaxHealth, 0.6f, 1.5f);
            MaxHealth = diff_MaxHealth.GetValue(XmasGameOptions.Instance.Difficulty);
            Health = MaxHealth;

            pathTarget = GetComponent<PathTargetResolver>();
            resolver = GetComponent<NpcDecisionResolver>();
            if (resolver != null)
            {
                resolver.InjectActions(this);
            }
        }

        void Update()
        {
            // A dying NPC only runs its die action.
            if (IsDead || IsSuspended)
            {
                if (IsDead && currentAction != null)
                {
                    currentAction.Update();
                }
                return;
            }

            if (resolver != null && (currentAction == null || !currentAction.IsActionHappening))
            {
                currentAction = resolver.ResolveNextAction();
                if (currentAction != null)
                {
                    currentAction.StartAction();
                }
            }
            if (currentAction != null)
            {
                currentAction.Update();
            }

            if (pathTarget != null)
            {
                MovementManager.MoveToward(pathTarget.GetPathfindingTarget(this));
            }
        }

        public void HurtNPC(float damage, NpcHurtType hurtType = NpcHurtType.None)
        {
            if (IsDead)
            {
                return;
            }

            LastHurtInfo = new NpcHurtInfo { HurtType = hurtType, Damage = damage };
            Health -= damage;
            if (OnNpcHurt != null)
            {
                OnNpcHurt(this, EventArgs.Empty);
            }
            if (Health <= 0)
            {
                Die();
            }
        }

        private void Die()
        {
            IsDead = true;
            if (currentAction != null && currentAction.IsActionHappening)
            {
                currentAction.EndAction();
            }
            bool handled = false;
            bool expire = true;
            foreach (NpcDeathHandler handler in GetComponentsInChildren<NpcDeathHandler>(true))
            {
                handled |= handler.OnDied(this);
                expire &= handler.ExpireNPC;
            }

            if (!handled)
            {
                AnimationManager.PlayAnimation("Die");
            }
            if (!expire)
            {
                currentAction = null;
                return;
            }
            if (handled)
            {
                Expire(true);
                return;
            }

            currentAction = new DieAction(DieTime);
            currentAction.ActionEnding += (sender, e) => Expire(true);
            currentAction.StartAction();
        }

        /// <summary>
        /// Raises Expired and hides the NPC; destroy also removes its object. Only the first call
        /// counts.
        /// </summary>
        public void Expire(bool destroy)
        {
            if (hasExpired)
            {
                return;
            }
            hasExpired = true;
            IsDead = true;
            if (Expired != null)
            {
                Expired(this, EventArgs.Empty);
            }

            gameObject.SetActive(false);
            if (destroy)
            {
                Destroy(gameObject);
            }
        }

        /// <summary>
        /// Expires and removes the NPC whatever its death handlers chose.
        /// </summary>
        public void SuperExpire()
        {
            Expire(true);
        }

        /// <summary>
        /// Keeps the share of health left while MaxHealth changes.
        /// </summary>
        public void SetDifficulty(int diff)
        {
            float ratio = Health / MaxHealth;
            MaxHealth = diff_MaxHealth.GetValue(diff);
            Health = MaxHealth * ratio;
        }

        /// <summary>
        /// The attack frame of an animation, sent up by AnimationParentNotifier.
        /// </summary>
        void AnimationAttackHandler()
        {
            AnimationDelayAction action = currentAction as AnimationDelayAction;
            if (action != null)
            {
                action.HandleAnimationEvent();
            }
        }
    }
}
