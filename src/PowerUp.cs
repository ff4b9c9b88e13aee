using BelveRio.Core;
using UnityEngine;

/// <summary>
/// Answers the PowerUpTrigger on the same object: the hero's touch restores the hero's health, an
/// NPC's touch takes the power-up away. Either way it disappears.
/// </summary>
public class PowerUp : MonoBehaviour
{
    void PlayerPowerUp()
    {
        PlayerUtility.Hero.Health = PlayerUtility.Hero.MaxHealth;
        gameObject.SetActive(false);
    }

    void NpcPowerUp(GameObject npc)
    {
        gameObject.SetActive(false);
    }
}
