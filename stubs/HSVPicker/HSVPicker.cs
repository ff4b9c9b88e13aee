// Stand-in for the colour-picker widget: the host sets the picked colour.
using UnityEngine;

public class HSVPicker : MonoBehaviour
{
    public Color currentColor;
}
