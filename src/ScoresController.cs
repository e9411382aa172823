/*
 * Runs the end-of-game scores screen and carries the player setup into the next scene.
 * StartPlayerScore builds one slot per scored player and places them vertically according to
 * player count. It then groups the slots by score and slides the groups in one after another
 * before enabling NextButton. NewGame keeps this object alive through a scene load.
 * OnLevelWasLoaded then rebuilds either the menu (scene 0) or a new game (scene 1) from Players,
 * PlayerSlots and GridSize and destroys this object; scene 2 leaves it in place.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine.UI;
using UnityEngine;
using UnityEngine.SceneManagement;

public class ScoresController : MonoBehaviour
{
    public AudioController ac;

    public Camera MainCamera;
    public Canvas ScoresCanvas;
    public Transform ScoresHandlerTransform;
    public Image ResultsBackgroundImage;

    public Sprite[] ScoreNumbers;
    public Sprite[] BoxNumbers;

    public PlayerScoresSlotContainer PlayerScoresSlotBigContainerPrefab;
    public PlayerScoresSlotContainer PlayerScoresSlotLttleContainerPrefab;

    [HideInInspector]
    public int GridSize;

    public Button NextButton;

    /// <summary>
    /// Players and PlayerSlots are read by index together when the next scene loads, so PlayerSlots
    /// needs at least Players.Count entries.
    /// </summary>
    public List<GameController.Player> Players = new List<GameController.Player>();
    public List<PlayersSlot> PlayerSlots = new List<PlayersSlot>();

    /// <summary>
    /// ScoredPlayers is what the screen shows. pssc is filled in the same order, so pssc[i] belongs
    /// to ScoredPlayers[i].
    /// </summary>
    public List<GameController.Player> ScoredPlayers = new List<GameController.Player>();
    List<PlayerScoresSlotContainer> pssc = new List<PlayerScoresSlotContainer>();

    /// <summary>
    /// A plain copy of a player's CPU flag, name and icon, applied to the new game's slots in
    /// OnLevelWasLoaded.
    /// </summary>
    public class PlayersSlot
    {
        public bool CPU;

        public string PlayerName;
        public Sprite PlayerImage;
    }

    public void Awake()
    {
        // The animation starts here only if ac is already set when the object wakes; otherwise
        // nothing starts here.
        if (ac != null) StartCoroutine(StartPlayerScore());
    }

    public IEnumerator StartPlayerScore()
    {
        NextButton.interactable = false;

        // Four or more players use the smaller slot prefab.
        bool LittleSlot = ScoredPlayers.Count >= 4;
        for (byte i = 0; i < ScoredPlayers.Count; i++)
        {
            pssc.Add(Instantiate(LittleSlot ? PlayerScoresSlotLttleContainerPrefab : PlayerScoresSlotBigContainerPrefab, ScoresHandlerTransform));
            // Each slot starts at the origin. The switch below moves it, and any count above six
            // leaves it at (0, 0).
            pssc[i].GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 0);

            // The crown marks a score of zero or less. The score also indexes ScoreNumbers, so it
            // has to lie inside that array.
            pssc[i].CrownImage.enabled = ScoredPlayers[i].PlayerScore <= 0;
            pssc[i].ScoreImage.sprite = ScoreNumbers[ScoredPlayers[i].PlayerScore];
            pssc[i].PlayerImage.sprite = ScoredPlayers[i].PlayerSlot.PlayerIcon.sprite;
            pssc[i].PlayerName.text = ScoredPlayers[i].PlayerSlot.PlayerName.text;
            pssc[i].NumberToImage(ScoredPlayers[i].PlayerBoxes, BoxNumbers);
        }

        // XLenght is the full canvas width. YLenght and ResultsBackgroundLenght are half-heights.
        float ScoresCanvasXLenght = ScoresCanvas.GetComponent<RectTransform>().sizeDelta.x;
        float ScoresCanvasYLenght = ScoresCanvas.GetComponent<RectTransform>().sizeDelta.y / 2;
        Debug.Log("CLenght: " + ScoresCanvasYLenght);
        float ResultsBackgroundLenght = ResultsBackgroundImage.GetComponent<RectTransform>().sizeDelta.y / 2;
        Debug.Log("RLenght: " + ResultsBackgroundLenght);

        // The y offsets are fractions of half the canvas height, spread around the centre and then
        // shifted down by half the background height. The x value is one canvas width, off screen,
        // ready for the slide-in. Example for 3 slots with a half-height of 300 and a half
        // background of 50: y is 100, -50 and -200.
        switch (pssc.Count)
        {
            default: break;

            case 1:
                pssc[0].GetComponent<RectTransform>().anchoredPosition = new Vector2(ScoresCanvasXLenght, -ResultsBackgroundLenght);
                break;

            case 2:
                pssc[0].GetComponent<RectTransform>().anchoredPosition = new Vector2(ScoresCanvasXLenght, (ScoresCanvasYLenght / 3) - ResultsBackgroundLenght);
                pssc[1].GetComponent<RectTransform>().anchoredPosition = new Vector2(ScoresCanvasXLenght, (-ScoresCanvasYLenght / 3) - ResultsBackgroundLenght);
                break;

            case 3:
                pssc[0].GetComponent<RectTransform>().anchoredPosition = new Vector2(ScoresCanvasXLenght, (ScoresCanvasYLenght / 2) - ResultsBackgroundLenght);
                pssc[1].GetComponent<RectTransform>().anchoredPosition = new Vector2(ScoresCanvasXLenght, -ResultsBackgroundLenght);
                pssc[2].GetComponent<RectTransform>().anchoredPosition = new Vector2(ScoresCanvasXLenght, (-ScoresCanvasYLenght / 2) - ResultsBackgroundLenght);
                break;

            case 4:
                pssc[0].GetComponent<RectTransform>().anchoredPosition = new Vector2(ScoresCanvasXLenght, (ScoresCanvasYLenght / 2) - ResultsBackgroundLenght);
                pssc[1].GetComponent<RectTransform>().anchoredPosition = new Vector2(ScoresCanvasXLenght, ((ScoresCanvasYLenght / 3) / 2) - ResultsBackgroundLenght);
                pssc[2].GetComponent<RectTransform>().anchoredPosition = new Vector2(ScoresCanvasXLenght, ((-ScoresCanvasYLenght / 3) / 2) - ResultsBackgroundLenght);
                pssc[3].GetComponent<RectTransform>().anchoredPosition = new Vector2(ScoresCanvasXLenght, (-ScoresCanvasYLenght / 2) - ResultsBackgroundLenght);
                break;

            case 5:
                pssc[0].GetComponent<RectTransform>().anchoredPosition = new Vector2(ScoresCanvasXLenght, (ScoresCanvasYLenght / 2) - ResultsBackgroundLenght);
                pssc[1].GetComponent<RectTransform>().anchoredPosition = new Vector2(ScoresCanvasXLenght, ((ScoresCanvasYLenght / 2) / 2) - ResultsBackgroundLenght);
                pssc[2].GetComponent<RectTransform>().anchoredPosition = new Vector2(ScoresCanvasXLenght, -ResultsBackgroundLenght);
                pssc[3].GetComponent<RectTransform>().anchoredPosition = new Vector2(ScoresCanvasXLenght, ((-ScoresCanvasYLenght / 2) / 2) - ResultsBackgroundLenght);
                pssc[4].GetComponent<RectTransform>().anchoredPosition = new Vector2(ScoresCanvasXLenght, (-ScoresCanvasYLenght / 2) - ResultsBackgroundLenght);
                break;

            case 6:
                pssc[0].GetComponent<RectTransform>().anchoredPosition = new Vector2(ScoresCanvasXLenght, (ScoresCanvasYLenght / 1.8f) - ResultsBackgroundLenght);
                pssc[1].GetComponent<RectTransform>().anchoredPosition = new Vector2(ScoresCanvasXLenght, (ScoresCanvasYLenght / 3f) - ResultsBackgroundLenght);
                pssc[2].GetComponent<RectTransform>().anchoredPosition = new Vector2(ScoresCanvasXLenght, ((ScoresCanvasYLenght / 3f) / 3f) - ResultsBackgroundLenght);
                pssc[3].GetComponent<RectTransform>().anchoredPosition = new Vector2(ScoresCanvasXLenght, ((-ScoresCanvasYLenght / 3f / 3f)) - ResultsBackgroundLenght);
                pssc[4].GetComponent<RectTransform>().anchoredPosition = new Vector2(ScoresCanvasXLenght, (-ScoresCanvasYLenght / 3f) - ResultsBackgroundLenght);
                pssc[5].GetComponent<RectTransform>().anchoredPosition = new Vector2(ScoresCanvasXLenght, (-ScoresCanvasYLenght / 1.8f) - ResultsBackgroundLenght);
                break;
        }

        // Builds the groups in one pass. A player starts a new group if their score beats the
        // highest so far, joins the current group if it equals that score, and joins no group if
        // it is lower. Example: scores 1, 3, 3, 2 give groups [0] and [1, 2], and slot 3 is never
        // slid in.
        List<List<PlayerScoresSlotContainer>> TempPssc = new List<List<PlayerScoresSlotContainer>>();
        Vector2Int TempPsscMax = new Vector2Int(-1, -1);
        for (byte i = 0; i < ScoredPlayers.Count; i++)
        {
            if (ScoredPlayers[i].PlayerScore >= TempPsscMax.y)
            {
                if(ScoredPlayers[i].PlayerScore > TempPsscMax.y)
                {
                    TempPssc.Add(new List<PlayerScoresSlotContainer>());

                    TempPsscMax.x++;
                    TempPsscMax.y = ScoredPlayers[i].PlayerScore;
                }

                TempPssc[TempPsscMax.x].Add(pssc[i]);
            }
        }

        // The groups animate in turn. Only the last group waits 0.1 s first and then moves at 0.01
        // per frame (about 100 frames). The others move at 0.025 per frame (about 40 frames), and
        // so does a single group.
        for(int i = 0; i < TempPssc.Count; i++)
        {
            if(i >= TempPssc.Count - 1) yield return new WaitForSeconds(0.1f);

            float TempTime = 0;
            while (TempTime < 1)
            {
                TempTime += i < TempPssc.Count - 1 || TempPssc.Count == 1 ? 0.025f : 0.01f;

                for (byte j = 0; j < TempPssc[i].Count; j++)
                {
                    // Only x is lerped toward 0, and y keeps the value set by the switch. When
                    // there are several groups, the last one starts at minus one canvas width and
                    // enters from the other side.
                    TempPssc[i][j].GetComponent<RectTransform>().anchoredPosition
                                        = new Vector2(Vector2.Lerp(new Vector2(ScoresCanvas.GetComponent<RectTransform>().sizeDelta.x * (i >= TempPssc.Count - 1 && TempPssc.Count > 1 ? -1 : 1), 0),
                                                                    new Vector2(0, 0),
                                                                    TempTime).x,

                                                        TempPssc[i][j].GetComponent<RectTransform>().anchoredPosition.y);
                }

                yield return null;
            }
        }

        NextButton.interactable = true;
    }

    /// <summary>
    /// Plays the confirm or cancel sound and the triangle transition; it changes no state here.
    /// </summary>
    public void ChangeScoresScreen(bool GoToPlayAgainScreen)
    {
        ac.PlayEffect(GoToPlayAgainScreen ? ac.ClickButton : ac.CancelButton);

        ac.ShowTransition(AudioController.TransitionTypes.TriangleShow, 0.5f);
    }

    public void NewGame(bool PlayAgain)
    {
        ac.PlayEffect(ac.ClickButton);

        // The object is kept through the load so that OnLevelWasLoaded can set up the next scene.
        DontDestroyOnLoad(this.gameObject);

        StartCoroutine(NewGameAnim(PlayAgain));
    }

    public IEnumerator NewGameAnim(bool PlayAgain)
    {
        ac.ShowTransition(AudioController.TransitionTypes.TriangleFade);
        yield return new WaitForSeconds(0.5f);
        // PlayAgain reloads scene 1 with the same players; otherwise scene 0, the menu, loads.
        SceneManager.LoadScene(PlayAgain ? 1 : 0);
    }

    void OnLevelWasLoaded(int level)
    {
        Debug.Log("LevelWasLoaded on Scores: " + level);
        switch (level)
        {
            default: break;

            case 0:
                MenuController mc = GameObject.FindGameObjectWithTag("MenuController").GetComponent<MenuController>();

                // Any AudioController the menu already has is destroyed and replaced by the one
                // carried over.
                if(mc.ac != null)
                {
                    Destroy(mc.ac.gameObject);
                }

                mc.ac = ac;
                mc.PlayersNumber = Players.Count;

                // This treats the menu as having six slots. Slots past Players.Count are hidden
                // and reset to human. The others show the previous CPU choice with the matching
                // button disabled, the same convention as ChangeToPlayer and ChangeToCpu.
                for(int i = 0; i < 6; i++)
                {
                    if(i > Players.Count - 1)
                    {
                        mc.MenuPlayers[i].PlayerButton.gameObject.SetActive(false);
                        mc.MenuPlayers[i].PlayerButton.interactable = false;
                        mc.MenuPlayers[i].CpuButton.gameObject.SetActive(false);
                        mc.MenuPlayers[i].CpuButton.interactable = true;
                    }
                    else
                    {
                        mc.MenuPlayers[i].PlayerButton.gameObject.SetActive(true);
                        mc.MenuPlayers[i].CpuButton.gameObject.SetActive(true);
                        mc.MenuPlayers[i].CPU = Players[i].CPU;
                        mc.MenuPlayers[i].PlayerButton.interactable = Players[i].CPU;
                        mc.MenuPlayers[i].CpuButton.interactable = !Players[i].CPU;
                    }
                }

                mc.GridSize = GridSize;

                // Same bounds as AddOrRemovePlayers and ChangeGridSize.
                mc.MinusPlayersButton.interactable = Players.Count > 1;
                mc.PlusPlayersButton.interactable = Players.Count < mc.MenuPlayers.Length;
                mc.PlusGridButton.interactable = GridSize < 99999;
                mc.MinusGridButton.interactable = GridSize > 2;

                break;

            case 1:
                GameController gc = GameObject.FindGameObjectWithTag("GameController").GetComponent<GameController>();

                gc.ac = ac;

                // This treats gc.Players as six entries. Slot objects are destroyed from index 5
                // down to Players.Count, and then their entries are removed. Example: with 4
                // players, slots 5 and 4 are destroyed and RemoveRange(4, 2) runs.
                for (byte i = 5; i >= Players.Count; i--)
                {
                    Debug.Log("i: " + i + ", PlayersC: " + Players.Count);
                    Destroy(gc.Players[i].PlayerSlot.gameObject);
                }

                gc.Players.RemoveRange(Players.Count, 6 - Players.Count);

                // Names, icons and CPU flags come from PlayerSlots, not from Players.
                for (byte i = 0; i < Players.Count; i++)
                {
                    gc.Players[i].PlayerSlot.PlayerName.text = PlayerSlots[i].PlayerName;
                    gc.Players[i].PlayerSlot.PlayerIcon.sprite = PlayerSlots[i].PlayerImage;
                    gc.Players[i].CPU = PlayerSlots[i].CPU;
                }

                gc.GridSize = GridSize;

                break;

            case 2:
                // Scene 2 keeps this object; every other level reaches the Destroy below.
                return;
        }

        Destroy(this.gameObject);
    }
}
