using UnityEngine;

public class MapNavigator3DObject : MonoBehaviour
{
    public Camera MapCamera;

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
        // Each frame this keeps the object inside the map rectangle on the XZ plane and leaves y
        // alone. It needs StoryContext.Current to exist.
        float xPos = transform.position.x;
        float yPos = transform.position.y;
        float zPos = transform.position.z;

        Vector3 topLeft = StoryContext.Current.SceneMapTopLeft;
        Vector3 bottomRight = StoryContext.Current.SceneMapBottomRight;

        if (xPos < topLeft.x)
        {
            xPos = topLeft.x;
        }

        // The max-x check runs after the min-x check, so if the bounds are inverted, bottomRight.x
        // wins.
        if (xPos > bottomRight.x)
        {
            xPos = bottomRight.x;
        }

        // topLeft holds the larger z and bottomRight the smaller.
        if (zPos < bottomRight.z)
        {
            zPos = bottomRight.z;
        }

        if (zPos > topLeft.z)
        {
            zPos = topLeft.z;
        }

        transform.position = new Vector3(xPos, yPos, zPos);
    }

    public void Init()
    {
        if (hasInitialized == true)
            return;

        hasInitialized = true;
    }
}
