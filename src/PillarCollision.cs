/*
 * Ends the level when the player enters the pillar's trigger after it has been armed. On the first
 * such entry it plays an optional spoken line, shows the end display and fades the HUD to black.
 * It then has the level advance once the fade finishes.
 */
using UnityEngine;

public class PillarCollision : MonoBehaviour
{
	public Transform EndDisplay;
	public float ScreenFadeTime = 5;
	public AudioSource EndingPhrase;

	public bool IsReady { get; set; }

	private bool hasStartedFade;

	private void OnTriggerEnter(Collider other)
	{
		// The flag makes later entries do nothing, so the fade and the level change run once.
		if (hasStartedFade)
			return;
		if (!IsReady)
			return;

		if (other.HasTag("Player"))
		{
			hasStartedFade = true;
			if (EndingPhrase != null)
			{
				EndingPhrase.gameObject.SetActive(true);
				EndingPhrase.Play();
			}
			EndDisplay.gameObject.SetActive(true);
			BelveRio.Core.LevelContext.Current.HUD.FadeOut(Color.black, ScreenFadeTime);
			BelveRio.Core.LevelContext.Current.HUD.OnFadeEnd = () => { BelveRio.Core.LevelContext.Current.GoToNextLevel(); };
		}
	}

	private void Start()
	{
	}

	private void Update()
	{
	}
}
