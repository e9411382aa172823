/*
 * Tests everything held by the one AudioController, which Play.Audio requires to be unique: the
 * options panel, music and sound toggles, volume sliders, fullscreen, resolution modes, button and
 * game sounds, the hand cursor and the F1 debug break. Tests mostly read the controller's fields
 * directly, and check sound and display effects in the captured console log. Every close of the
 * panel is followed by a 0.3 s wait before the panel is checked or opened again.
 */
using UnityEngine;
using Xunit;
using static Play;

public class OptionsTests
{
    [Fact]
    public void OptionsOpenShowingTheCurrentStateAndClose()
    {
        Start("wait 1", "click OptionsButton");
        AudioController ac = Audio;
        Assert.True(ac.OptionsMenu.gameObject.activeSelf);
        Assert.True(ac.OptionsMenu.GetBool("MenuOpen"));
        Assert.True(ac.OnMenu);
        Assert.True(ac.BGM.Buttons.IsOn);
        Assert.True(ac.SFX.Buttons.IsOn);
        Assert.Equal(50, ac.BGM.ValueSlider.value);
        Assert.Equal("50%", ac.SFX.PercentageText.text);
        Assert.Equal("1920x1080 - 60Hz", ac.Resolution.InfoText.text);
        More("click OptionsClose", "wait 0.3");
        Assert.False(ac.OptionsMenu.gameObject.activeSelf);
        Assert.False(ac.OptionsMenu.GetBool("MenuOpen"));
        Assert.False(ac.OnMenu);
    }

    [Fact]
    public void MusicAndSoundTurnOffAndOn()
    {
        // ToGame(3) clicks MinusGrid twice from the default 5, starts the match and waits 3 s, so
        // the panel is opened in game, with in-game music.
        Start(Seq(ToGame(3), "click OptionsButton"));
        AudioController ac = Audio;
        string log = More("click BGMOff");
        Assert.Contains("MusicTheme stops", log);
        Assert.False(ac.BGM.ValueSlider.interactable);
        log = More("click BGMOn");
        Assert.True(ac.BGM.ValueSlider.interactable);
        // Music back on in game must replay the intro once and only then schedule the theme at the
        // slider's 0.5 volume, three seconds later.
        Assert.Matches(@"MusicIntro plays InGameIntro once at[^\n]*\n(.*\n)*.*MusicTheme plays InGameTheme at volume 0.5 after 3s", log);
        More("click SFXOff", "click OptionsClose", "wait 0.3");
        Assert.False(ac.SFX.ValueSlider.interactable);
        // With effects off, drawing the bottom wire prints no SoundEffect line; the top wire,
        // drawn after SFXOn, plays the select sound.
        log = More(Wire(0, 0, 1, 0));
        Assert.DoesNotContain("SoundEffect plays", log);
        More("click OptionsButton", "click SFXOn", "click OptionsClose", "wait 0.3");
        Assert.Contains("SoundEffect plays SelectWireClip", More(Wire(0, 1, 1, 1)));
        Assert.False(ac.MusicIntro.isPlaying);
        Assert.True(ac.MusicTheme.isPlaying);
    }

    [Fact]
    public void MusicBackOnAfterAOneClipThemePlaysNoOldIntro()
    {
        Start(Seq(ToGame(3), "click Pause", "click Quit", "wait 1.5", "click OptionsButton", "click BGMOff"));
        string log = More("click BGMOn");
        Assert.DoesNotContain("InGameIntro", log);
        Assert.Contains("MusicTheme plays MenuTheme", log);
    }

    [Fact]
    public void FullscreenTurnsOffAndOnOnThisPlatform()
    {
        Start("wait 1", "click OptionsButton");
        AudioController ac = Audio;
        Assert.True(ac.Fullscreen.IsOn);
        Assert.Contains("[display] fullscreen off", More("click FullscreenOff"));
        Assert.False(Screen.fullScreen);
        Assert.False(ac.Fullscreen.IsOn);
        More("click FullscreenOn");
        Assert.True(Screen.fullScreen);
        Assert.True(ac.Fullscreen.IsOn);
    }

