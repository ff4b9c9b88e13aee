/*
 * Drives the screen blood overlays from the hero's health and regenerates that health over time.
 * Each frame the health ratio sets the colour of every splatter, between BaseColor and its
 * FullColor inside its range. Health then grows by RegenHealthRate per second, capped at
 * MaxHealth. The regen rate comes from the difficulty option at Start and again through
 * SetDifficulty.
 */
using System;
using BelveRio.Core;
using UnityEngine;
using UnityEngine.UI;

public class fpsShooterHealth : MonoBehaviour, IDifficultySettable
{
	public fpsShooterHealth() {}

    [Serializable]
    public class SplatterInfo
    {
        public Graphic Splatter;
        public Vector2 EffectiveRange = new Vector2();
        public Color FullColor = Color.red;
    }

    public Color BaseColor = Color.red;
    public float RegenHealthRate = 0.0f;
    public SplatterInfo[] Splatters;
    private DifficultySetting diff_regenRate;
    private Hero hero;

    void Start()
    {
        // Built from the inspector rate before that field is overwritten below; SetDifficulty
        // relies on it, so it needs Start to have run first.
        diff_regenRate = new DifficultySetting(RegenHealthRate, 20, 0.03f);
        hero = PlayerUtility.Hero;

        foreach (SplatterInfo splat in Splatters)
        {
            splat.Splatter.gameObject.SetActive(true);
            splat.Splatter.color = BaseColor;
        }

        RegenHealthRate = diff_regenRate.GetValue(XmasGameOptions.Instance.Difficulty);
    }

    void Update()
    {
        // Nothing changes once health reaches zero, so a dead hero neither regenerates nor updates
        // the overlays.
        if (PlayerUtility.Hero.Health <= 0.0f) return;

        float ratio = PlayerUtility.Hero.Health / PlayerUtility.Hero.MaxHealth;

        foreach (SplatterInfo splat in Splatters)
        {
            ApplyRange(ratio, splat.EffectiveRange, splat.Splatter, splat.FullColor);
        }

        PlayerUtility.Hero.Health += RegenHealthRate * Time.deltaTime;
        if (PlayerUtility.Hero.Health > PlayerUtility.Hero.MaxHealth)
        {
            PlayerUtility.Hero.Health = PlayerUtility.Hero.MaxHealth;
        }
    }
    private void ApplyRange(float ratio, Vector2 range, Graphic splatter, Color col)
    {
        // Example with range (0.2, 0.6): a ratio of 0.4 gives blend 0.5, halfway between the
        // colours; 0.2 gives the full colour and 0.6 gives BaseColor. Above the range the splatter
        // stays BaseColor, and below it stays the full colour.
        if (ratio >= range.x && ratio <= range.y)
        {
            float blend = 1.0f;
            float dist = ratio - range.x;
            float max = range.y - range.x;
            if (dist != 0.0f)
            {
                blend = 1.0f - (dist / max);
            }
            splatter.color = Color.Lerp(BaseColor, col, blend);
        }
        else if (ratio >= range.y)
        {
            splatter.color = BaseColor;
        }
        else if (ratio < range.x)
        {
            splatter.color = col;
        }
    }

    public void SetDifficulty(int diff)
    {
        RegenHealthRate = diff_regenRate.GetValue(diff);
    }
}
