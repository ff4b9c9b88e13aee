using UnityEngine;

public class MapMarkerComponent : MonoBehaviour
{
    public Transform InnerSphere;

    private float _scale;
    private float _increment = 3.0f;
    private float _maxScale = 11;

    private bool hasInitialized;

    /// <summary>
    /// Start is called once before the first execution of Update after the MonoBehaviour is created.
    /// </summary>
    private void Start()
    {
        Init();
    }

    /// <summary>
    /// Update is called every frame, if the MonoBehaviour is enabled.
    /// </summary>
    private void Update()
    {
        // Unscaled time keeps the pulse going while Time.timeScale is 0.
        _scale += _increment * Time.unscaledDeltaTime;

        InnerSphere.localScale = Vector3.one * _scale;

        // At 3 units per second, growing from 0.3 past 11 takes about 3.6 seconds. The pulse then
        // restarts at 0.3, not 0.
        if (_scale > _maxScale)
            _scale = 0.3f;
    }

    public void Init()
    {
        if (hasInitialized == true)
            return;

        _scale = 0;
        InnerSphere.localScale = Vector3.one * _scale;

        hasInitialized = true;
    }
}
