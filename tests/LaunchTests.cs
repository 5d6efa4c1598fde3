/*
 * Tests the game's launch behaviour through Play, which builds a game from no save or from a
 * GameStatus made by Play.Save. Each test advances the game with Frames, presses buttons by path
 * with Click or Commands.Run, and checks texts, components and the written save. The stub clock
 * moves 0.02 s per frame, so frame counts map directly to seconds.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class LaunchTests
{
    [Fact]
    public void FirstLaunchWritesANewSaveAndStartsTheFirstMatch()
    {
        Play play = new Play();

        GameStatus saved = play.Saved();
        Assert.Equal("中国队勇夺世界杯", saved.Name);
        Assert.Equal("中国", saved.Team);
        Assert.Equal(new[] { 1, 1, 1, 1, 1 }, new[] { saved.ChapterID, saved.SceneID, saved.ShootSpeedUpLevel, saved.MoveSpeedUpLevel, saved.UniqueSkillLevel });
        Assert.Equal(10, saved.VsList.Length);
        Assert.False(play.Shown("StartPanel"));
        // At 0.02 s each, 200 frames are 4 s of simulated time, and by then the versus panel names
        // the first opponent.
        play.Frames(200);
        Assert.Equal("沙特", play.Text("Canvas/VsPanel/Text2"));
    }

    [Fact]
    public void LaterLaunchShowsTheSavedStageOnTheStartScreen()
    {
        Play play = new Play(Play.Save(scene: 3, gold: 1234));
        play.Frames(1);

        Assert.Equal("小组赛 第3场", play.Text("StartPanel/board/Text"));
        Assert.Equal("日本", play.Text("StartPanel/board/Text2"));
        Assert.Equal("中国", play.Text("StartPanel/board/Text1"));
        Assert.Equal("1234", play.Text("StartPanel/jinbi/Text"));
        // Scene 3 gives 0.2, two of ten matches done, which agrees with the two starred scenes and
        // the disabled third checked below.
        Assert.Equal(0.2f, play.Get<Slider>("StartPanel/board/Slider").value, 3);
        StartPanel start = play.manager.startPanel;
        Assert.Same(start.star[0], start.scenes[1].sprite);
        Assert.Same(start.star[1], start.scenes[2].sprite);
        Assert.False(start.scenes[3].enabled);
        Assert.False(play.Shown("Canvas/OfflinePrizePanel"));
    }

    [Fact]
    public void ASaveFromBeforeTheLatestFiveOClockResetsTheDay()
    {
        // Two days back is before the latest five o'clock whatever the current hour, while the
        // save from Save() with no offset is not.
        GameStatus old = Play.Save(minutesAgo: 2 * 24 * 60);
        old.PassScenePerDay = old.GoalNumPerDay = old.OpenBoxPerDay = old.UpNumPerDay = old.VideoNumPerDay = 3;
        old.GoalNumTotal = 9;
        old.Tasks = new List<int> { 2, 2, 2, 2, 2, 2 };
        GameStatus today = Play.Save();
        today.GoalNumPerDay = 3;
        today.Tasks = new List<int> { 2, 2, 2, 2, 2, 2 };

        GameStatus reset = new Play(old).Status;
        GameStatus kept = new Play(today).Status;

        Assert.Equal(new[] { 0, 0, 0, 0, 0 }, new[] { reset.PassScenePerDay, reset.GoalNumPerDay, reset.OpenBoxPerDay, reset.UpNumPerDay, reset.VideoNumPerDay });
        Assert.Equal(9, reset.GoalNumTotal);
        // Only the first five tasks go back to 1, the sixth keeps its 2, and GoalNumTotal is left
        // as it was.
        Assert.Equal(new List<int> { 1, 1, 1, 1, 1, 2 }, reset.Tasks.GetRange(0, 6));
        Assert.Equal(3, kept.GoalNumPerDay);
        Assert.Equal(2, kept.Tasks[0]);
    }

    [Fact]
    public void OfflinePrizePaysTheMinutesAwayAndThriceByAd()
    {
        Play play = new Play(Play.Save(minutesAgo: 30));
        Assert.Equal("30 分钟", play.Text("Canvas/OfflinePrizePanel/Text2"));
        // Thirty minutes pay 150, five per minute. Then 300 minutes show 2 hours and 600, the same
        // rate over 120 minutes, and the ad button triples that to 1800. Nine minutes give no
        // panel at all.
        Assert.Equal("150", play.Text("Canvas/OfflinePrizePanel/Image1/Text"));
        play.Click("Canvas/OfflinePrizePanel/close/CloseButton");
        Assert.Equal(150, play.Status.Gold);
        Assert.False(play.Shown("Canvas/OfflinePrizePanel"));

        play = new Play(Play.Save(minutesAgo: 300));
        Assert.Equal("2 小时", play.Text("Canvas/OfflinePrizePanel/Text2"));
        Assert.Equal("600", play.Text("Canvas/OfflinePrizePanel/Image1/Text"));
        play.Click("Canvas/OfflinePrizePanel/Button");
        Assert.Equal(1800, play.Status.Gold);

        Assert.False(new Play(Play.Save(minutesAgo: 9)).Shown("Canvas/OfflinePrizePanel"));
    }

    [Fact]
    public void PauseSavesTheGame()
    {
        Play play = new Play(Play.Save());
        play.Status.Gold = 77;
        Commands.Run("pause");
        Assert.Equal(77, play.Saved().Gold);
    }

    [Fact]
    public void TheExamplePrintsAFailingHandlerGoesOnAndSavesWhenItsInputEnds()
    {
        Play play = new Play();
        // Clears the engine and event state left by the Play above, so Program.Main starts anew
        // from the save written next.
        Engine.Reset();
        EventManager.Instance.Release();
        File.WriteAllText(Path.Combine(Application.persistentDataPath, "GameStatus.json"), JsonUtility.ToJson(Play.Save(scene: 3, gold: 1650)));
        Console.SetIn(new StringReader("frames 1\nclick Canvas/JingXiPanel/Image/Box\nclick StartPanel/UpImage/UpCard2/Button\nframes 1\n"));
        // Main reads the four commands from the console input. The output holds a
        // NullReferenceException, yet the run still saves: 1650 gold ends at 150 and
        // UniqueSkillLevel rises from 1 to 2.
        Assert.Contains("NullReferenceException", Play.Printed(Program.Main));
        Assert.Equal(new[] { 150, 2 }, new[] { play.Saved().Gold, play.Saved().UniqueSkillLevel });
    }

    [Fact]
    public void SettingsToggleIsSavedAndAGoalVibratesOnlyWhileItIsOn()
    {
        Play play = new Play(Play.Save());
        play.Click("StartPanel/Config");
        // The first toggle turns vibration off and the second turns it back on, so the setting
        // starts on.
        Commands.Run("toggle Canvas/ConfigPanel/Image/Toggle1");
        play.Click("Canvas/ConfigPanel/Image/close/CloseButton");
        Assert.False(play.Saved().configShark);
        // Printed catches console output, where the stub's Handheld.Vibrate writes its own name.
        Assert.DoesNotContain("Handheld.Vibrate", Play.Printed(play.manager.Goal));

        play.Click("StartPanel/Config");
        Commands.Run("toggle Canvas/ConfigPanel/Image/Toggle1");
        play.Click("Canvas/ConfigPanel/Image/close/CloseButton");
        Assert.True(play.Saved().configShark);
        Assert.Contains("Handheld.Vibrate", Play.Printed(play.manager.Goal));
    }

    [Fact]
    public void TipButtonAndMessagesShowOnTheTipAndGoldGainsFloatUp()
    {
        Play play = new Play(Play.Save());
        play.Click("StartPanel/Image");
        Assert.Equal("敬请期待！", play.Text("Canvas/Text/1"));

        play.manager.AddGold(50);
        Assert.Equal("50", play.Text("Canvas/GoldPanel/Text"));
        float start = play.Get<Transform>("Canvas/GoldPanel").localPosition.y;
        // Ten frames (0.2 s) lift the panel, and by 110 frames (2.2 s) it is hidden.
        play.Frames(10);
        Assert.True(play.Get<Transform>("Canvas/GoldPanel").localPosition.y > start);
        play.Frames(100);
        Assert.False(play.Shown("Canvas/GoldPanel"));
    }
}
