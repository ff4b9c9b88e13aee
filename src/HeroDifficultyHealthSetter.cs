/*
 * Sets the Hero's maximum health from a difficulty setting built on its authored maximum. On a
 * difficulty change, it keeps current health at the same fraction of the new maximum.
 */
using BelveRio.Core;
using UnityEngine;

public class HeroDifficultyHealthSetter : MonoBehaviour, IDifficultySettable
{
    private Hero hero;
    private DifficultySetting diff_MaxHealth;

	// Use this for initialization
	void Start () 
    {
        hero = GetComponent<Hero>();


        diff_MaxHealth = new DifficultySetting(hero.MaxHealth, 1.8f, 0.6f);

        hero.MaxHealth = diff_MaxHealth.GetValue(XmasGameOptions.Instance.Difficulty);
        hero.Health = hero.MaxHealth;
    }

    public void SetDifficulty(int diff)
    {
        Debug.Log("SETTING HERO HEALTH!!");
        float ratio = 0;
         
        // With 50 of 100 health the ratio is 0.5, so a new maximum of 180 sets health to 90. With
        // zero health the ratio stays 0 and health stays 0.
        if(hero.Health != 0 )
        {
            ratio = hero.Health / hero.MaxHealth;
        }

         Debug.Log(ratio);
        hero.MaxHealth = diff_MaxHealth.GetValue(diff);
        hero.Health = hero.MaxHealth * ratio;

    }
}
