using UnityEngine;
using System.IO;
using System.Collections.Generic;
using System.Linq;

public class XmasSettingsLoader : MonoBehaviour 
{

    /// <summary>
    /// Static, so settings load only once per run even when a scene with this loader is reloaded.
    /// </summary>
    public static bool HasLoadedSettings { get; private set; }

	public XmasSettingsLoader() {}

	void Start () 
    {
        if (!HasLoadedSettings)
        {
            if (!LoadSettingsFromFile())
            {
                //default values
                XmasGameOptions.Instance.Difficulty = 1;
                XmasGameOptions.Instance.InvertY = false;
                XmasGameOptions.Instance.LookSensitivity = .5f;
                XmasGameOptions.Instance.LookSmoothing = .5f;
                XmasGameOptions.Instance.MusicVolume = .8f;
            }

            HasLoadedSettings = true;
        }
	}

    private bool LoadSettingsFromFile()
    {
        try
        {
            string settingsPath = GetSettingsFilePath();
            string line = File.ReadAllText(settingsPath);

            // The file holds six space-separated numbers in this order: difficulty, invertY as 1
            // or 0, sensitivity, smoothing, music volume and sound effects volume. The defaults
            // would be written as "1 0 0.5 0.5 0.8 1". A file of five keeps the sound effects
            // volume as it is.
            string[] data = line.Split(' ');
            // Tokens that fail to parse are dropped. With fewer than five numbers an index below
            // throws, and Start then applies the defaults to every option but the sound effects
            // volume.
            float[] numbers = ParseFloats(data);

            XmasGameOptions.Instance.Difficulty = (int)numbers[0];
            XmasGameOptions.Instance.InvertY = numbers[1] == 1;
            XmasGameOptions.Instance.LookSensitivity = numbers[2];
            XmasGameOptions.Instance.LookSmoothing = numbers[3];
            XmasGameOptions.Instance.MusicVolume = numbers[4];
            if (numbers.Length > 5) XmasGameOptions.Instance.SFXVolume = numbers[5];
            return true;
        }
        catch (System.Exception ex)
        {
            Debug.Log(string.Format("failed loading settings from file : {0}", ex));
        }
        return false;
    }

    /// <summary>
    /// Writes the same six-number format that LoadSettingsFromFile reads. Failures are only
    /// logged, and the options stay in memory.
    /// </summary>
    public void SaveSettings()
    {
        try
        {
            List<float> ValueList = new List<float>();
            ValueList.Add((float)XmasGameOptions.Instance.Difficulty);
            ValueList.Add(XmasGameOptions.Instance.InvertY ? 1.0f : 0.0f);
            ValueList.Add(XmasGameOptions.Instance.LookSensitivity);
            ValueList.Add(XmasGameOptions.Instance.LookSmoothing);
            ValueList.Add(XmasGameOptions.Instance.MusicVolume);
            ValueList.Add(XmasGameOptions.Instance.SFXVolume);


            string stringData = string.Join(" ", ValueList.Select(x => x.ToString()).ToArray());
            string path = GetSettingsFilePath();
            File.WriteAllText(path, stringData);
        }
        catch (System.Exception ex)
        {
            Debug.Log(string.Format("failed saving settings : {0}", ex));
        }
    }

    private float[] ParseFloats(string[] numbers)
    {
        //parse floats
        List<float> floats = new List<float>();
        foreach (string s in numbers)
        {
            float val;
            if (float.TryParse(s, out val))
            {
                floats.Add(val);
            }
        }

        return floats.ToArray();
    }

    private string GetSettingsFilePath()
    {
        // The file is settings.dat under Application.persistentDataPath.
        return Path.Combine(Application.persistentDataPath, "settings.dat");
    }

	void Update () 
    {
	
	}
}
