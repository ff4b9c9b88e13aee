using System;
using BelveRio.Core;
using UnityEngine;

/// <summary>
/// The player's character: health with the Died event, the helper arrow, and the gun that the
/// SetGun message arms and the ShootFromPoint message fires.
/// </summary>
public class Hero : MonoBehaviour
{
    public float MaxHealth = 100;
    public bool Invincible;
    public PlayerDestinationHelper HelperArrow;
    public NpcHurtType Gun = NpcHurtType.GunShot;
    public float ShotDamage = 25;
    public float CloseCombatDamage = 10;

    private float health;

    public event EventHandler Died;

    /// <summary>
    /// Died is raised when health drops to zero.
    /// </summary>
    public float Health
    {
        get { return health; }
        set
        {
            bool wasAlive = health > 0;
            health = value;
            if (wasAlive && health <= 0 && Died != null)
            {
                Died(this, EventArgs.Empty);
            }
        }
    }

    void Start()
    {
        Health = MaxHealth;
    }

    /// <summary>
    /// An NPC's close-combat attack object coming into touch hurts the hero, unless Invincible.
    /// </summary>
    void OnTriggerEnter(Collider col)
    {
        NpcCore npc = col.GetComponentInParent<NpcCore>();
        if (!Invincible && npc != null && npc.CloseCombatAttackObject == col.transform)
        {
            Health = Math.Max(0, Health - CloseCombatDamage);
        }
    }

    public void SetGun(NpcHurtType gun)
    {
        Gun = gun;
    }

    /// <summary>
    /// Fires through a screen point of the main camera: the gun's ShootActivators flash and the NPC
    /// hit is hurt with the gun's type.
    /// </summary>
    public void ShootFromPoint(Vector3 screenPoint)
    {
        foreach (ShootActivator flash in GetComponentsInChildren<ShootActivator>())
        {
            flash.Shoot();
        }

        RaycastHit hit;
        if (!Physics.Raycast(Camera.main.ScreenPointToRay(screenPoint), out hit))
        {
            return;
        }
        NpcCore npc = hit.collider.GetComponentInParent<NpcCore>();
        if (npc != null)
        {
            npc.HurtNPC(ShotDamage, Gun);
        }
    }
}
