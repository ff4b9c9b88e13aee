/*
 * Base for timed NPC actions: StartAction and EndAction flip IsActionHappening and raise
 * ActionStarting or ActionEnding, while subclasses create Timer, override Update to advance it and
 * hand EndAction to it.
 */
using BelveRio.Core;
using System;
using UnityEngine;

namespace BelveRio.Core
{
    public class ActionBase
    {
        public bool IsReady { get; protected set; }
        public bool IsActionHappening { get; private set; }
        protected ActionTimer Timer;

        public ActionBase()
        {
            // New actions are usable at once; subclasses clear IsReady when they lack what they
            // need.
            IsReady = true;
        }

        public event EventHandler ActionEnding;
        public event EventHandler ActionStarting;

        public virtual void StartAction()
        {
            IsActionHappening = true;
            if (ActionStarting != null)
            {
                ActionStarting.Invoke(this, EventArgs.Empty);
            }
        }

        public virtual void Update()
        {

        }

        public virtual void EndAction()
        {
            IsActionHappening = false;
            if (ActionEnding != null)
            {
                ActionEnding.Invoke(this, EventArgs.Empty);
            }
        }


    }
}
