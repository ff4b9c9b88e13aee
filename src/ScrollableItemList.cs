using UnityEngine;

/// <summary>
/// Holds the BindableList that screens such as ShootTargetSelector bind their items into.
/// </summary>
public class ScrollableItemList : MonoBehaviour
{
    public BindableList BindableList;

    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {

    }
}
