/*
 * Stages and plays a timed ending sequence. Start hides the pillar 15 units below its placed spot,
 * raises the chains 22 units above theirs, and collects the ending lights before hiding them.
 * StartEnding shows everything, records the brightest scene light and restarts the shared timer.
 * Each frame while that timer runs, Update moves the pillar up and the chains down, dims the scene
 * lights and brightens the ending lights, all driven by the same ratio. The timer's action then
 * arms the pillar's trigger.
 */
using BelveRio.Core;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class HellraiserEnding : MonoBehaviour
{
	public Transform KrampusPosition;
	public Transform PlayerPosition;

	public Transform Pillar;
	public Transform PointLightCollection;
	public Transform ChainCollection;

	public Transform PillarParticles;

	public AudioSource EndingMusic;

	private void Start()
	{
		PillarParticles.gameObject.SetActive(false);

		PillarLerp.LerpFunc = Vector3.Lerp;
		// Min is taken from the placed position before the pillar moves, so Max keeps the spot it
		// rises back to.
		PillarLerp.Min = Pillar.position + Vector3.down * PillarDrop;
		PillarLerp.Max = Pillar.position;
		Pillar.position = PillarLerp.Min;

		ChainLerp.LerpFunc = Vector3.Lerp;
		ChainLerp.Min = ChainCollection.position + Vector3.up * ChainDrop;
		ChainLerp.Max = ChainCollection.position;
		ChainCollection.position = ChainLerp.Min;

		StartTimer = new ActionTimer(13, () => { Pillar.GetComponent<PillarCollision>().IsReady = true; });

		// Passing true includes inactive lights, so the lights are found before the collection is
		// hidden.
		EndingLights = PointLightCollection.GetComponentsInChildren<Light>(true).ToList();

		PointLightCollection.gameObject.SetActive(false);
	}

	private void SetUpLights()
	{
		// FindObjectsOfType only returns active lights, so StartEnding activates the ending lights
		// first. They are then removed here so the fade never clamps them, and their intensity does
		// not set the level the fade starts from.
		AllLights = UnityEngine.Object.FindObjectsOfType<Light>().ToList();
		for (int i = 0; i < AllLights.Count; i++)
		{
			var light = AllLights[i];
			if (light.intensity > highestLight && !EndingLights.Contains(light))
				highestLight = light.intensity;
			if (EndingLights.Contains(light))
			{
				AllLights.Remove(light);
				i--;
			}
		}
		foreach (var light in EndingLights)
		{
			light.intensity = 0;
		}
	}

	private ActionTimer StartTimer;

	private List<Light> AllLights;
	private List<Light> EndingLights;
	private float highestLight;

	public void SetGlobalLightFadeOut(float ratio)
	{
		// With highestLight 2 and ratio 0.25, the target is 1.5.
		var target = Mathf.Lerp(highestLight, 0, ratio);

		foreach (var sceneLight in AllLights)
		{
			if (sceneLight == null)
				continue;
			// Lights already dimmer than the target are left alone, so the fade only lowers
			// intensities and never raises them.
			if (sceneLight.intensity < target)
				continue;
			sceneLight.intensity = target;
		}
	}

	public void StartEnding()
	{
		StartTimer.Reset();
		PlayerUtility.Hero.Invincible = true;
		PointLightCollection.gameObject.SetActive(true);
		PillarParticles.gameObject.SetActive(true);
		Pillar.gameObject.SetActive(true);
		ChainCollection.gameObject.SetActive(true);
		SetUpLights();

		StartTimer.Start();

		if (EndingMusic != null)
		{
			LevelContext.Current.Music.StopAllMusic();
			EndingMusic.gameObject.SetActive(true);
			EndingMusic.Play();
		}
	}

	private float PillarDrop = 15;
	private float ChainDrop = 22;
	private float endLightIntensity = 8;

	public class LerpCollection<T>
	{
		public T Min { get; set; }

		public T Max { get; set; }

		public Func<T, T, float, T> LerpFunc { get; set; }

		/// <summary>
		/// LerpFunc must be set first, because both overloads call it directly.
		/// </summary>
		public T Lerp(float ratio)
		{
			return LerpFunc(Min, Max, ratio);
		}

		public T Lerp(ActionTimer timer)
		{
			return LerpFunc(Min, Max, timer.Ratio);
		}
	}

	private LerpCollection<Vector3> PillarLerp = new LerpCollection<Vector3>();
	private LerpCollection<Vector3> ChainLerp = new LerpCollection<Vector3>();

	private void Update()
	{
		// Pressing O starts the ending from the keyboard.
		if (Input.GetKeyDown(KeyCode.O))
		{
			StartEnding();
		}

		StartTimer.Update();

		if (StartTimer.Enabled)
		{
			Pillar.position = PillarLerp.Lerp(StartTimer);

			ChainCollection.position = ChainLerp.Lerp(StartTimer);

			SetGlobalLightFadeOut(StartTimer.Ratio);
			foreach (var light in EndingLights)
			{
				// With ratio 0.5, each ending light sits at 4 on the way to 8.
				light.intensity = Mathf.Lerp(0, endLightIntensity, StartTimer.Ratio);
			}
		}
	}
}
