/*
 * On the hero's death, sets the ambient fader to full ratio and zeroes and hides each light in
 * Otherlights.
 */
using BelveRio.Core;
using System;
using UnityEngine;
using Selnetor;

public class PlayerDeathAmbientLightRestore : MonoBehaviour
{
	public Color DefaultAmbientLight { get; set; }

	private AmbientLightFader AmbientControl;


	private void Start()
	{
		AmbientControl = new AmbientLightFader();
		AmbientControl.Init();

		// Otherlights must be assigned before the hero dies, because iterating a null array
		// throws.
		PlayerUtility.Hero.Died += Hero_Died;
	}

	private void Hero_Died(object sender, EventArgs e)
	{
		AmbientControl.SetLightRatio(1);
		foreach (var light in Otherlights)
		{
			light.intensity = 0;
			light.gameObject.SetActive(false);
		}
	}

	private void Update()
	{
	}

	public Light[] Otherlights { get; set; }
}
