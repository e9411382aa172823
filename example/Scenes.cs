// The engine's part of starting the game: the prefabs and the three scenes, made in code with the
// scripts of src/ on their objects and every control wired as the scenes would have it. Art and sound
// are blank placeholders named after their fields.
using System;
using System.Reflection;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>What the scene's event trigger does on the arrow buttons: a call on pointer down and up.</summary>
public class PointerEvents : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{
    /// <summary>
    /// Arrow attaches listeners to these two events, so a press starts the camera moving and a
    /// release stops it.
    /// </summary>
    public UnityEvent Down = new UnityEvent(), Up = new UnityEvent();

    public void OnPointerDown(PointerEventData eventData) => Down.Invoke();

    public void OnPointerUp(PointerEventData eventData) => Up.Invoke();
}

/// <summary>
/// The scene builders read the static prefab fields that MakePrefabs fills, so the prefabs must
/// exist before any scene loads; Start keeps that order.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// Built once per Start and shared by every later load of a scene.
    /// </summary>
    static AudioController AudioControllerPrefab;
    static PointController PointPrefab;
    static SpriteRenderer SpritePrefab, ShadowPrefab, RestrictedPointPrefab;
    static LineRenderer DefaultWirePrefab;
    static PlayerScoresSlotContainer BigSlotPrefab, LittleSlotPrefab;

    /// <summary>Starts the game as the engine does: makes the prefabs, registers the scenes, loads scene 0
    /// and runs its first frame. With debugMode the audio controller's DebugMode is on, as in the editor.</summary>
    public static void Start(bool debugMode = false)
    {
        // Reset comes first, so a second Start forgets the objects and scene table of the previous
        // run.
        Engine.Reset();
        MakePrefabs();
        // The flag is set on the prefab itself, not on a scene object.
        AudioControllerPrefab.DebugMode = debugMode;
        // The builders are registered by index. Only scene 0 is loaded here; the others run when a
        // later load asks for their index.
        Engine.Scenes[0] = Menu;
        Engine.Scenes[1] = Game;
        Engine.Scenes[2] = Scores;
        Engine.Load(0);
        // This first frame sends Start to the menu's behaviours.
        Engine.Step();
    }

    static void MakePrefabs()
    {
        // The audio controller is one tree: three sources under its root, then a global canvas
        // holding the cursor, the options button and the options menu.
        AudioController ac = Add<AudioController>("AudioController", null);
        Transform root = ac.transform;
        ac.MusicIntro = Add<AudioSource>("MusicIntro", root);
        ac.MusicTheme = Add<AudioSource>("MusicTheme", root);
        // Only the theme loops; the intro and the sound effects play once.
        ac.MusicTheme.loop = true;
        ac.SoundEffect = Add<AudioSource>("SoundEffect", root);
        // Placeholders runs after the sources are assigned and fills the remaining Sprite and
        // AudioClip fields, such as the clips.
        Placeholders(ac);
        ac.GlobalCanvas = Add<Canvas>("GlobalCanvas", root);
        Transform canvas = ac.GlobalCanvas.transform;
        // The hand cursor starts hidden, and so does the raycast image two lines below.
        ac.HandCursor = Img("HandCursor", canvas, false);
        ac.OptionsButton = Btn("OptionsButton", canvas, () => ac.ChangeToOptionsMenu(true));
        ac.RaycastImage = Img("RaycastImage", canvas, false);
        // The options menu starts inactive; OptionsButton opens it through
        // ChangeToOptionsMenu(true), and OptionsClose shuts it.
        ac.OptionsMenu = Add<Animator>("OptionsMenu", canvas, false);
        Transform menu = ac.OptionsMenu.transform;
        // The last argument is the option index the controller's handlers receive: 0 for BGM, 1
        // for SFX, 2 for Fullscreen.
        ac.BGM = Percentage("BGM", menu, ac, 0);
        ac.SFX = Percentage("SFX", menu, ac, 1);
        ac.Fullscreen = Switch("Fullscreen", menu, ac, 2);
        ac.Resolution = new AudioController.OptionsMultipleSlot
        {
            LeftButton = Btn("ResolutionLeft", menu, () => ac.ChangeOptionResolution(false)),
            RightButton = Btn("ResolutionRight", menu, () => ac.ChangeOptionResolution(true)),
            InfoText = Txt("ResolutionInfo", menu),
            Apply = Btn("ResolutionApply", menu, ac.ApplyResolution),
        };
        // The close button is not stored anywhere; only its click matters.
        Btn("OptionsClose", menu, () => ac.ChangeToOptionsMenu(false));
        // The transition animator is a separate root, not a child of the audio controller.
        ac.TriangleTransitionAnim = Add<Animator>("TriangleTransition", null);
        AudioControllerPrefab = ac;

        PointPrefab = Add<PointController>("Point", null);
        // This takes the SpriteRenderer already on the point's object, since Add put only a
        // PointController there.
        PointPrefab.GetComponent<SpriteRenderer>().sprite = Spr("Point");
        SpritePrefab = Add<SpriteRenderer>("Sprite", null);
        DefaultWirePrefab = Add<LineRenderer>("DefaultWire", null);
        ShadowPrefab = Add<SpriteRenderer>("Shadow", null);
        ShadowPrefab.sprite = Spr("Shadow");
        RestrictedPointPrefab = Add<SpriteRenderer>("RestrictedPoint", null);
        RestrictedPointPrefab.sprite = Spr("RestrictedPoint");

        // Both slot prefabs share one layout and differ only by name.
        BigSlotPrefab = SlotPrefab("BigSlot");
        LittleSlotPrefab = SlotPrefab("LittleSlot");
    }

    static AudioController.OptionsPercentageSlot Percentage(string name, Transform parent, AudioController ac, int option)
    {
        // The slider runs from 0 to 100 in whole steps.
        Slider slider = Add<Slider>(name + "Slider", parent);
        slider.maxValue = 100;
        slider.wholeNumbers = true;
        // The listener drops the new value and passes only the option index.
        slider.onValueChanged.AddListener(value => ac.ChangeOptionSlider(option));
        return new AudioController.OptionsPercentageSlot
        {
            Buttons = Switch(name, parent, ac, option),
            ValueSlider = slider,
            PercentageText = Txt(name + "Percentage", parent),
        };
    }

    static AudioController.OptionsButtonsSlot Switch(string name, Transform parent, AudioController ac, int option)
    {
        // Only the plain Off and On buttons get click handlers; the Active variants have no
        // listener.
        return new AudioController.OptionsButtonsSlot
        {
            OffButton = Btn(name + "Off", parent, () => ac.ChangeToOff(option)),
            OnButton = Btn(name + "On", parent, () => ac.ChangeToOn(option)),
            OffButtonActive = Btn(name + "OffActive", parent),
            OnButtonActive = Btn(name + "OnActive", parent),
        };
    }

    static PlayerScoresSlotContainer SlotPrefab(string name)
    {
        PlayerScoresSlotContainer slot = Add<PlayerScoresSlotContainer>(name, null);
        // RectTransform is added by hand here, and the slot's images and texts hang under it.
        Transform t = slot.gameObject.AddComponent<RectTransform>();
        slot.CrownImage = Img("CrownImage", t);
        slot.ScoreImage = Img("ScoreImage", t);
        slot.PlayerImage = Img("PlayerImage", t);
        slot.PlayerName = Txt("PlayerName", t);
        // Fills every entry of the array the slot class already sized, naming them
        // PlayerBoxesNumber0 upward.
        for (int i = 0; i < slot.PlayerBoxesNumbers.Length; i++)
            slot.PlayerBoxesNumbers[i] = Add<Image>("PlayerBoxesNumber" + i, t);
        return slot;
    }

    static void Menu()
    {
        Camera camera = Add<Camera>("MainCamera", null);
        MenuController mc = Add<MenuController>("MenuController", null);
        // The tag is set on the controller's object so it can be found by tag.
        mc.gameObject.tag = "MenuController";
        mc.AudioControllerPrefab = AudioControllerPrefab;
        mc.MainCamera = camera;
        Transform canvas = Add<Canvas>("MenuCanvas", null).transform;
        mc.InfoText = Txt("InfoText", canvas);
        // PlayersNumber is set before the buttons are built, because it decides which pairs start
        // active: with 2, pairs 0 and 1 are shown and 2 to 5 hidden.
        mc.PlayersNumber = 2;
        mc.MenuPlayers = new MenuController.MenuPlayer[6];
        for (int i = 0; i < 6; i++)
        {
            // n is copied so that each lambda keeps its own index; capturing i would give every
            // lambda the loop's final value, 6.
            int n = i;
            mc.MenuPlayers[i] = new MenuController.MenuPlayer
            {
                PlayerButton = Btn("Player" + (i + 1), canvas, () => mc.ChangeToPlayer(n), i < mc.PlayersNumber),
                CpuButton = Btn("Cpu" + (i + 1), canvas, () => mc.ChangeToCpu(n), i < mc.PlayersNumber),
            };
            // All six player buttons start non-interactable, while the CPU buttons stay clickable.
            mc.MenuPlayers[i].PlayerButton.interactable = false;
        }
        mc.PlusPlayersButton = Btn("PlusPlayers", canvas, () => mc.AddOrRemovePlayers(true));
        mc.MinusPlayersButton = Btn("MinusPlayers", canvas, () => mc.AddOrRemovePlayers(false));
        mc.GridSize = 5;
        mc.GridSizeText = Txt("GridSizeText", canvas);
        // The grid buttons get no onClick listener; they change the grid size only through
        // HoldingButtonController's OnLongClick.
        mc.PlusGridButton = Holding("PlusGrid", canvas, () => mc.ChangeGridSize(true));
        mc.MinusGridButton = Holding("MinusGrid", canvas, () => mc.ChangeGridSize(false));
        Btn("Start", canvas, mc.StartGame);
    }

    static Button Holding(string name, Transform parent, UnityAction longClick)
    {
        Button button = Btn(name, parent);
        HoldingButtonController holding = button.gameObject.AddComponent<HoldingButtonController>();
        // OnLongClick is given a fresh UnityEvent before the listener is added to it.
        holding.OnLongClick = new UnityEvent();
        holding.OnLongClick.AddListener(longClick);
        return button;
    }

    static void Game()
    {
        GameController gc = Add<GameController>("GameController", null);
        // Program's point command looks up this tag.
        gc.gameObject.tag = "GameController";
        gc.MainCamera = Add<Camera>("MainCamera", null);
        gc.GridSize = 5;
        gc.PointPrefab = PointPrefab;
        gc.SpritePrefab = SpritePrefab;
        gc.DefaultWirePrefab = DefaultWirePrefab;
        gc.ShadowPrefab = ShadowPrefab;
        gc.RestrictedPointPrefab = RestrictedPointPrefab;
        Placeholders(gc);
        // The colours are set after Placeholders, which touches only Sprite and AudioClip fields.
        gc.NullColor = new Color(0.5f, 0.5f, 0.5f);
        gc.RedColor = new Color(1, 0, 0);
        gc.BlueColor = new Color(0, 0, 1);
        gc.YellowColor = new Color(1, 1, 0);
        gc.GreenColor = new Color(0, 1, 0);
        gc.OrangeColor = new Color(1, 0.5f, 0);
        gc.LightblueColor = new Color(0.5f, 0.8f, 1);
        gc.PlayerScoreNumber = Sprs("PlayerScoreNumber", 6);
        Transform canvas = Add<Canvas>("GameCanvas", null).transform;
        // Builds six player slots, each wrapped in a Player and added to gc.Players in order.
        for (int i = 0; i < 6; i++)
        {
            PlayerSlotContainer slot = Add<PlayerSlotContainer>("PlayerSlot" + (i + 1), canvas);
            Transform t = slot.transform;
            slot.PlayerName = Txt("PlayerName", t);
            slot.PlayerIcon = Img("PlayerIcon", t);
            slot.PlayerIconNumber = Img("PlayerIconNumber", t);
            // The icon number starts fully transparent, so Show leaves it out until its alpha
            // rises.
            slot.PlayerIconNumber.color = new Color(1, 1, 1, 0);
            slot.PlayerBoxNumber = Txt("PlayerBoxNumber", t, "0");
            // The turn animation is stored as a GameObject and starts inactive.
            slot.PlayerTurnAnim = Img("PlayerTurnAnim", t, false).gameObject;
            gc.Players.Add(new GameController.Player { PlayerSlot = slot });
        }
        gc.HourDigit = Txt("HourDigit", canvas);
        gc.TwoPoints = Txt("TwoPoints", canvas, ":");
        gc.MinuteDigit = Txt("MinuteDigit", canvas);
        gc.Info = Txt("Info", canvas);
        // Direction indexes go clockwise from up: 0 up, 1 right, 2 down, 3 left.
        gc.UpArrowButton = Arrow("UpArrow", canvas, gc, 0);
        gc.RightArrowButton = Arrow("RightArrow", canvas, gc, 1);
        gc.DownArrowButton = Arrow("DownArrow", canvas, gc, 2);
        gc.LeftArrowButton = Arrow("LeftArrow", canvas, gc, 3);
        gc.PlusZoomButton = Btn("PlusZoom", canvas, () => gc.ChangeCameraZoom(true));
        gc.MinusZoomButton = Btn("MinusZoom", canvas, () => gc.ChangeCameraZoom(false));
        gc.PauseButton = Btn("Pause", canvas, () => gc.ChangeToPause(true));
        // The new-player slot starts inactive and gets an Animator of its own.
        gc.NewPlayerSlot = Add<NewPlayerSlotContainer>("NewPlayerSlot", canvas, false);
        gc.NewPlayerSlot.gameObject.AddComponent<Animator>();
        gc.NewPlayerSlot.PlayerName = Txt("NewPlayerName", gc.NewPlayerSlot.transform);
        gc.NewPlayerSlot.PlayerIcon = Img("NewPlayerIcon", gc.NewPlayerSlot.transform);
        gc.GameOverAnim = Add<Animator>("GameOver", canvas, false);
        // Txt has no active flag, so the warning text is hidden by a separate SetActive.
        gc.GridWarningText = Txt("GridWarningText", canvas, "Large grid: ");
        gc.GridWarningText.gameObject.SetActive(false);
        // The pause menu starts hidden; Resume calls ChangeToPause(false) and Quit calls
        // PauseQuitButton.
        gc.PauseMenu = Obj("PauseMenu", canvas, false);
        Transform pause = gc.PauseMenu.transform;
        gc.PlayerPauseSlotImage = Img("PlayerPauseSlotImage", pause);
        gc.PlayerPauseText = Txt("PlayerPauseText", pause);
        Btn("Resume", pause, () => gc.ChangeToPause(false));
        Btn("Quit", pause, gc.PauseQuitButton);
    }

    static Button Arrow(string name, Transform parent, GameController gc, int direction)
    {
        Button button = Btn(name, parent);
        // Only the pressed sprite is set; the button gets no onClick, so it moves the camera only
        // through pointer down and up.
        button.spriteState = new SpriteState { pressedSprite = Spr(name + "Pressed") };
        PointerEvents events = button.gameObject.AddComponent<PointerEvents>();
        events.Down.AddListener(() => gc.MoveCameraButtonsDown(direction));
        events.Up.AddListener(() => gc.MoveCameraButtonsUp(direction));
        return button;
    }

    static void Scores()
    {
        Camera camera = Add<Camera>("MainCamera", null);
        ScoresController sc = Add<ScoresController>("ScoresController", null);
        sc.gameObject.tag = "ScoresController";
        sc.MainCamera = camera;
        sc.ScoresCanvas = Add<Canvas>("ScoresCanvas", null);
        // This sets the size on the RectTransform that Canvas requires, so no RectTransform is
        // added by hand.
        sc.ScoresCanvas.GetComponent<RectTransform>().sizeDelta = new Vector2(1920, 1080);
        GameObject results = Obj("ResultsScreen", sc.ScoresCanvas.transform);
        // The play-again screen starts hidden; Next and Back below swap the two screens.
        GameObject again = Obj("PlayAgainScreen", sc.ScoresCanvas.transform, false);
        // The results screen gets a RectTransform added by hand, which the controller uses as
        // ScoresHandlerTransform.
        sc.ScoresHandlerTransform = results.AddComponent<RectTransform>();
        sc.ResultsBackgroundImage = Img("ResultsBackground", results.transform);
        sc.ResultsBackgroundImage.rectTransform.sizeDelta = new Vector2(1600, 300);
        sc.ScoreNumbers = Sprs("ScoreNumber", 6);
        sc.BoxNumbers = Sprs("BoxNumber", 10);
        sc.PlayerScoresSlotBigContainerPrefab = BigSlotPrefab;
        sc.PlayerScoresSlotLttleContainerPrefab = LittleSlotPrefab;
        sc.NextButton = Btn("Next", results.transform, () =>
        {
            // ChangeScoresScreen is called before the screens swap, and Back does the same in
            // reverse.
            sc.ChangeScoresScreen(true);
            results.SetActive(false);
            again.SetActive(true);
        });
        Btn("Back", again.transform, () =>
        {
            sc.ChangeScoresScreen(false);
            again.SetActive(false);
            results.SetActive(true);
        });
        // PlayAgain calls NewGame(true) and Menu calls NewGame(false).
        Btn("PlayAgain", again.transform, () => sc.NewGame(true));
        Btn("Menu", again.transform, () => sc.NewGame(false));
    }

    // ---- Helpers ----

    static GameObject Obj(string name, Transform parent, bool active = true)
    {
        GameObject go = new GameObject(name);
        // The parent is set with worldPositionStays false, so the child keeps its local position;
        // a null parent leaves the object at the root.
        if (parent != null) go.transform.SetParent(parent, false);
        // Activity is set after parenting, so an inactive object is hidden from the start.
        go.SetActive(active);
        return go;
    }

    /// <summary>
    /// Each call makes a new object carrying this one component.
    /// </summary>
    static T Add<T>(string name, Transform parent, bool active = true) where T : Component => Obj(name, parent, active).AddComponent<T>();

    static Image Img(string name, Transform parent, bool active = true)
    {
        Image image = Add<Image>(name, parent, active);
        // The sprite takes the object's name, which Show prints.
        image.sprite = Spr(name);
        return image;
    }

    static Text Txt(string name, Transform parent, string text = "")
    {
        Text t = Add<Text>(name, parent);
        t.text = text;
        return t;
    }

    static Button Btn(string name, Transform parent, UnityAction click = null, bool active = true)
    {
        // The active flag applies to the whole button object, and its image also serves as the
        // button's image.
        Image image = Img(name, parent, active);
        Button button = image.gameObject.AddComponent<Button>();
        button.image = image;
        // A null click leaves onClick without a listener, as Holding and Arrow use it.
        if (click != null) button.onClick.AddListener(click);
        return button;
    }

    /// <summary>
    /// Each call makes a new Sprite, so two sprites with the same name are still different objects.
    /// </summary>
    static Sprite Spr(string name) => new Sprite { name = name };

    static Sprite[] Sprs(string name, int count)
    {
        Sprite[] sprites = new Sprite[count];
        // Names run from name0 to name(count-1); for example, Sprs("BoxNumber", 10) gives
        // BoxNumber0 to BoxNumber9.
        for (int i = 0; i < count; i++) sprites[i] = Spr(name + i);
        return sprites;
    }

    /// <summary>Gives each unset sprite or clip field its own placeholder, named after the field.</summary>
    static void Placeholders(object script)
    {
        // Only public instance fields are visited.
        foreach (FieldInfo f in script.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
        {
            // Fields assigned before this call keep their values, so the call must come after the
            // fields that should not be placeholders.
            if (f.GetValue(script) != null) continue;
            if (f.FieldType == typeof(Sprite)) f.SetValue(script, Spr(f.Name));
            // Each placeholder clip lasts 3 seconds: 132300 mono samples at 44100 Hz.
            if (f.FieldType == typeof(AudioClip)) f.SetValue(script, AudioClip.Create(f.Name, 3 * 44100, 1, 44100, false));
        }
    }
}
