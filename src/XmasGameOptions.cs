/*
 * Keeps one shared, lazily created set of game settings that callers read and change through
 * Instance.
 */
using UnityEngine;

public class XmasGameOptions {

    private static XmasGameOptions _instance;

    /// <summary>
    /// InvertY is not set here, so it starts false; every other setting starts at 1.
    /// </summary>
    public XmasGameOptions() {
        this.Difficulty = 1;
        this.LookSmoothing = 1f;
        this.LookSensitivity = 1f;

        this.MusicVolume = 1f;
        this.SFXVolume = 1f;
    }

    public static XmasGameOptions Instance {
        get {
            // The first read of Instance creates the object, and later reads return that same
            // object.
            if (XmasGameOptions._instance == null) {
                XmasGameOptions._instance = new XmasGameOptions();
            }

            return XmasGameOptions._instance;
        }
    }

    public int Difficulty { get; set; }
    public bool InvertY { get; set; }

    public float LookSensitivity { get; set; }
    public float LookSmoothing { get; set; }

    public float MusicVolume { get; set; }
    public float SFXVolume { get; set; }
}
