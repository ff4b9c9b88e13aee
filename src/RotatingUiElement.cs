/*
 * Spins a UI element around its z axis by a fixed angle each frame, in the chosen direction.
 */
using UnityEngine;

public class RotatingUiElement : MonoBehaviour
{
    private RectTransform RectTransform;
    public enum RotationDirection { Clockwise = 0, CounterClockwise = 1 }
    public RotationDirection Direction;
    public float rotationSpeed = 2.0f;


    // Use this for initialization
    void Start()
    {
        RectTransform = GetComponent<RectTransform>();
    }

    // Update is called once per frame
    void Update()
    {
        // A negative z angle turns the element clockwise on screen. At the default speed of 2 that
        // is 2 degrees per frame, so the turning rate depends on frame rate.
        var angle = Direction == RotationDirection.Clockwise ? -rotationSpeed : rotationSpeed;

        var rotation = new Vector3(0, 0, angle);
        var addRotation = Quaternion.Euler(rotation);

        RectTransform.localRotation *= addRotation;
    }
}
