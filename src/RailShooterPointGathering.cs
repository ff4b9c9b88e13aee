using BelveRio.Core;
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using UnityEngine;

public class RailShooterPointGathering : MonoBehaviour
{
	public const string FilePath = @"C:\Users\DevUser\Desktop\My Projects\points.xml";

	private Transform HeroPosition;
	private Transform HeroRotation;

	public List<PlayerPoint> Points = new List<PlayerPoint>();

	public class PlayerPoint
	{
		public Vector3 Position { get; set; }

		public Vector3 Rotation { get; set; }
	}

	private void Start()
	{
		HeroPosition = PlayerUtility.Current.transform;
		// The rotation comes from the child camera rather than the hero root, so it includes where
		// the view is pointing.
		HeroRotation = HeroPosition.GetComponentInChildren<Camera>().transform;
	}

	private void Update()
	{
		if (Input.GetKeyDown(KeyCode.I))
		{
			// The rotation is stored as Euler angles in degrees, as Unity reports them.
			Points.Add(new PlayerPoint { Position = HeroPosition.position, Rotation = HeroRotation.rotation.eulerAngles });

			var serializer = new XmlSerializer(Points.GetType());
			// FileMode.Create truncates the file, so each save holds the full list and replaces
			// the earlier one.
			using (var stream = new System.IO.FileStream(FilePath, System.IO.FileMode.Create))
			{
				serializer.Serialize(stream, Points);
			}

			Debug.Log("saved points! " + DateTime.Now.ToString());
		}
	}
}
