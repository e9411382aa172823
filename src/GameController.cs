/*
 * Runs a turn-based grid game in which players draw wires between adjacent points, and a player
 * who closes the fourth side of a box claims it and moves again. Start builds the point, wire and
 * box sprites, and StartGame leads into NewTurn. NewTurn cycles PlayerTurn, loads that player's
 * colored sprites, and then either enables input for a human, whose drag SelectPoint follows, or
 * plays random moves for a CPU. Both paths end in CheckOrWriteWires, which paints the wire and any
 * completed boxes and calls CheckTurnBoxes. That call gives the same player another move, passes
 * the turn, or, once every box is claimed, ranks the players and loads the scores scene. Whether a
 * wire or box is taken is held only in which sprite its renderer shows, while camera panning,
 * zoom, a clock, pause and the hand-off of results between scenes run alongside.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class GameController : MonoBehaviour
{
    /// <summary>
    /// Shared audio and transition controller; OnLevelWasLoaded passes it on to the next scene's
    /// controller.
    /// </summary>
    public AudioController ac;

    [Header("Camera, Cursor, Grid")]
    public Camera MainCamera;
    /// <summary>
    /// ZoomLevel goes down when zooming in; 1 is the closest view and ZoomMaxLevel the full-grid
    /// view.
    /// </summary>
    public int ZoomLevel;
    public int ZoomMaxLevel;
    /// <summary>
    /// KeyAxis is refreshed from the keyboard each Update and ButtonAxis by the on-screen arrow
    /// handlers; TotalAxis is whichever of the two the running MoveCamera follows.
    /// </summary>
    Vector2Int KeyAxis, ButtonAxis, TotalAxis;
    enum MovingCameraStates { Static, MovingWithKeys, MovingWithButtons }
    /// <summary>
    /// Stays non-Static while a MoveCamera coroutine runs, so Update does not start a second one.
    /// </summary>
    MovingCameraStates MovingCameraState;
    /// <summary>
    /// Sum of the real, post-clamp pan moves; ChangeCameraZoom rebuilds the camera position from
    /// it.
    /// </summary>
    public Vector2 MovedCamera;
    public int GridSize;
    /// <summary>
    /// Boxes claimed by all players together; the game ends when it reaches (GridSize - 1) squared.
    /// </summary>
    int TotalBoxes;
    public bool CanControl = true;
    public bool DontDoPlayersAnim;
    public bool RandomizePlayers;
    public float CameraSpeed = 1;
    public enum PlayerColors { Red, Blue, Yellow, Green, Orange, LightBlue }
    [Header("Player")]
    private int PlayerTurn = -1;
    [Serializable]
    public class Player
    {
        public bool CPU;
        public PlayerSlotContainer PlayerSlot;
        [SerializeField]
        private int _PlayerBoxes;
        /// <summary>
        /// Rank written by CheckTurnBoxes; 0 is first place, tied players share a rank, and it
        /// indexes PlayerScoreNumber.
        /// </summary>
        [HideInInspector]
        public int PlayerScore;
        [HideInInspector]
        public int PlayerNumber;
        /// <summary>
        /// Setting this also writes the value into the slot's box counter text, so PlayerSlot must
        /// be assigned first.
        /// </summary>
        public int PlayerBoxes
        {
            get { return _PlayerBoxes; }
            set {
                PlayerSlot.PlayerBoxNumber.text = value.ToString();
                _PlayerBoxes = value;
            }
        }
    }
    public List<Player> Players = new List<Player>();
    public List<Player> ScoredPlayers = new List<Player>();
    /// <summary>
    /// CpuMadeBox tells NewTurn's CPU loop to move again; CpuCounter counts CPU players as Start
    /// names them.
    /// </summary>
    bool CpuMadeBox; int CpuCounter;
    [Header("Point")]
    public PointController PointPrefab;
    /// <summary>
    /// Indexed [x, y] with x rightward and y upward; point (x, y) sits at world (2x - GridSize + 1,
    /// 2y - GridSize + 1).
    /// </summary>
    public PointController[,] Points;
    [Header("Music")]
    public AudioClip StartFanfareClip;
    public AudioClip PlayerTurnClip, CpuTurnClip, SelectWireClip, DeselectWireClip, CreateBox, CreateBoxes;
    public AudioClip GameOverFanfareClip;
    [Header("Wire")]
    public LineRenderer DefaultWirePrefab;
    LineRenderer DefaultWireTemp;
    [Space]
    public Sprite HorizontalWire;
    public Sprite VerticalWire;
    [Space]
    public Sprite HorizontalNullWire;
    public Sprite HorizontalRedWire, HorizontalBlueWire, HorizontalYellowWire, HorizontalGreenWire, HorizontalOrangeWire, HorizontalLightblueWire;
    [Space]
    public Sprite VerticalNullWire;
    public Sprite VerticalRedWire, VerticalBlueWire, VerticalYellowWire, VerticalGreenWire, VerticalOrangeWire, VerticalLightblueWire;
    [HideInInspector]
    public SpriteRenderer[,] HorizontalWires, VerticalWires;
    [Header("Box")]
    public Sprite NullBox;
    public Sprite RedBox, BlueBox, YellowBox, GreenBox, OrangeBox, LightblueBox;
    /// <summary>
    /// Boxes[x, y] has HorizontalWires[x, y] and [x, y + 1] as bottom and top, and VerticalWires[x,
    /// y] and [x + 1, y] as left and right.
    /// </summary>
    SpriteRenderer[,] Boxes;
    [HideInInspector]
    public PointController PressedPoint, SelectedPoint;
    [Header("Shadow")]
    public SpriteRenderer ShadowPrefab;
    public Color NullColor;
    public Color RedColor, BlueColor, YellowColor, GreenColor, OrangeColor, LightblueColor;
    [HideInInspector]
    public SpriteRenderer PressedShadow, SelectedShadow;
    [Header("Misc.")]
    public SpriteRenderer SpritePrefab;
    public SpriteRenderer RestrictedPointPrefab;
    /// <summary>
    /// The current player's colored sprites, set by NewTurn and painted by CheckOrWriteWires.
    /// </summary>
    private Sprite HorizontalTempWire, VerticalTempWire, TempBox;
    [Header("UI")]
    public Text HourDigit; public Text TwoPoints; public Text MinuteDigit;
    public Text Info;
    public float PlayerSelectionAnimSpeed;
    public Button UpArrowButton, RightArrowButton, DownArrowButton, LeftArrowButton, PlusZoomButton, MinusZoomButton, PauseButton;
    public NewPlayerSlotContainer NewPlayerSlot;
    public bool SkipNewTurnAnim;
    public Sprite[] PlayerScoreNumber;
    public Sprite PlayerSlotScored;
    public Animator GameOverAnim;
    public Text GridWarningText;
    public GameObject PauseMenu;
    public Image PlayerPauseSlotImage; public Text PlayerPauseText;

    void Start()
    {
        // CanControl is cleared here and set again in NewTurn when a human's turn starts.
        CanControl = false;
        if (GridSize >= 100)
        {
            GridWarningText.gameObject.SetActive(true);
            GridWarningText.text += $"{GridSize}x{GridSize}";
        }
        // One zoom level per five points, plus one when GridSize divided by 5 leaves a remainder
        // other than 0 or 1; GridSize 12 gives 2 + 1 = 3, while 11 and 10 give 2.
        ZoomMaxLevel = (GridSize / 5);
        if ((GridSize - 1) % 5 > 0 && GridSize % 5 > 0) ZoomMaxLevel++;
        ZoomLevel = Mathf.Clamp(ZoomMaxLevel, 0, 5);
        // Up to five levels, the game opens fully zoomed out with a half-height of GridSize + 1, a
        // one-unit margin around the outer points.
        if (ZoomMaxLevel <= 5) MainCamera.orthographicSize = GridSize + 1;
        else MainCamera.orthographicSize = ZoomLevel * 5 + 1;
        // Setting x to size × aspect − size puts the view's left edge at −size, so the grid fills
        // a square on the left; size 6 at a 16:9 aspect puts x at about 4.67.
        MainCamera.transform.position = new Vector3((MainCamera.orthographicSize * MainCamera.aspect) - MainCamera.orthographicSize, 0, -50);
        // With a single zoom level there is nothing to zoom into or pan across.
        if (ZoomMaxLevel <= 1)
        {
            PlusZoomButton.interactable = false;
            UpArrowButton.interactable = false; RightArrowButton.interactable = false;
            DownArrowButton.interactable = false; LeftArrowButton.interactable = false;
        }
        MinusZoomButton.interactable = false;
        int PlayerCounter = 1;
        for (byte i = 0; i < Players.Count; i++)
        {
            Debug.Log($"i: {i}, CPU: {Players[i].CPU}, PlayerC: {Players.Count}");
            Players[i].PlayerNumber = i;
            PlayerSlotContainer PlayerSlot = Players[i].PlayerSlot;
            if (!Players[i].CPU)
            {
                // A human slot still showing that hint text or blank gets "Player 1", "Player 2"
                // and so on, counted only among renamed humans.
                if (PlayerSlot.PlayerName.text == "MAX 11 CHAR" || PlayerSlot.PlayerName.text == string.Empty)
                {
                    PlayerSlot.PlayerName.text = "Player " + PlayerCounter;
                    PlayerCounter++;
                }
            }
            else
            {
                // CPUs are numbered from 0 in list order, and the final count is the CPU total
                // shown by UpdateInfoSlot.
                PlayerSlot.PlayerName.text = "CPU" + CpuCounter;
                CpuCounter++;
            }
        }
        Points = new PointController[GridSize, GridSize];
        for (int x = 0; x < GridSize; x++)
        {
            for (int y = 0; y < GridSize; y++)
            {
                // Points are two units apart and centered on the origin; GridSize 5 puts them at
                // −4, −2, 0, 2 and 4 on each axis.
                Points[x, y] = Instantiate(PointPrefab, new Vector3(-GridSize + 1 + (x * 2), -GridSize + 1 + (y * 2), -10), new Quaternion(), transform);
            }
        }
        // Wires and boxes sit halfway between points, one unit off the point lattice along each
        // axis they span.
        HorizontalWires = new SpriteRenderer[GridSize - 1, GridSize]; VerticalWires = new SpriteRenderer[GridSize, GridSize - 1];
        for (int x = 0; x < GridSize - 1; x++)
        {
            for (int y = 0; y < GridSize; y++)
            {
                HorizontalWires[x, y] = Instantiate(SpritePrefab, new Vector3(-GridSize + 2 + (x * 2), -GridSize + 1 + (y * 2), -10), new Quaternion(), transform);
                HorizontalWires[x, y].sprite = HorizontalWire; HorizontalWires[x, y].sortingOrder = 1;
            }
        }
        for (int x = 0; x < GridSize; x++)
        {
            for (int y = 0; y < GridSize - 1; y++)
            {
                VerticalWires[x, y] = Instantiate(SpritePrefab, new Vector3(-GridSize + 1 + (x * 2), -GridSize + 2 + (y * 2), -10), new Quaternion(), transform);
                VerticalWires[x, y].sprite = VerticalWire; VerticalWires[x, y].sortingOrder = 1;
            }
        }
        Boxes = new SpriteRenderer[GridSize - 1, GridSize - 1];
        for (int x = 0; x < GridSize - 1; x++)
        {
            for (int y = 0; y < GridSize - 1; y++)
            {
                Boxes[x, y] = Instantiate(SpritePrefab, new Vector3(-GridSize + 2 + (x * 2), -GridSize + 2 + (y * 2), -10), new Quaternion(), transform);
            }
        }
        Destroy(GridWarningText);
        UpdateInfoSlot();
        // The first turn begins after StartGame's half-second transition.
        StartCoroutine("StartGame");
    }
    public IEnumerator StartGame()
    {
        ac.ShowTransition(AudioController.TransitionTypes.TriangleShow, 0.5f);
        yield return new WaitForSeconds(0.5f);
        ac.PlayTheme(ac.InGameIntro, ac.InGameTheme);
        // NewTurn moves PlayerTurn from −1 to 0, so the first listed player opens the game.
        StartCoroutine(NewTurn());
    }
    void Update()
    {
        // Panning is allowed only while orthographicSize is at most GridSize, which excludes the
        // full-grid size of GridSize + 1.
        if (MainCamera.orthographicSize <= GridSize) // CanMoveCamera
        {
            KeyAxis.x = (int)Input.GetAxisRaw("Horizontal"); KeyAxis.y = (int)Input.GetAxisRaw("Vertical");
            if (KeyAxis.x != 0 || KeyAxis.y != 0)
            {
                // A held key keeps the one coroutine running, and it rereads KeyAxis each frame,
                // so a new one starts only after the camera has stopped.
                if(MovingCameraState == MovingCameraStates.Static)
                {
                    StartCoroutine(MoveCamera(MovingCameraStates.MovingWithKeys));
                }
            }
            if (ButtonAxis.x != 0 || ButtonAxis.y != 0)
            {
                if (MovingCameraState == MovingCameraStates.Static)
                {
                    StartCoroutine(MoveCamera(MovingCameraStates.MovingWithButtons));
                }
            }
        }
        // Keyboard zoom obeys the on-screen buttons' enabled state, so it stops at the same
        // limits.
        if (Input.GetKeyDown(KeyCode.Plus) || Input.GetKeyDown(KeyCode.KeypadPlus))
        {
            if (PlusZoomButton.interactable) ChangeCameraZoom(true);
        }
        if (Input.GetKeyDown(KeyCode.Minus) || Input.GetKeyDown(KeyCode.KeypadMinus))
        {
            if (MinusZoomButton.interactable) ChangeCameraZoom(false);
        }
        // While ac.OnMenu is set, Escape does not pause again.
        if (Input.GetKeyDown(KeyCode.Escape) && !ac.OnMenu)
        {
            ChangeToPause(true);
        }
    }
    private void FixedUpdate()
    {
        // Runs at the fixed physics rate; hours and minutes are padded to two digits, so 9:05
        // shows "09" and "05".
        HourDigit.text = DateTime.Now.Hour.ToString();
        MinuteDigit.text = DateTime.Now.Minute.ToString();
        if (HourDigit.text.Length <= 1) { HourDigit.text = "0" + HourDigit.text; }
        if (MinuteDigit.text.Length <= 1) { MinuteDigit.text = "0" + MinuteDigit.text; }
    }

    /// <summary>
    /// Coroutine for a human drag that follows the mouse from PressedPointController until the left
    /// button is released, drawing the preview wire and shadows each frame. On release it writes
    /// the wire only if the selected point was a neighbour with a free wire between them.
    /// </summary>
    public IEnumerator SelectPoint(PointController PressedPointController)
    {
        PressedPoint = PressedPointController;
        SelectedPoint = null;
        // The preview wire runs from the mouse position at the press (index 0) to the current
        // mouse position (index 1, updated in the loop).
        DefaultWireTemp = Instantiate(DefaultWirePrefab, PressedPoint.transform.position, new Quaternion());
        DefaultWireTemp.SetPosition(0, MainCamera.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, 80)));
        PressedShadow = Instantiate(ShadowPrefab, PressedPoint.transform.position, new Quaternion(), PressedPoint.transform);
        Vector2Int PressedPointPos = new Vector2Int();
        // Linear search for the pressed point's grid index; every cell is scanned, even after the
        // match.
        for (int x = 0; x < GridSize; x++)
        {
            for (int y = 0; y < GridSize; y++)
            {
                if (PressedPoint == Points[x, y])
                {
                    PressedPointPos = new Vector2Int(x, y);
                }
            }
        }
        ac.PlayEffect(SelectWireClip);
        SelectedPointTypes SelectedPointType = SelectedPointTypes.ToDeterminate;
        SpriteRenderer RestrictedPointTemp = null;
        Vector2Int SelectedPointPos = new Vector2Int();
        // SelectedPoint is not assigned in this loop; each frame reacts to whatever value the
        // field holds.
        while (Input.GetMouseButton(0)) //피시
        {
            Vector3 MousePosition = MainCamera.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, 80));
            DefaultWireTemp.SetPosition(1, MousePosition);
            PressedShadow.color = GetPlayerColor(PlayerTurn);
            if (SelectedPoint != null)
            {
                // Classification runs once per newly selected point, when its shadow is created;
                // later frames only recolor.
                if (SelectedShadow == null)
                {
                    SelectedShadow = Instantiate(ShadowPrefab, SelectedPoint.transform.position, new Quaternion(), SelectedPoint.transform);
                    SelectedPointType = SelectedPointTypes.ToDeterminate;
                    Debug.LogWarning(SelectedPoint.transform.position);
                    var AxisPoints = new Vector2Int[]        // Point Par Axis
                    { new Vector2Int(1, 0), new Vector2Int(0, 1), new Vector2Int(-1, 0), new Vector2Int(0, -1) };
                    foreach (Vector2Int AxisPoint in AxisPoints)
                    {
                        // Neighbours are clamped into the grid, so at an edge an off-grid
                        // neighbour maps back onto the pressed point instead of indexing out of
                        // range.
                        int NewPointAxisX = Mathf.Clamp(PressedPointPos.x + AxisPoint.x, 0, GridSize - 1);
                        int NewPointAxisY = Mathf.Clamp(PressedPointPos.y + AxisPoint.y, 0, GridSize - 1);
                        if (Points[NewPointAxisX, NewPointAxisY] == SelectedPoint)
                        {
                            SelectedPointType = SelectedPointTypes.Compatible;
                            SelectedPointPos = new Vector2Int(NewPointAxisX, NewPointAxisY);
                        }
                    }
                    Debug.Log(SelectedPointType);
                    // A point that is not a neighbour, or a neighbour whose wire is already drawn
                    // (checked in read-only mode), becomes NotCompatible.
                    if (SelectedPointType == SelectedPointTypes.ToDeterminate ||
                        (SelectedPointType == SelectedPointTypes.Compatible &&
                        CheckOrWriteWires(SelectedPointPos, PressedPointPos, true) == CheckWiresResult.WireCannotWrite))
                    {
                        SelectedPointType = SelectedPointTypes.NotCompatible;
                    }
                    if (SelectedPointType == SelectedPointTypes.NotCompatible)
                    {
                        // The restricted marker is placed halfway between the pressed point and
                        // the mouse, and moved each frame below.
                        RestrictedPointTemp = Instantiate(RestrictedPointPrefab, transform.position, new Quaternion(), transform);
                    }
                }
                SelectedShadow.color = GetPlayerColor(PlayerTurn);
                if (RestrictedPointTemp != null)
                {
                    RestrictedPointTemp.transform.position = (MousePosition + Points[PressedPointPos.x, PressedPointPos.y].transform.position) / 2;
                }
            }
            else if(SelectedPoint == null && SelectedShadow != null)
            {
                // Dropping the selection resets the classification so the next point is checked
                // afresh; Unity reports the destroyed shadow as null from the next frame, which
                // lets a new one be created.
                Destroy(SelectedShadow.gameObject);
                SelectedPointType = SelectedPointTypes.ToDeterminate;
                SelectedPointPos = new Vector2Int(0, 0);
                if(RestrictedPointTemp != null)
                {
                    Destroy(RestrictedPointTemp.gameObject);
                }
            }
            yield return null;
        }
        // On release, all drag visuals are removed before the move is applied.
        Destroy(DefaultWireTemp.gameObject);
        if (RestrictedPointTemp != null) { Destroy(RestrictedPointTemp.gameObject); }
        Destroy(PressedShadow.gameObject);
        if (SelectedShadow != null) { Destroy(SelectedShadow.gameObject); }
        // Only a Compatible selection is written; anything else, including a release over no
        // point, plays the deselect sound and clears the points.
        if (SelectedPointType == SelectedPointTypes.Compatible)
        {
            // The write ends in CheckTurnBoxes, which also clears both points and the shadows.
            CheckOrWriteWires(SelectedPointPos, PressedPointPos, false);
        }
        else
        {
            ac.PlayEffect(DeselectWireClip);
            PressedPoint = null;
            if (SelectedPoint != null) { SelectedPoint = null; }
        }
        SelectedPointType = SelectedPointTypes.ToDeterminate;
    }
    #region WiresAndSlots
    /// <summary>
    /// ToDeterminate is the state before a selected point has been checked.
    /// </summary>
    enum SelectedPointTypes
    {
        NotCompatible, Compatible, ToDeterminate
    }
    /// <summary>
    /// A drawn wire gives WireCannotWrite; a free wire gives WireCanWrite in read-only mode, and
    /// otherwise is drawn and gives WireWrited.
    /// </summary>
    enum CheckWiresResult
    {
        WireCanWrite,
        WireCannotWrite,
        WireWrited,
    }
    /// <summary>
    /// Expects two adjacent points, in either order, since the wire index comes from the larger
    /// coordinate; a differing x means a horizontal wire, otherwise a vertical one.
    /// </summary>
    CheckWiresResult CheckOrWriteWires(Vector2Int SelectedPointPos, Vector2Int PressedPointPos, bool OnlyRead)
    {
        Debug.LogWarning($"Pressed XY: {PressedPointPos} Selected XY: {SelectedPointPos}");
        byte newBox = 0;
        if (SelectedPointPos.x != PressedPointPos.x)     // Compatible Horizontal
        {
            Debug.LogWarning("Compatible Horizontal");
            int clampedPoint = 0;
            int sameAxisPoint = SelectedPointPos.y;
            // The wire lies left of the larger x; points (2, 3) and (3, 3) give clampedPoint 3 and
            // HorizontalWires[2, 3].
            if (SelectedPointPos.x < PressedPointPos.x) clampedPoint = PressedPointPos.x; else clampedPoint = SelectedPointPos.x;
            if (HorizontalWires[clampedPoint - 1, sameAxisPoint].sprite != HorizontalWire)
            {
                Debug.LogWarning("Wire Cannot Write");
                return CheckWiresResult.WireCannotWrite;
            }
            else if (!OnlyRead)
            {
                // The new wire is painted before the box tests; neither test reads it, as it is
                // the shared side of both boxes.
                HorizontalWires[clampedPoint - 1, sameAxisPoint].sprite = HorizontalTempWire;
                // Row 0 has no box below it; the box below is Boxes[clampedPoint - 1,
                // sameAxisPoint - 1], tested on its right, bottom and left wires.
                if (sameAxisPoint > 0)
                {
                    if (VerticalWires[clampedPoint, sameAxisPoint - 1].sprite != VerticalWire &&
                        HorizontalWires[clampedPoint - 1, sameAxisPoint - 1].sprite != HorizontalWire &&
                        VerticalWires[clampedPoint - 1, sameAxisPoint - 1].sprite != VerticalWire)
                    {
                        // newBox reaches at most two, one box on each side of the wire.
                        Boxes[clampedPoint - 1, sameAxisPoint - 1].sprite = TempBox; newBox++;
                        Debug.LogWarning("Block Compatible!");
                    }
                    else { Debug.LogWarning("Block No Compatible"); }
                }
                // The top row has no box above it; the box above is Boxes[clampedPoint - 1,
                // sameAxisPoint], tested on its right, top and left wires.
                if (sameAxisPoint < GridSize - 1)
                {
                    if (VerticalWires[clampedPoint, sameAxisPoint].sprite != VerticalWire &&
                        HorizontalWires[clampedPoint - 1, sameAxisPoint + 1].sprite != HorizontalWire &&
                        VerticalWires[clampedPoint - 1, sameAxisPoint].sprite != VerticalWire)
                    {
                        Boxes[clampedPoint - 1, sameAxisPoint].sprite = TempBox; newBox++;
                        Debug.LogWarning("Block Compatible!");
                    }
                    else { Debug.LogWarning("Block No Compatible"); }
                }
                // Turn handling runs before the return, so by the time the caller sees WireWrited
                // the next turn may already have started.
                CheckTurnBoxes(newBox);
                Debug.LogWarning("Wire Writed");
                return CheckWiresResult.WireWrited;
            }
            else
            {
                Debug.LogWarning("Wire Can Write");
                return CheckWiresResult.WireCanWrite;
            }
        }
        else     // Compatible Vertical
        {
            Debug.LogWarning("Compatible Vertical");
            int sameAxisPoint = SelectedPointPos.x;
            int clampedPoint = 0;
            // The wire lies below the larger y; points (4, 1) and (4, 2) give VerticalWires[4, 1].
            if (SelectedPointPos.y < PressedPointPos.y) clampedPoint = PressedPointPos.y; else clampedPoint = SelectedPointPos.y;
            if (VerticalWires[sameAxisPoint, clampedPoint - 1].sprite != VerticalWire)
            {
                return CheckWiresResult.WireCannotWrite;
            }
            else if (!OnlyRead)
            {
                VerticalWires[sameAxisPoint, clampedPoint - 1].sprite = VerticalTempWire;
                // Column 0 has no box to its left; that box, Boxes[sameAxisPoint - 1, clampedPoint
                // - 1], is tested on its top, left and bottom wires.
                if (sameAxisPoint > 0)
                {
                    if (HorizontalWires[sameAxisPoint - 1, clampedPoint].sprite != HorizontalWire &&
                        VerticalWires[sameAxisPoint - 1, clampedPoint - 1].sprite != VerticalWire &&
                        HorizontalWires[sameAxisPoint - 1, clampedPoint - 1].sprite != HorizontalWire)
                    {
                        Boxes[sameAxisPoint - 1, clampedPoint - 1].sprite = TempBox; newBox++;
                        Debug.LogWarning("Block Compatible!");
                    }
                    else { Debug.LogWarning("Block No Compatible"); }
                }
                // The last column has no box to its right; that box, Boxes[sameAxisPoint,
                // clampedPoint - 1], is tested on its top, right and bottom wires.
                if (sameAxisPoint < GridSize - 1)
                {
                    if (HorizontalWires[sameAxisPoint, clampedPoint].sprite != HorizontalWire &&
                        VerticalWires[sameAxisPoint + 1, clampedPoint - 1].sprite != VerticalWire &&
                        HorizontalWires[sameAxisPoint, clampedPoint - 1].sprite != HorizontalWire)
                    {
                        Boxes[sameAxisPoint, clampedPoint - 1].sprite = TempBox; newBox++;
                        Debug.LogWarning("Block Compatible!");
                    }
                    else { Debug.LogWarning("Block No Compatible"); }
                }
                CheckTurnBoxes(newBox);
                return CheckWiresResult.WireWrited;
            }
            else
            {
                return CheckWiresResult.WireCanWrite;
            }
        }
    }
    /// <summary>
    /// Ends every written move by clearing the drag state. It then credits new boxes and lets the
    /// same player go again, ends the game once all boxes are claimed, or passes the turn.
    /// </summary>
    void CheckTurnBoxes(byte NewBoxes)
    {
        PressedPoint = null; SelectedPoint = null;
        if (PressedShadow != null) { Destroy(PressedShadow.gameObject); }
        if (SelectedShadow != null) { Destroy(SelectedShadow.gameObject); }
        if (NewBoxes != 0)
        {
            // The credited count is capped at 99999.
            Players[PlayerTurn].PlayerBoxes = Mathf.Clamp(Players[PlayerTurn].PlayerBoxes + NewBoxes, 0, 99999);
            TotalBoxes += NewBoxes;
            // GridSize 5 has 16 boxes, so the sixteenth claimed box ends the game.
            if (TotalBoxes >= Mathf.Pow(GridSize - 1, 2))
            {
                ac.StopTheme();
                CanControl = false;
                PauseButton.interactable = false;
                // A copy of Players, reordered in place: for each position i, a scan from i onward
                // picks the last player holding the most boxes and swaps it into i.
                ScoredPlayers = new List<Player>(Players);
                var MaxBoxesPlayers = new List<Score>(); int MaxBoxes = 0;
                for (byte i = 0; i < ScoredPlayers.Count; i++)
                {
                    MaxBoxesPlayers = new List<Score>(); MaxBoxes = 0;
                    for (byte j = i; j < ScoredPlayers.Count; j++)
                    {
                        if (ScoredPlayers[j].PlayerBoxes >= MaxBoxes)
                        {
                            if (ScoredPlayers[j].PlayerBoxes > MaxBoxes)
                            {
                                MaxBoxes = ScoredPlayers[j].PlayerBoxes;
                            }
                            MaxBoxesPlayers = new List<Score>();
                            Score TempScore = new Score();
                            TempScore.PlayerNumber = j; TempScore.PlayerBoxes = ScoredPlayers[j].PlayerBoxes;
                            MaxBoxesPlayers.Add(TempScore);
                        }
                    }
                    for (byte j = 0; j < MaxBoxesPlayers.Count; j++)
                    {
                        Player TempPlayer = ScoredPlayers[i];
                        ScoredPlayers[i] = ScoredPlayers[MaxBoxesPlayers[j].PlayerNumber];
                        ScoredPlayers[MaxBoxesPlayers[j].PlayerNumber] = TempPlayer;
                    }
                    // A tie with the previous position takes its rank, giving competition ranks:
                    // counts 5, 8, 8 end up ordered 8, 8, 5 with ranks 0, 0, 2.
                    if (i > 0 && ScoredPlayers[i - 1].PlayerBoxes == ScoredPlayers[i].PlayerBoxes)
                    {
                        ScoredPlayers[i].PlayerScore = ScoredPlayers[i - 1].PlayerScore;
                    }
                    else
                    {
                        ScoredPlayers[i].PlayerScore = i;
                    }
                    // PlayerScoreNumber needs a sprite for every rank that can occur.
                    ScoredPlayers[i].PlayerSlot.PlayerIconNumber.sprite = PlayerScoreNumber[ScoredPlayers[i].PlayerScore];
                    ScoredPlayers[i].PlayerSlot.PlayerIconNumber.color = new Color(255, 255, 255, 255);
                    ScoredPlayers[i].PlayerSlot.GetComponent<Image>().sprite = PlayerSlotScored;
                }
                GameOverAnim.gameObject.SetActive(true);
                ac.PlayEffect(GameOverFanfareClip);
                // The game-over path returns without the box sound or a new turn; the scores scene
                // follows on a click.
                StartCoroutine(ChangeToScoresScene());
                return;
            }
            // One new box and two new boxes play different sounds.
            if (NewBoxes < 2) ac.PlayEffect(CreateBox); else ac.PlayEffect(CreateBoxes);
            // A human keeps CanControl and moves again; a CPU's NewTurn loop sees this flag and
            // plays again.
            if(Players[PlayerTurn].CPU) CpuMadeBox = true;
        }
        else
        {
            ac.PlayEffect(DeselectWireClip);
            // NewTurn starts as a separate coroutine; when a CPU move led here, that CPU's NewTurn
            // loop then ends because CpuMadeBox stays false.
            StartCoroutine(NewTurn());
        }
    }
    #endregion WiresAndSlots
    /// <summary>
    /// Runs in the newly loaded scene because this object was kept with DontDestroyOnLoad before
    /// loading; it hands its state over and then destroys itself.
    /// </summary>
    private void OnLevelWasLoaded(int level)
    {
        switch (level)
        {
            case 0:
                // Back at scene 0, the menu takes this AudioController, and any AudioController
                // the menu already held is destroyed so one remains.
                MenuController Menu = GameObject.FindGameObjectWithTag("MenuController").GetComponent<MenuController>();
                if (Menu.ac != null)
                {
                    Destroy(Menu.ac.gameObject);
                }
                Menu.ac = ac;
                Destroy(gameObject); break;

            case 2:
                // Scene 2 receives the players, their names and icons, the ranked order and the
                // grid size before its scoring coroutine starts.
                ScoresController Score = GameObject.FindGameObjectWithTag("ScoresController").GetComponent<ScoresController>();
                Score.ac = ac;
                Score.Players = Players;
                for (int i = 0; i < Players.Count; i++)
                {
                    ScoresController.PlayersSlot TempPlayerSlot = new ScoresController.PlayersSlot();
                    TempPlayerSlot.CPU = Players[i].CPU;
                    TempPlayerSlot.PlayerName = Players[i].PlayerSlot.PlayerName.text;
                    TempPlayerSlot.PlayerImage = Players[i].PlayerSlot.PlayerIcon.sprite;
                    Score.PlayerSlots.Add(TempPlayerSlot);
                }
                Score.ScoredPlayers = ScoredPlayers;
                Score.GridSize = GridSize;
                ac.PlayTheme(ac.ScoresIntro, ac.ScoresTheme);
                Score.StartCoroutine(Score.StartPlayerScore());
                Destroy(gameObject);
                break;
        }
    }
    #region Display
    /// <summary>
    /// Position in ScoredPlayers and box count, used while ranking.
    /// </summary>
    class Score
    {
        public int PlayerNumber; public int PlayerBoxes;
    }
    public IEnumerator ChangeToScoresScene()
    {
        // Waits 1.2 seconds after game over and then for a click before the transition and the
        // load of scene 2.
        yield return new WaitForSeconds(1.2f);
        yield return new WaitUntil(() => Input.GetMouseButtonDown(0));
        ac.ShowTransition(AudioController.TransitionTypes.TriangleFade);
        // Keeps this object through the load so OnLevelWasLoaded can pass the results on.
        DontDestroyOnLoad(gameObject);
        yield return new WaitForSeconds(0.5f);
        SceneManager.LoadScene(2);
    }
    /// <summary>
    /// Coroutine that advances to the next player, shows the turn banner, and then either enables
    /// input for a human or plays CPU moves until one fails to complete a box.
    /// </summary>
    IEnumerator NewTurn()
    {
        Debug.LogWarning("New turn");
        CanControl = false;
        // Wraps after the last player; with three players, PlayerTurn goes −1, 0, 1, 2, 0.
        PlayerTurn = PlayerTurn >= Players.Count - 1 ? 0 : PlayerTurn + 1;
        ac.PlayEffect(Players[PlayerTurn].CPU ? CpuTurnClip : PlayerTurnClip);
        foreach (Player TempPlayer in Players)
        {
            TempPlayer.PlayerSlot.PlayerTurnAnim.SetActive(false);
        }
        // Turn indices above 5 fall to the default case and use the null sprites.
        switch (PlayerTurn)
        {
            default:
                HorizontalTempWire = HorizontalNullWire;
                VerticalTempWire = VerticalNullWire;
                TempBox = NullBox;
                break;
            case 0:
                HorizontalTempWire = HorizontalRedWire;
                VerticalTempWire = VerticalRedWire;
                TempBox = RedBox;
                break;
            case 1:
                HorizontalTempWire = HorizontalBlueWire;
                VerticalTempWire = VerticalBlueWire;
                TempBox = BlueBox;
                break;
            case 2:
                HorizontalTempWire = HorizontalYellowWire;
                VerticalTempWire = VerticalYellowWire;
                TempBox = YellowBox;
                break;
            case 3:
                HorizontalTempWire = HorizontalGreenWire;
                VerticalTempWire = VerticalGreenWire;
                TempBox = GreenBox;
                break;
            case 4:
                HorizontalTempWire = HorizontalOrangeWire;
                VerticalTempWire = VerticalOrangeWire;
                TempBox = OrangeBox;
                break;
            case 5:
                HorizontalTempWire = HorizontalLightblueWire;
                VerticalTempWire = VerticalLightblueWire;
                TempBox = LightblueBox;
                break;
        }
        Players[PlayerTurn].PlayerSlot.PlayerTurnAnim.SetActive(true);
        NewPlayerSlot.gameObject.SetActive(true);
        NewPlayerSlot.GetComponent<Animator>().Play("NewPlayerAnim");
        NewPlayerSlot.PlayerName.text = Players[PlayerTurn].PlayerSlot.PlayerName.text;
        NewPlayerSlot.PlayerIcon.sprite = Players[PlayerTurn].PlayerSlot.PlayerIcon.sprite;
        float WaitTime = 0;
        // The banner waits about 1.43 seconds, cut short by a click or by holding Tab.
        while (WaitTime <= 1.43333f && !Input.GetKey(KeyCode.Tab))
        {
            WaitTime += Time.deltaTime;
            if (Input.GetMouseButtonDown(0))
            {
                break;
            }
            yield return null;
        }
        WaitTime = 0;
        NewPlayerSlot.gameObject.SetActive(false);
        // Stops a shadow-coloring coroutine left from an earlier CPU move; stopping by name works
        // because it is started by name.
        StopCoroutine("CpuShadowAnim");
        if (!Players[PlayerTurn].CPU)
        {
            CanControl = true;
        }
        else
        {
            // CPU moves repeat while each one completes a box.
            do
            {
                CpuMadeBox = false;
                // Collects every undrawn wire, recognised by its default sprite.
                List<Vector2Int> TempHorWiresPos = new List<Vector2Int>(), TempVerWiresPos = new List<Vector2Int>();
                for (int x = 0; x < GridSize - 1; x++)
                {
                    for (int y = 0; y < GridSize; y++)
                    {
                        if (HorizontalWires[x, y].sprite == HorizontalWire)
                        {
                            TempHorWiresPos.Add(new Vector2Int(x, y));
                        }
                    }
                }
                for (int x = 0; x < GridSize; x++)
                {
                    for (int y = 0; y < GridSize - 1; y++)
                    {
                        if (VerticalWires[x, y].sprite == VerticalWire)
                        {
                            TempVerWiresPos.Add(new Vector2Int(x, y));
                        }
                    }
                }
                // An empty list forces the other axis: no free horizontal wire gives 0 (vertical)
                // and no free vertical wire gives 1 (horizontal); otherwise the axis is a coin
                // flip.
                sbyte RandomAxis = -1;
                if (TempHorWiresPos.Count <= 0)
                    RandomAxis = 0;
                else if (TempVerWiresPos.Count <= 0)
                    RandomAxis = 1;
                if (RandomAxis == -1)
                    RandomAxis = (sbyte)UnityEngine.Random.Range(0, 2);
                int RandomNum = 0;
                if (RandomAxis >= 1)
                {
                    // Horizontal wire [x, y] joins points (x, y) and (x + 1, y); the vertical
                    // branch uses (x, y) and (x, y + 1).
                    RandomNum = UnityEngine.Random.Range(0, TempHorWiresPos.Count);
                    PressedPoint = Points[TempHorWiresPos[RandomNum].x, TempHorWiresPos[RandomNum].y];
                    SelectedPoint = Points[TempHorWiresPos[RandomNum].x + 1, TempHorWiresPos[RandomNum].y];
                }
                else
                {
                    RandomNum = UnityEngine.Random.Range(0, TempVerWiresPos.Count);
                    PressedPoint = Points[TempVerWiresPos[RandomNum].x, TempVerWiresPos[RandomNum].y];
                    SelectedPoint = Points[TempVerWiresPos[RandomNum].x, TempVerWiresPos[RandomNum].y + 1];
                }
                DefaultWireTemp = Instantiate(DefaultWirePrefab, PressedPoint.transform.position, new Quaternion());
                DefaultWireTemp.SetPosition(0, PressedPoint.transform.position);
                DefaultWireTemp.SetPosition(1, PressedPoint.transform.position);
                // Both shadows start hidden and unparented, and appear during the animation below.
                PressedShadow = Instantiate(ShadowPrefab, PressedPoint.transform.position, new Quaternion());
                PressedShadow.gameObject.SetActive(false);
                SelectedShadow = Instantiate(ShadowPrefab, SelectedPoint.transform.position, new Quaternion());
                SelectedShadow.gameObject.SetActive(false);
                ac.PlayEffect(SelectWireClip);
                float CpuTimeAnim = 0;
                StartCoroutine("CpuShadowAnim");
                Debug.Log($"DWT: {DefaultWireTemp}" +
                    $"PS: {PressedShadow}" +
                    $"SS: {SelectedShadow}");
                int loops = 0;
                // The wire grows over 0.2 seconds, with Lerp's t reaching 1 at 0.2 × 5; the
                // pressed shadow shows after 0.05 s and the selected one after 0.15 s.
                while (CpuTimeAnim < 0.2f)
                {
                    // While a menu is open, the animation holds and its timer does not advance.
                    while (ac.OnMenu)
                    {
                        yield return null;
                    }
                    Debug.Log($"CpuTimeAnim: {CpuTimeAnim}");
                    Debug.Log($"DWT: {DefaultWireTemp}, " +
                        $"PPoint: {PressedPoint}, " +
                        $"SPoint: {SelectedPoint}, " +
                        $"PS: {PressedShadow}, " +
                        $"SS: {SelectedShadow}, " +
                        $"Loops: {loops++}");
                    CpuTimeAnim += Time.deltaTime;
                    DefaultWireTemp.SetPosition(1, Vector3.Lerp(PressedPoint.transform.position, SelectedPoint.transform.position, CpuTimeAnim * 5));
                    if (CpuTimeAnim > 0.05f) PressedShadow.gameObject.SetActive(true);
                    if (CpuTimeAnim > 0.15f) SelectedShadow.gameObject.SetActive(true);
                    yield return null;
                }
                Destroy(DefaultWireTemp.gameObject);
                if (RandomAxis >= 1)
                {
                    // The argument roles are swapped relative to PressedPoint and SelectedPoint
                    // above; CheckOrWriteWires uses the larger coordinate, so the same wire is
                    // drawn.
                    CheckOrWriteWires(new Vector2Int(TempHorWiresPos[RandomNum].x, TempHorWiresPos[RandomNum].y),
                        new Vector2Int(TempHorWiresPos[RandomNum].x + 1, TempHorWiresPos[RandomNum].y), false);
                }
                else
                {
                    CheckOrWriteWires(new Vector2Int(TempVerWiresPos[RandomNum].x, TempVerWiresPos[RandomNum].y),
                        new Vector2Int(TempVerWiresPos[RandomNum].x, TempVerWiresPos[RandomNum].y + 1), false);
                }
            } while (CpuMadeBox);
        }
    }
    /// <summary>
    /// Maps a turn index to that player's color, in the same order as NewTurn's sprites; −1 before
    /// the first turn and any index above 5 give NullColor.
    /// </summary>
    Color GetPlayerColor(int PlayerTempTurn)
    {
        switch (PlayerTempTurn)
        {
            default:
                return NullColor;
            case 0:
                return RedColor;
            case 1:
                return BlueColor;
            case 2:
                return YellowColor;
            case 3:
                return GreenColor;
            case 4:
                return OrangeColor;
            case 5:
                return LightblueColor;
        }
    }
    /// <summary>
    /// Colours the CPU's shadows with the colour of the CPU whose turn it is until both are destroyed.
    /// </summary>
    IEnumerator CpuShadowAnim()
    {
        while (PressedShadow != null || SelectedShadow != null)
        {
            PressedShadow.color = GetPlayerColor(PlayerTurn);
            SelectedShadow.color = GetPlayerColor(PlayerTurn);
            yield return null;
        }
    }
    #endregion Display
    #region CameraMovements
    /// <summary>
    /// Coroutine that pans while its source axis is nonzero and ends on the first frame both
    /// components read 0.
    /// </summary>
    IEnumerator MoveCamera(MovingCameraStates MovingCameraNewState)
    {
        Debug.LogWarning("Camera started moving");
        MovingCameraState = MovingCameraNewState;
        // The original arrow sprites are kept so they can be restored after keyboard panning
        // lights the arrows up.
        Sprite UpArrowButtonTemp = UpArrowButton.image.sprite;
        Sprite RightArrowButtonTemp = RightArrowButton.image.sprite;
        Sprite DownArrowButtonTemp = DownArrowButton.image.sprite;
        Sprite LeftArrowButtonTemp = LeftArrowButton.image.sprite;
        TotalAxis = MovingCameraNewState == MovingCameraStates.MovingWithKeys ? KeyAxis : ButtonAxis;
        while (TotalAxis.x != 0 || TotalAxis.y != 0)
        {
            Vector2 FrameMove = new Vector2();
            if (TotalAxis.x != 0)
            {
                if (TotalAxis.x < 0)
                {
                    // Only keyboard panning fakes the pressed look; a held on-screen button shows
                    // its own.
                    if (MovingCameraNewState == MovingCameraStates.MovingWithKeys)
                    {
                        LeftArrowButton.image.sprite = LeftArrowButton.spriteState.pressedSprite;
                        RightArrowButton.image.sprite = RightArrowButtonTemp;
                    }
                    // FrameMove is ±deltaTime per axis, so each axis moves CameraSpeed world units
                    // per second, and diagonal moves cover more ground.
                    FrameMove.x -= Time.deltaTime;
                }
                else if (TotalAxis.x > 0)
                {
                    if (MovingCameraNewState == MovingCameraStates.MovingWithKeys)
                    {
                        RightArrowButton.image.sprite = RightArrowButton.spriteState.pressedSprite;
                        LeftArrowButton.image.sprite = LeftArrowButtonTemp;
                    }
                    FrameMove.x += Time.deltaTime;
                }
            }
            else
            {
                if (MovingCameraNewState == MovingCameraStates.MovingWithKeys)
                {
                    RightArrowButton.image.sprite = RightArrowButtonTemp;
                    LeftArrowButton.image.sprite = LeftArrowButtonTemp;
                }
            }
            if (TotalAxis.y != 0)
            {
                if (TotalAxis.y < 0)
                {
                    if (MovingCameraNewState == MovingCameraStates.MovingWithKeys)
                    {
                        DownArrowButton.image.sprite = DownArrowButton.spriteState.pressedSprite;
                        UpArrowButton.image.sprite = UpArrowButtonTemp;
                    }
                    FrameMove.y -= Time.deltaTime;
                }
                else if (TotalAxis.y > 0)
                {
                    if (MovingCameraNewState == MovingCameraStates.MovingWithKeys)
                    {
                        UpArrowButton.image.sprite = UpArrowButton.spriteState.pressedSprite;
                        DownArrowButton.image.sprite = DownArrowButtonTemp;
                    }
                    FrameMove.y += Time.deltaTime;
                }
            }
            else
            {
                if (MovingCameraNewState == MovingCameraStates.MovingWithKeys)
                {
                    UpArrowButton.image.sprite = UpArrowButtonTemp;
                    DownArrowButton.image.sprite = DownArrowButtonTemp;
                }
            }
            Vector3 TempMovedCamera = MainCamera.transform.position;
            // The x limits keep the square of side 2 × size at the view's left between −GridSize −
            // 1 and GridSize + 1; the y limits keep the top and bottom edges inside the same
            // bounds.
            MainCamera.transform.position = new Vector3(Mathf.Clamp(MainCamera.transform.position.x + FrameMove.x * CameraSpeed,
        -GridSize - 1 + (MainCamera.orthographicSize * MainCamera.aspect), GridSize + 1 + (MainCamera.orthographicSize * MainCamera.aspect) - (MainCamera.orthographicSize * 2)),
        Mathf.Clamp(MainCamera.transform.position.y + FrameMove.y * CameraSpeed, -GridSize + MainCamera.orthographicSize - 1, GridSize - MainCamera.orthographicSize + 1),
        -20);
            // Only the movement left after clamping is added, so MovedCamera matches the real
            // offset.
            MovedCamera += (Vector2)(MainCamera.transform.position - TempMovedCamera);
            yield return null;
            // The axis is reread after the yield, which picks up key or button releases.
            TotalAxis = MovingCameraNewState == MovingCameraStates.MovingWithKeys ? KeyAxis : ButtonAxis;
        }
        if (MovingCameraNewState == MovingCameraStates.MovingWithKeys)
        {
            UpArrowButton.image.sprite = UpArrowButtonTemp;
            RightArrowButton.image.sprite = RightArrowButtonTemp;
            DownArrowButton.image.sprite = DownArrowButtonTemp;
            LeftArrowButton.image.sprite = LeftArrowButtonTemp;
        }
        // Returning to Static lets Update start a new pan.
        MovingCameraState = MovingCameraStates.Static;
        Debug.LogWarning("Camera finished moving");
    }
    /// <summary>
    /// Pressing sets one axis to ±1, replacing an opposite direction on the same axis; values
    /// outside 0 to 3 are ignored.
    /// </summary>
    public void MoveCameraButtonsDown(int Direction)
    {
        switch (Direction)
        {
            // Arriba
            case 0:
                ButtonAxis.y = 1;
                break;
            // Derecha
            case 1:
                ButtonAxis.x = 1;
                break;
            // Abajo
            case 2:
                ButtonAxis.y = -1;
                break;
            // Izquierda
            case 3:
                ButtonAxis.x = -1;
                break;
        }
    }
    /// <summary>
    /// Releasing clears the whole axis, so letting go of one arrow also stops the opposite one if
    /// it is still held.
    /// </summary>
    public void MoveCameraButtonsUp(int Direction)
    {
        switch (Direction)
        {
            // Arriba o Abajo
            case 0:
            case 2:
                ButtonAxis.y = 0;
                break;
            // Derecha o Izquierda
            case 1:
            case 3:
                ButtonAxis.x = 0;
                break;
        }
    }
    /// <summary>
    /// Plus zooms in by lowering ZoomLevel. Every button is re-enabled first, and only the ones at
    /// a reached limit are disabled again.
    /// </summary>
    public void ChangeCameraZoom(bool Plus)
    {
        PlusZoomButton.interactable = true; MinusZoomButton.interactable = true;
        UpArrowButton.interactable = true; RightArrowButton.interactable = true;
        DownArrowButton.interactable = true; LeftArrowButton.interactable = true;
        if (Plus)
        {
            // Level 1 is the closest view.
            if (ZoomLevel <= 1)
            {
                Debug.Log("ZoomLevel >= ZoomMaxLevel. Returning...");
                return;
            }
            ZoomLevel--;
            if (ZoomLevel > 1)
            {
                // Sizes are 5 × level + 2, except level 1 at 7; with GridSize 12 and ZoomMaxLevel
                // 3, zooming in from the start goes 13, 12, 7.
                MainCamera.orthographicSize = (ZoomLevel * 5) + 2;
            }
            else
            {
                MainCamera.orthographicSize = 7;
                PlusZoomButton.interactable = false;
            }
        }
        else
        {
            if (ZoomLevel >= ZoomMaxLevel)
            {
                Debug.Log("ZoomLevel >= ZoomMaxLevel. Returning...");
                return;
            }
            ZoomLevel++;
            MainCamera.orthographicSize = (ZoomLevel * 5) + 2;
            // Reaching ZoomMaxLevel restores the full view of GridSize + 1, where Update does not
            // pan, so the arrows are disabled.
            if (ZoomLevel >= ZoomMaxLevel)
            {
                MainCamera.orthographicSize = GridSize + 1;
                MinusZoomButton.interactable = false;
                UpArrowButton.interactable = false; RightArrowButton.interactable = false;
                DownArrowButton.interactable = false; LeftArrowButton.interactable = false;
            }
        }
        // The position is rebuilt from MovedCamera, the whole pan away from the default view, and
        // then clamped to the new view size.
        MainCamera.transform.position = new Vector3(Mathf.Clamp(MovedCamera.x + (MainCamera.orthographicSize * MainCamera.aspect) - MainCamera.orthographicSize,
        -GridSize - 1 + (MainCamera.orthographicSize * MainCamera.aspect),
        GridSize + 1 + (MainCamera.orthographicSize * MainCamera.aspect) - (MainCamera.orthographicSize * 2)),
        Mathf.Clamp(MovedCamera.y, -GridSize + MainCamera.orthographicSize - 1, GridSize - MainCamera.orthographicSize + 1),
        -20);
        // Refreshes the zoom level shown in the info panel.
        UpdateInfoSlot();
        Debug.Log($"Zoom level: {ZoomLevel}, Normal lvl: {MainCamera.orthographicSize - 2}, MC.Size: {MainCamera.orthographicSize}");
    }
    #endregion CameraMovements
    void UpdateInfoSlot()
    {
        // The CPU figure is the CpuCounter total from Start's naming loop.
        Info.text = $"Players: {Players.Count}\nCPU's: {CpuCounter}\n\nZoom: {ZoomLevel}/{ZoomMaxLevel}\n\nGrid size: \n{GridSize}x{GridSize}";
    }
    public class FreeWire
    {
        public SpriteRenderer Wire;
        public Vector2Int ArrayWirePos;
    }
    /// <summary>
    /// Also sets ac.OnMenu, which holds a CPU move animation in NewTurn and stops Escape from
    /// pausing again; the options button is hidden while paused.
    /// </summary>
    public void ChangeToPause(bool Pause)
    {
        ac.PlayEffect(ac.SelectButton);
        if (Pause && PlayerTurn >= 0)
        {
            // The pause banner names the current player. Before the first NewTurn has run there is
            // none yet, and the banner is left as it is.
            PlayerPauseSlotImage.sprite = Players[PlayerTurn].PlayerSlot.PlayerIcon.sprite;
            PlayerPauseText.text = $"{Players[PlayerTurn].PlayerSlot.PlayerName.text} has paused the game.";
        }
        PauseMenu.SetActive(Pause);
        ac.OnMenu = Pause;
        ac.OptionsButton.gameObject.SetActive(!Pause);
    }
    public void PauseQuitButton()
    {
        ac.PlayEffect(ac.SelectButton);
        // The quit sequence is started by its method name.
        StartCoroutine("PauseQuitButtonCoroutine");
    }
    public IEnumerator PauseQuitButtonCoroutine()
    {
        Debug.Log("LOADED QUIT");
        ac.ShowTransition(AudioController.TransitionTypes.TriangleFade);
        // A real-time wait lets the half-second transition finish even if time is scaled.
        yield return new WaitForSecondsRealtime(0.5f);
        // Kept alive so OnLevelWasLoaded in scene 0 can pass the AudioController to the menu; the
        // menu flag and options button are reset before the load.
        DontDestroyOnLoad(gameObject);
        ac.OnMenu = false;
        ac.OptionsButton.gameObject.SetActive(true);
        ac.StopTheme();
        SceneManager.LoadScene(0);
    }
}
