/*
 * Turns pointer swipes on this surface into turning and raising or lowering the character held by
 * BuilderRoom. Pointer-down and pointer-exit events go to a SwipeHelper, Update advances it each
 * frame, and the OnDelta callback set up in Init applies each delta only while the mouse button or
 * a touch is held.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class CharacterBuilderSurface : MonoBehaviour, IPointerDownHandler, IPointerExitHandler
{
    public Selnetor.CharacterBuilderRoom BuilderRoom;
    private SwipeHelper swipe;
    private bool hasInitialized = false;
    public float yPositionRange = 1.8f;

    // Use this for initialization
    void Start()
    {
        Init();
    }
	
    // Update is called once per frame
    void Update()
    {
        swipe.Update();
    }

    /// <summary>
    /// Guarded by hasInitialized so that the helper and its callback are built only once.
    /// </summary>
    public void Init()
    {
        if (hasInitialized)
        {
            return;
        }
        swipe = new SwipeHelper();
        swipe.DominantDeltaOnly = true;
        hasInitialized = true;
        swipe.OnDelta = (delta) =>
        {
            if (Input.GetMouseButton(0) || Input.touchCount > 0)
            {
                // Example: delta (50, 100) turns the body 5 degrees about the up axis, against the
                // horizontal swipe, and gives a 0.5 upward step. Each step is clamped to
                // ±yPositionRange before it is added.
                float rotationY = -delta.x * 0.1f;
                float positionY = delta.y * 0.005f;
                positionY = Mathf.Clamp(positionY, -yPositionRange, yPositionRange);
                BuilderRoom.CharacterBodyRotation *= Quaternion.Euler(Vector3.up * rotationY);
                BuilderRoom.CharacterPosition += Vector3.up * positionY;
                // The total height is also kept within ±yPositionRange. The replacement vector has
                // zero x and z.
                if (BuilderRoom.CharacterPosition.y > yPositionRange)
                {
                    BuilderRoom.CharacterPosition = Vector3.up * yPositionRange;
                }
                if (BuilderRoom.CharacterPosition.y < -yPositionRange)
                {
                    BuilderRoom.CharacterPosition = Vector3.up * -yPositionRange;
                }
            }
        };
    }

    #region IPointerDownHandler implementation

    public void OnPointerDown(UnityEngine.EventSystems.PointerEventData eventData)
    {
        swipe.Down(eventData);
    }



    #endregion

    #region IPointerExitHandler implementation

    public void OnPointerExit(PointerEventData eventData)
    {
        swipe.Exit();
    }

    #endregion
}
