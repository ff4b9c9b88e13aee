/*
 * Lets the user pan, zoom and pick points on a 3D map shown behind the UI. On activation the map
 * object is instantiated once, its starting height sets the zoom limits, and a marker is drawn for
 * each coordinate in BoundPoints. A click raycasts through the map's camera and adds a marker plus
 * a coordinate; Single mode replaces the previous point. Held direction and zoom buttons set state
 * that Update applies every frame, and Update hides each direction button once the map passes the
 * scene's bounds that way.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Evlanix.StoryBuilder.StoryParts;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityCore;

public class MapNavigator : MonoBehaviour, IPointerDownHandler
{
    // Camera Movement
    private float CamerMoveSpeed = 4.2f;
    public MapSelectionType SelectionType;

    //Camera Movement Controls
    public MapNavigator3DObject MapObject;

    public ScreenButton TopButton;
    public ScreenButton RightButton;
    public ScreenButton BottomButton;
    public ScreenButton LeftButton;

    //Zoom Controls
    public ZoomButton ZoomIn;
    public ZoomButton ZoomOut;

    /// <summary>
    /// With an original height of 100, this gives a zoom range of -75 to 520.
    /// </summary>
    private float ZoomRange = 350f;
    private float zoomOriginalY = 0f;
    private float zoomMaxY = 0f;
    private float zoomMinY = 0f;

    private bool isZoomingIn = false;
    private bool isZoomingOut = false;
    float zoomSpeed = 3.3f;

    public enum MapSelectionType
    {
        Single,
        Multiple
    }

    /// <summary>
    /// Pairs each marker object with its position. BoundPoints holds the coordinates that callers
    /// read back.
    /// </summary>
    protected List<MapPoint> MapPoints = new List<MapPoint>();

    public List<MapCoord> BoundPoints = new List<MapCoord>();
    public UnityEngine.UI.Button ClearButton;

    public Transform MarkerObject;

    private RectTransform rectTransform;

    public void Start()
    {
        rectTransform = GetComponent<RectTransform>();

        // In MoveCamera, x moves world X and y moves world Z: Top is +Z, Right is +X, Bottom is -X
        // and Left is -Z. The last button pressed wins.
        TopButton.MouseDownCallback = () =>
        {
            camMove = new Vector2(0, 1);
        };
        RightButton.MouseDownCallback = () =>
        {
            camMove = new Vector2(1, 0);
        };
        BottomButton.MouseDownCallback = () =>
        {
            camMove = new Vector2(-1, 0);
        };
        LeftButton.MouseDownCallback = () =>
        {
            camMove = new Vector2(0, -1);
        };

        TopButton.MouseUpCallback = ClearMove;
        RightButton.MouseUpCallback = ClearMove;
        BottomButton.MouseUpCallback = ClearMove;
        LeftButton.MouseUpCallback = ClearMove;

        //Zoom
        ZoomIn.OnUp = ZoomInUp;
        ZoomIn.OnDown = ZoomInDown;
        ZoomOut.OnUp = ZoomOutUp;
        ZoomOut.OnDown = ZoomOutDown;

        ClearButton.onClick.AddListener(ClearClick);
    }

    //Zoom Functions
    private void ZoomInDown()
    {
        isZoomingIn = true;
    }

    private void ZoomInUp()
    {
        isZoomingIn = false;
    }

    private void ZoomOutDown()
    {
        isZoomingOut = true;
    }

    private void ZoomOutUp()
    {
        isZoomingOut = false;
    }

    private void ClearClick()
    {
        ClearMapPoints();
    }

    /// <summary>
    /// Returns the live list, not a copy.
    /// </summary>
    public List<MapCoord> GetMapPoints()
    {
        if (BoundPoints == null)
        {
            BoundPoints = new List<MapCoord>();
        }
        return BoundPoints;
    }

    private Vector2? camMove;
    void ClearMove()
    {
        camMove = null;
    }


    private MapNavigator3DObject _map3DInstance;
    /// <summary>
    /// Moves the map object itself and leaves its height unchanged.
    /// </summary>
    public void MoveCamera(Vector2 move)
    {
        if (_map3DInstance != null)
        {
            float newX = _map3DInstance.transform.position.x + move.x;
            float newY = _map3DInstance.transform.position.y;
            float newZ = _map3DInstance.transform.position.z + move.y;
            _map3DInstance.transform.position = new Vector3(newX, newY, newZ);
        }
    }

    /// <summary>
    /// Zooming in raises the map's Y by zoomSpeed each frame and zooming out lowers it; the result
    /// is clamped to the limits set in UiActivated.
    /// </summary>
    public void ZoomCamera()
    {
        if (_map3DInstance != null)
        {
            float newX = _map3DInstance.transform.position.x;
            float newY = _map3DInstance.transform.position.y;
            float newZ = _map3DInstance.transform.position.z;


            if (isZoomingIn)
            {
                newY = newY + zoomSpeed;
            }
            if (isZoomingOut)
            {
                newY = newY - zoomSpeed;
            }

            //Check Bounds
            if (newY < zoomMinY)
            {
                newY = zoomMinY;
            }

            //Check bounds
            if (newY > zoomMaxY)
            {
                newY = zoomMaxY;
            }

            _map3DInstance.transform.position = new Vector3(newX, newY, newZ);
        }
    }

    public void Update()
    {
        //Locks Camera Moving from button to 2d plane/routine
        if (camMove != null)
        {
            MoveCamera(camMove.Value * CamerMoveSpeed);
        }

        if (isZoomingIn || isZoomingOut)
        {
            ZoomCamera();
        }

        if (_map3DInstance != null)
        {
            // Each button hides once the map reaches the scene edge in its direction; for example,
            // Top hides when z reaches SceneMapTopLeft.z.
            TopButton.gameObject.SetActive(!(_map3DInstance.transform.position.z >= StoryContext.Current.SceneMapTopLeft.z));
            RightButton.gameObject.SetActive(!(_map3DInstance.transform.position.x >= StoryContext.Current.SceneMapBottomRight.x));
            LeftButton.gameObject.SetActive(!(_map3DInstance.transform.position.z <= StoryContext.Current.SceneMapBottomRight.z));
            BottomButton.gameObject.SetActive(!(_map3DInstance.transform.position.x <= StoryContext.Current.SceneMapTopLeft.x));
        }
    }

    public void UiActivated()
    {
        if (_map3DInstance == null)
        {
            _map3DInstance = Instantiate(MapObject) as MapNavigator3DObject;
            // Captured only on the first instantiation, so later activations zoom around the same
            // height.
            zoomOriginalY = _map3DInstance.transform.position.y;
        }
        _map3DInstance.gameObject.SetActive(true);
        // Hides the app background and shows the game scene parent so the map is visible.
        MobileUIManager.Current.ApplicationBackground.gameObject.SetActive(false);

        //set true when starting gameScene
        MobileUIManager.Current.GameSceneParent.gameObject.SetActive(true);

        //ZOOM Setup, around the height the map was made at
        zoomMinY = zoomOriginalY - (ZoomRange * .5f);
        zoomMaxY = zoomOriginalY + (ZoomRange * 1.2f);
        //Zoom END


        foreach (var item in BoundPoints)
        {
            AddMapGameObject(new Vector3(item.X, item.Y, item.Z));
        }

        ClearButton.gameObject.SetActive(SelectionType == MapSelectionType.Multiple);
    }

    public void UiDeactivated()
    {
        //set false when leaving gameScene
        if (_map3DInstance != null)
        {
            _map3DInstance.gameObject.SetActive(false);
        }

        MobileUIManager.Current.ApplicationBackground.gameObject.SetActive(true);
        MobileUIManager.Current.GameSceneParent.gameObject.SetActive(false);

        foreach (var mp in MapPoints)
        {
            Destroy(mp.Marker.gameObject);
        }
        MapPoints.Clear();
    }

    /// <summary>
    /// Casts a ray from the map's own camera. A miss adds nothing; a hit in Single mode clears
    /// existing points first.
    /// </summary>
    public void OnPointerDown(PointerEventData eventData)
    {
        if (_map3DInstance == null)
        {
            return;
        }

        RaycastHit hit;
        hit = new RaycastHit(); var ray = _map3DInstance.MapCamera.ScreenPointToRay(eventData.position);


        if (Physics.Raycast(ray, out hit))
        {
            if (SelectionType == MapSelectionType.Single)
            {
                ClearMapPoints();
            }

            AddMapPoint(hit.point);
        }
    }

    private void AddMapGameObject(Vector3 pos)
    {
        Transform item = Instantiate(MarkerObject, pos, Quaternion.identity) as Transform;

        MapPoints.Add(new MapPoint(pos, item));
    }

    /// <summary>
    /// Records both the marker and the coordinate. AddMapGameObject alone, used when restoring,
    /// only draws.
    /// </summary>
    private void AddMapPoint(Vector3 pos)
    {
        AddMapGameObject(pos);
        BoundPoints.Add(new MapCoord()
        {
            X = pos.x,
            Y = pos.y,
            Z = pos.z
        });
    }

    /// <summary>
    /// Empties both lists, so GetMapPoints then returns nothing.
    /// </summary>
    public void ClearMapPoints()
    {
        foreach (var mp in MapPoints)
        {
            Destroy(mp.Marker.gameObject);
        }
        MapPoints.Clear();
        BoundPoints.Clear();
    }

    public void Bind(IEnumerable<MeetingLocation> list)
    {
        Bind(list.ToArray());
    }

    /// <summary>
    /// Clears the lists, then keeps every position that is not zero. Markers for these positions
    /// are drawn at the next UiActivated. A null array leaves the lists empty.
    /// </summary>
    public void Bind(params MeetingLocation[] list)
    {
        ClearMapPoints();
        if (list == null)
        {
            return;
        }

        foreach (var item in list)
        {
            if (!item.Position.IsZero())
            {
                BoundPoints.Add(item.Position);
            }
        }

    }

    /// <summary>
    /// An immutable pair of a clicked position and its marker.
    /// </summary>
    public class MapPoint
    {
        public MapPoint(Vector3 pos,Transform marker)
        {
            Position = pos;
            Marker = marker;
        }

        public Vector3 Position { get; private set; }
        public Transform Marker  { get; private set; }
    }
}
