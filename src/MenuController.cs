/*
 * Drives the main menu, where the player chooses how many players take part, marks each as human
 * or CPU and sets a square grid size. Start creates an AudioController if none is assigned, then
 * plays the intro transition and the menu theme. StartGame keeps this object alive while scene 1
 * loads. OnLevelWasLoaded then copies the settings into the GameController found by tag and
 * destroys this object.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class MenuController : MonoBehaviour
{
    /// <summary>
    /// One selectable slot. The button for the current choice is made non-interactable, so when CPU
    /// is true the CpuButton is disabled and the PlayerButton is enabled.
    /// </summary>
    [System.Serializable]
    public class MenuPlayer
    {
        public bool CPU;

        public Button PlayerButton;
        public Button CpuButton;
    }

    public AudioController ac;
    public AudioController AudioControllerPrefab;

    public Camera MainCamera;

    public Text InfoText;
    public MenuPlayer[] MenuPlayers;
    public int PlayersNumber;

    public Button PlusPlayersButton;
    public Button MinusPlayersButton;

    public int GridSize;
    public Button PlusGridButton;
    public Button MinusGridButton;
    public Text GridSizeText;

    void Start()
    {
        // ac may already be assigned; a new controller is instantiated only when it is null.
        if (ac == null) ac = Instantiate(AudioControllerPrefab);

        StartCoroutine(InitGame());

        UpdateInfoSlot();

        GridSizeText.text = GridSize + "x" + GridSize;
    }

    IEnumerator InitGame()
    {
        ac.ShowTransition(AudioController.TransitionTypes.TriangleShow, 0.5f);
        yield return new WaitForSeconds(0.5f);
        ac.PlayTheme(ac.MenuTheme);
    }

    void UpdateInfoSlot()
    {
        int CPUCount = 0;
        // Only the first PlayersNumber slots are counted, so CPU flags left in hidden slots are
        // ignored.
        for (byte i = 0; i < PlayersNumber; i++) if (MenuPlayers[i].CPU) CPUCount++;
        InfoText.text = "Players: " + PlayersNumber + "\nCPU: " + CPUCount;
    }

    public void ChangeToPlayer(int PlayerNumber)
    {
        ac.PlayEffect(ac.MiniButton);

        MenuPlayers[PlayerNumber].CPU = false;
        MenuPlayers[PlayerNumber].PlayerButton.interactable = false;
        MenuPlayers[PlayerNumber].CpuButton.interactable = true;
        UpdateInfoSlot();
    }

    public void ChangeToCpu(int PlayerNumber)
    {
        ac.PlayEffect(ac.MiniButton);

        MenuPlayers[PlayerNumber].CPU = true;
        MenuPlayers[PlayerNumber].PlayerButton.interactable = true;
        MenuPlayers[PlayerNumber].CpuButton.interactable = false;
        UpdateInfoSlot();
    }

    public void AddOrRemovePlayers(bool Add)
    {
        ac.PlayEffect(ac.SelectButton);

        // Adding shows the slot at index PlayersNumber as a human and then increments the count.
        // Removing decrements first, then hides that slot and resets it to human. Example: with 3
        // players, Add shows slot 3 and the count becomes 4.
        if(Add)
        {
            MenuPlayers[PlayersNumber].PlayerButton.interactable = false;
            MenuPlayers[PlayersNumber].CpuButton.interactable = true;
            MenuPlayers[PlayersNumber].PlayerButton.gameObject.SetActive(true);
            MenuPlayers[PlayersNumber++].CpuButton.gameObject.SetActive(true);
        }
        else
        {
            MenuPlayers[--PlayersNumber].PlayerButton.gameObject.SetActive(false);
            MenuPlayers[PlayersNumber].CpuButton.gameObject.SetActive(false);
            MenuPlayers[PlayersNumber].PlayerButton.interactable = false;
            MenuPlayers[PlayersNumber].CpuButton.interactable = true;
            MenuPlayers[PlayersNumber].CPU = false;
        }

        // These bounds keep the count between 1 and MenuPlayers.Length, which keeps the indexing
        // above in range when these buttons are the callers.
        MinusPlayersButton.interactable = PlayersNumber > 1;
        PlusPlayersButton.interactable = PlayersNumber < MenuPlayers.Length;

        UpdateInfoSlot();
    }

    public void ChangeGridSize(bool Add)
    {
        ac.PlayEffect(ac.MiniButton);

        GridSize += Add ? 1 : -1;
        GridSizeText.text = GridSize + "x" + GridSize;
        // The grid size stays between 2 and 99999.
        PlusGridButton.interactable = GridSize < 99999;
        MinusGridButton.interactable = GridSize > 2;

        // At the cap, the plus button's repeating hold is stopped at once rather than waiting for
        // its own Update check.
        if (GridSize >= 99999) PlusGridButton.GetComponent<HoldingButtonController>().StopCoroutine("LongClick");
    }

    public void StartGame()
    {
        ac.PlayEffect(ac.ClickButton);

        ac.StopTheme();
        // The object survives the scene load so that OnLevelWasLoaded can run in scene 1.
        DontDestroyOnLoad(this.gameObject);
        ac.ShowTransition(AudioController.TransitionTypes.NormalFade);
        StartCoroutine(StartGameCoroutine());
    }

    IEnumerator StartGameCoroutine()
    {
        yield return new WaitForSeconds(0.5f);
        SceneManager.LoadScene(1);
    }

    void OnLevelWasLoaded(int level)
    {
        if (level != 1) return;

        GameController gc = GameObject.FindGameObjectWithTag("GameController").GetComponent<GameController>();

        gc.ac = ac;
        gc.GridSize = GridSize;

        // This code treats GameController.Players as six entries. At the first index past
        // PlayersNumber, the remaining slot objects are destroyed and removed from the list, and
        // the loop breaks because the list has shrunk. Example: with 4 players, slots 4 and 5 are
        // destroyed and RemoveRange(4, 2) runs.
        for(byte i = 0; i < gc.Players.Count; i++)
        {
            if(i < PlayersNumber)
            {
                gc.Players[i].CPU = MenuPlayers[i].CPU;

                // The icon is copied from whichever button matches the chosen kind.
                gc.Players[i].PlayerSlot.PlayerIcon.sprite = MenuPlayers[i].CPU ? MenuPlayers[i].CpuButton.image.sprite : MenuPlayers[i].PlayerButton.image.sprite;
            }
            else
            {
                for(int j = i; j < gc.Players.Count; j++)
                {
                    Destroy(gc.Players[j].PlayerSlot.gameObject);
                }

                gc.Players.RemoveRange(PlayersNumber, 6 - PlayersNumber);

                break;
            }
        }

        Destroy(this.gameObject);
    }
}