    [Fact]
    public void ResolutionMovesThroughTheModesAndApplies()
    {
        Start("wait 1", "click OptionsButton", "click ResolutionRight");
        AudioController ac = Audio;
        Assert.Equal("1600x900 - 60Hz", ac.Resolution.InfoText.text);
        More("click ResolutionApply");
        Assert.Equal((1600, 900), (Screen.width, Screen.height));
        Assert.Equal("1600x900 - 60Hz", ac.Resolution.InfoText.text);
    }

    [Fact]
    public void ResolutionWrapsAroundAtBothEnds()
    {
        // The test expects 2560x1440 and 1280x720 to be the two ends of the mode list, each
        // reached by stepping across the wrap.
        Start("wait 1", "click OptionsButton", "click ResolutionLeft");
        Assert.Equal("2560x1440 - 60Hz", Audio.Resolution.InfoText.text);
        More("click ResolutionRight");
        Assert.Equal("1280x720 - 60Hz", Audio.Resolution.InfoText.text);
    }

    [Fact]
    public void VolumeSlidersSetTheVolumeAndShowThePercentage()
    {
        // Slider values are percentages: 30 sets both music sources to 0.3 and 25 sets the effect
        // source to 0.25, compared to three decimals.
        Start("wait 1", "click OptionsButton", "slide BGMSlider 30", "slide SFXSlider 25");
        AudioController ac = Audio;
        Assert.Equal(0.3f, ac.MusicIntro.volume, 3);
        Assert.Equal(0.3f, ac.MusicTheme.volume, 3);
        Assert.Equal("30%", ac.BGM.PercentageText.text);
        Assert.Equal(0.25f, ac.SoundEffect.volume, 3);
        Assert.Equal("25%", ac.SFX.PercentageText.text);
        // Reopening the panel must show the stored 30%, not the starting 50%.
        More("click OptionsClose", "wait 0.3", "click OptionsButton");
        Assert.Equal("30%", ac.BGM.PercentageText.text);
    }

    [Fact]
    public void ClicksMovesAndTurnsPlayTheirSounds()
    {
        string log = Start(Seq("click Cpu2", "click Player2", "click PlusPlayers", "click MinusPlayers", ToGame(3), Wire(0, 0, 2, 0, 0.1)));
        Assert.Contains("SoundEffect plays MiniButton", log);
        Assert.Contains("SoundEffect plays SelectButton", log);
        Assert.Contains("SoundEffect plays ClickButton", log);
        Assert.Contains("SoundEffect plays PlayerTurnClip", log);
        Assert.Matches("SelectWireClip[^\n]*\n(.*\n)*.*DeselectWireClip", log);
    }

    [Fact]
    public void APressShowsTheHandByTheSideOfTheScreenUntilRelease()
    {
        // A press at x 1500 shows the right hand and hides the system cursor, and at x 100 the
        // left hand; while held, the hand follows the mouse.
        Start("wait 1", "mouse 1500 500", "down");
        AudioController ac = Audio;
        Assert.True(ac.HandCursor.gameObject.activeSelf);
        Assert.Equal("RightHandCursor", ac.HandCursor.sprite.name);
        Assert.False(Cursor.visible);
        More("mouse 1600 600");
        Assert.Equal((1600f, 600f), (ac.HandCursor.transform.position.x, ac.HandCursor.transform.position.y));
        More("up");
        Assert.False(ac.HandCursor.gameObject.activeSelf);
        Assert.True(Cursor.visible);
        More("mouse 100 100", "down");
        Assert.Equal("LeftHandCursor", ac.HandCursor.sprite.name);
        // After a mode with width 1280 is applied, x 700 is expected to count as the right side,
        // so the side follows the current screen width.
        More("up", "click OptionsButton", "click ResolutionRight", "click ResolutionLeft", "click ResolutionApply", "click OptionsClose", "wait 0.3", "mouse 700 500", "down");
        Assert.Equal((1280, "RightHandCursor"), (Screen.width, ac.HandCursor.sprite.name));
    }

    [Fact]
    public void F1BreaksIntoTheEngineOnlyInDebugMode()
    {
        Start("wait 1");
        // A 0.02 s F1 press prints no pause message while DebugMode is false; the same press logs
        // the break once it is set.
        Assert.DoesNotContain("would pause", More("key F1 0.02"));
        Audio.DebugMode = true;
        Assert.Contains("Debug.Break: the engine would pause here", More("key F1 0.02"));
    }
}
