/*
 * Exercises the start-screen panels by clicking scene paths: upgrade cards, free gold, tasks,
 * equipment, shirts, the blind box, the surprise-item panel and the chapter buff list. Each test
 * writes a save with Play.Save, adjusts the fields it needs, launches a fresh Play, then compares
 * the live status, the saved file and the shown text. The Balls, Hairs and Shirts lists keep one
 * number per item: across these tests 0 reads as locked, 1 as offered by ad, 2 as owned and 3 as
 * in use. Ad-gated clicks complete within the same call.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class PanelTests
{
    /// <summary>
    /// Appending 0, 1 or 2 picks the shoot-speed, move-speed or unique-skill card, as the asserts
    /// below show.
    /// </summary>
    const string cards = "StartPanel/UpImage/UpCard";

    [Fact]
    public void UpgradesBuyWithGoldGrantByAdWhenShortByAtMost1000ElseOpenFreeGold()
    {
        Play play = new Play(Play.Save(gold: 150));
        // Shoot speed costs 100: level goes 1→2, gold 150→50, the daily count goes to 1 and
        // UsedGoldTotal records 100. Min shoot speed becomes growth entry 1 plus the shirt bonus.
        play.Click(cards + "0/Button");
        Assert.Equal(2, play.Status.ShootSpeedUpLevel);
        Assert.Equal(50, play.Status.Gold);
        Assert.Equal(1, play.Status.UpNumPerDay);
        Assert.Equal(100, play.Status.UsedGoldTotal);
        Assert.Equal(play.manager.growthList.growth[1].MinShootSpeed + play.manager.shirtStrength, play.manager.player.playerProperty.minShootSpeed, 3);

        // The 50 left does not cover move speed, but the ad grants the level anyway, leaving gold
        // and the daily count unchanged.
        play.Click(cards + "1/Button");
        Assert.Equal(2, play.Status.MoveSpeedUpLevel);
        Assert.Equal(50, play.Status.Gold);
        Assert.Equal(1, play.Status.UpNumPerDay);

        // The unique skill does not level up; the free gold panel opens instead.
        play.Click(cards + "2/Button");
        Assert.Equal(1, play.Status.UniqueSkillLevel);
        Assert.True(play.Shown("Canvas/FreeGoldPanel"));
    }

    [Fact]
    public void CappedUpgradesAreDisabled()
    {
        GameStatus save = Play.Save(gold: 99999);
        // Levels 30 and 10 are the caps: even with 99999 gold every card's button is disabled and
        // shows Text3.
        save.ShootSpeedUpLevel = save.MoveSpeedUpLevel = 30;
        save.UniqueSkillLevel = 10;
        Play play = new Play(save);
        // One frame lets the cards refresh from the loaded save before the buttons are read.
        play.Frames(1);
        for (int type = 0; type < 3; type++)
        {
            Assert.False(play.Get<Button>(cards + type + "/Button").enabled);
            Assert.True(play.Shown(cards + type + "/Button/Text3"));
        }
    }

    [Fact]
    public void FreeGoldPointerSwingsAndTheAdPaysWhatItShows()
    {
        Play play = new Play(Play.Save());
        play.Click("StartPanel/FreeGoldButton");
        HashSet<string> seen = new HashSet<string>();
        // Over 100 frames the button text must cycle through exactly 800, 500 and 300 as the
        // pointer swings.
        for (int i = 0; i < 100; i++)
        {
            play.Frames(1);
            seen.Add(play.Text("Canvas/FreeGoldPanel/Panel/Button/Text"));
        }
        Assert.Equal(new HashSet<string> { "800", "500", "300" }, seen);
        // The click pays whatever is shown at that moment. Gold started at 0, so the balance
        // equals that amount.
        int shown = int.Parse(play.Text("Canvas/FreeGoldPanel/Panel/Button/Text"));
        play.Click("Canvas/FreeGoldPanel/Panel/Button");
        Assert.Equal(shown, play.Status.Gold);
        Assert.False(play.Shown("Canvas/FreeGoldPanel"));
    }

    [Fact]
    public void TasksShowProgressPayOnceOrFiveTimesByAdAndChainLongTermTasks()
    {
        GameStatus save = Play.Save();
        // These counters complete the daily goal and pass-scene tasks. GoalNumTotal 10 and
        // ChapterID 2 complete the first long-term steps.
        save.GoalNumPerDay = 5;
        save.PassScenePerDay = 1;
        save.GoalNumTotal = 10;
        save.ChapterID = 2;
        Play play = new Play(save);
        play.Click("StartPanel/Task");
        play.Frames(1);
        const string daily = "Canvas/TaskPanel/Panel/Scroll1/Viewport/Content";
        // Cell picks the single row whose Title text matches, failing if none or several do.
        Transform goals = play.Cell(daily, "Title", "今日进球5个");
        Assert.Equal("5/5", goals.Find("Text").GetComponent<Text>().text);
        Assert.Equal("0/2", play.Cell(daily, "Title", "今日观看2次视频").Find("Text").GetComponent<Text>().text);
        // Button1 pays 100 once and marks task 4 as 2. After a frame the row hides Button1 and
        // shows Image2.
        play.Click(Commands.PathOf(goals.Find("Button1")));
        Assert.Equal(100, play.Status.Gold);
        Assert.Equal(2, play.Status.Tasks[4]);
        play.Frames(1);
        Assert.False(goals.Find("Button1").gameObject.activeSelf);
        Assert.True(goals.Find("Image2").gameObject.activeSelf);

        // The plain Button is the ad payout: gold goes 100→350, so 250 is added, and task 0 is
        // marked done.
        play.Click(Commands.PathOf(play.Cell(daily, "Title", "今日通过1个关卡").Find("Button")));
        Assert.Equal(350, play.Status.Gold);
        Assert.Equal(2, play.Status.Tasks[0]);

        // Switches to the long-term tab.
        Commands.Run("toggle Canvas/TaskPanel/Panel/Toggle1");
        const string longTerm = "Canvas/TaskPanel/Panel/Scroll2/Viewport/Content";
        Transform total = play.Cell(longTerm, "Title", "累计进球10个");
        // Claiming the 10-goal total adds 200 (350→550), marks task 5 done and sets task 12 to 1.
        // After a frame the same row moves on to a 30-goal target and shows 10/30.
        play.Click(Commands.PathOf(total.Find("Button1")));
        Assert.Equal(550, play.Status.Gold);
        Assert.Equal(2, play.Status.Tasks[5]);
        Assert.Equal(1, play.Status.Tasks[12]);
        play.Frames(1);
        Assert.Equal("累计进球30个", total.Find("Title").GetComponent<Text>().text);
        Assert.Equal("10/30", total.Find("Text").GetComponent<Text>().text);

        // ChapterID 2 counts as one chapter finished, so the chapter task reads 1/1 and can be
        // claimed.
        Transform chapter = play.Cell(longTerm, "Title", "完成1个章节");
        Assert.Equal("1/1", chapter.Find("Text").GetComponent<Text>().text);
        play.Click(Commands.PathOf(chapter.Find("Button1")));
        Assert.Equal(2, play.Status.Tasks[6]);
    }

    [Fact]
    public void EquipShowsLockedAdOwnedAndWornItemsUnlocksByAdAndPutsOn()
    {
        GameStatus save = Play.Save();
        // Ball 0 is in use; hair 0 is in use, hair 1 offered by ad and hair 2 owned.
        save.Balls = new List<int> { 3, 0, 0, 0, 0 };
        save.Hairs = new List<int> { 3, 1, 2, 0, 0 };
        Play play = new Play(save);
        play.Click("StartPanel/Equip");
        Assert.Equal("使用中", play.Text("Canvas/EquipPanel/Text1"));
        const string balls = "Canvas/EquipPanel/Scroll1/Viewport/Content/EquipBox(Clone)";
        Assert.True(play.Shown(balls + "/used"));
        // The #2 suffix addresses the second box of that name; locked ball 1 is covered in black.
        Assert.True(play.Shown(balls + "#2/black"));
        // Selecting a locked ball hides the equip button and shows its Source.
        play.Click(balls + "#2");
        Assert.False(play.Shown("Canvas/EquipPanel/Button"));
        Assert.Equal(play.manager.ballList.balls[1].Source, play.Text("Canvas/EquipPanel/Text1"));

        Commands.Run("toggle Canvas/EquipPanel/Toggle1");
        const string hairs = "Canvas/EquipPanel/Scroll2/Viewport/Content/EquipBox(Clone)";
        Assert.True(play.Shown(hairs + "#2/video"));
        // Selecting the ad-offered hair unlocks it at once (1→2) and shows the obtained message.
        play.Click(hairs + "#2");
        Assert.Equal(2, play.Status.Hairs[1]);
        Assert.Equal("恭喜获得【 莫西干头】", play.Text("Canvas/Text/1"));
        // Putting it on moves the in-use mark: hair 0 drops from 3 to 2 and hair 1 rises to 3. The
        // player model swaps hair0 for hair1.
        play.Click("Canvas/EquipPanel/Button");
        Assert.Equal(new List<int> { 2, 3, 2, 0, 0 }, play.Status.Hairs);
        Assert.True(play.Shown("Player/body/Hair/hair1"));
        Assert.False(play.Shown("Player/body/Hair/hair0"));
        // After a frame the box markers follow the change.
        play.Frames(1);
        Assert.True(play.Shown(hairs + "#2/used"));
        Assert.False(play.Shown(hairs + "/used"));
        play.Click("Canvas/EquipPanel/CloseButton");
        Assert.Equal(3, play.Saved().Hairs[1]);
    }

    [Fact]
    public void ShirtTabsTotalTheOwnedShirtsAndPuttingOneOnChangesThePlayersTeam()
    {
        GameStatus save = Play.Save();
        // Shirt 0 is worn; shirts 1 and 3 are owned.
        save.Shirts = new List<int> { 3, 2, 0, 2, 0, 0 };
        Play play = new Play(save);
        play.Click("StartPanel/Shirt");
        ShirtInfo[] shirts = play.manager.shirtList.shirts;
        // The total is owned shirt Speed times 10000, rounded up with a plus sign. For example,
        // 0.001 + 0.002 + 0.0005 = 0.0035 shows "+35".
        float speed = 0f + shirts[0].Speed + shirts[1].Speed + shirts[3].Speed;
        Assert.Equal("+" + Mathf.Ceil(speed * 10000), play.Text("Canvas/ShirtPanel/Image1/Text4"));
        // Each quality tab lists every shirt of that quality, owned or not.
        for (int quality = 0; quality < 3; quality++)
        {
            Assert.Equal(shirts.Count(s => s.Quality == quality), Commands.Find("Canvas/ShirtPanel/Scroll" + (quality + 1) + "/Viewport/Content").transform.childCount);
        }

        play.Click("Canvas/ShirtPanel/Scroll1/Viewport/Content/EquipBox(Clone)#2");
        play.Click("Canvas/ShirtPanel/Button");
        play.Click("Canvas/ShirtPanel/CloseButton");

        // Equipping moves the in-use mark from shirt 0 to shirt 1, and the board shows shirt 1's
        // team.
        Assert.Equal(new List<int> { 2, 3, 0, 2, 0, 0 }, play.Saved().Shirts);
        Assert.Equal(shirts[1].TeamName, play.Text("StartPanel/board/Text1"));
    }

    [Fact]
    public void BlindBoxOwnsANewShirtOrPaysForADuplicateThenOffersTheNextTier()
    {
        GameStatus save = Play.Save(gold: 1500);
        save.Shirts = new List<int> { 0, 0, 0, 0, 0, 0 };
        Play play = new Play(save);
        play.Click("StartPanel/BlindBox");
        // Button1 costs 1000 (1500→500) and counts one daily opening.
        play.Click("Canvas/BlindBoxPanel/Panel1/Button1");
        Assert.Equal(500, play.Status.Gold);
        Assert.Equal(1, play.Status.OpenBoxPerDay);
        // 130 frames let the box open to Panel3, whose Text names the shirt won.
        play.Frames(130);
        ShirtInfo won = play.manager.shirtList.shirts.Single(s => s.Name == play.Text("Canvas/BlindBoxPanel/Panel3/Text"));
        // A new shirt becomes owned (2). Button1 puts it on (3) and switches the player's team.
        Assert.Equal(2, play.Status.Shirts[won.ID]);
        play.Click("Canvas/BlindBoxPanel/Panel3/Button1");
        Assert.Equal(3, play.Saved().Shirts[won.ID]);
        Assert.Equal(won.TeamName, play.manager.player.roleInfo.Team);
        // Panel2 and its 25% figure show only when the won shirt's quality is below 2.
        Assert.Equal(won.Quality != 2, play.Shown("Canvas/BlindBoxPanel/Panel2"));
        Assert.Equal(won.Quality != 2 ? "25%" : "", play.Get<Text>("Canvas/BlindBoxPanel/Panel2/Image/up").text ?? "");

        save = Play.Save(gold: 1500);
        // Every shirt is already owned, so whatever is won is a duplicate.
        save.Shirts = new List<int> { 3, 2, 2, 2, 2, 2 };
        play = new Play(save);
        play.Click("StartPanel/BlindBox");
        play.Click("Canvas/BlindBoxPanel/Panel1/Button2");
        play.Frames(130);
        won = play.manager.shirtList.shirts.Single(s => s.Name == play.Text("Canvas/BlindBoxPanel/Panel3/Text"));
        // A duplicate pays by quality: 100, 300 or 500. Button2 costs nothing, so a quality-1
        // duplicate leaves 1500 + 300 = 1800.
        int paid = new[] { 100, 300, 500 }[won.Quality];
        Assert.Equal(1500 + paid, play.Status.Gold);
        Assert.Equal(paid.ToString(), play.Text("Canvas/BlindBoxPanel/Panel3/Gold"));
        play.Click("Canvas/BlindBoxPanel/Panel3/Button3");
        Assert.Equal(won.Quality != 2, play.Shown("Canvas/BlindBoxPanel/Panel2"));

        // At 999 gold the 1000 box cannot be paid: gold is untouched and free gold opens.
        play = new Play(Play.Save(gold: 999));
        play.Click("StartPanel/BlindBox");
        play.Click("Canvas/BlindBoxPanel/Panel1/Button1");
        Assert.Equal(999, play.Status.Gold);
        Assert.True(play.Shown("Canvas/FreeGoldPanel"));
    }

    [Fact]
    public void ASurpriseStageOffersItsItemOnceOwnedByAdOrLeftOfferedByAd()
    {
        Play play = new Play(Play.Save(scene: 3));
        // Scene 3 opens the panel at launch offering ball 2, and the offer is already saved as 1.
        Assert.Equal(play.manager.ballList.balls[2].Name, play.Text("Canvas/JingXiPanel/Image/Text1"));
        Assert.Equal(1, play.Saved().Balls[2]);
        play.Click("Canvas/JingXiPanel/Image/Button1");
        Assert.Equal(2, play.Saved().Balls[2]);
        Assert.False(play.Shown("Canvas/JingXiPanel"));

        GameStatus offered = Play.Save(scene: 3);
        offered.Balls = new List<int> { 3, 0, 1, 0, 0 };
        // Once ball 2 is at 1 the panel stays hidden, so a stage's item is offered only once.
        Assert.False(new Play(offered).Shown("Canvas/JingXiPanel"));

        play = new Play(Play.Save(scene: 7));
        // Scene 7 offers hair 2; closing without the ad still leaves it at 1.
        play.Click("Canvas/JingXiPanel/Image/CloseButton");
        Assert.Equal(1, play.Saved().Hairs[2]);

        GameStatus first = Play.Save();
        first.Balls = new List<int> { 0, 3, 0, 0, 0 };
        first.Hairs = new List<int> { 0, 3, 0, 0, 0 };
        play = new Play(first);
        JingXiPanel panel = play.Get<JingXiPanel>("Canvas/JingXiPanel");
        // Called directly, Show(2000) leads to ball 0 becoming owned, and Show(1000) to hair 0.
        panel.Show(2000);
        play.Click("Canvas/JingXiPanel/Image/Button1");
        Assert.Equal(2, play.Saved().Balls[0]);
        panel.Show(1000);
        play.Click("Canvas/JingXiPanel/Image/Button1");
        Assert.Equal(2, play.Saved().Hairs[0]);
    }

    [Fact]
    public void ChapterBuffsListAndFromSceneTwoOnOneCanBeDrawnAgainByAd()
    {
        GameStatus save = Play.Save(scene: 4);
        // With two chapter buffs, two cards show and the third slot stays hidden.
        save.ChapterBuffs = new List<BuffType> { BuffType.BigBall, BuffType.ShootSpeed };
        Play play = new Play(save);
        play.Click("StartPanel/SelectBuff");
        Assert.Equal("巨型足球", play.Text("BuffListPanel/Panel/Cards/card0/Panel/Text"));
        Assert.Equal("大力射门", play.Text("BuffListPanel/Panel/Cards/card1/Panel/Text"));
        Assert.False(play.Shown("BuffListPanel/Panel/Cards/card2"));
        // Redrawing card 0 opens a choice. Picking BuffCard2 replaces that buff in place and keeps
        // the order, and card 0 then shows the new buff's ShortDesc.
        play.Click("BuffListPanel/Panel/Cards/card0/Panel/Button");
        BuffType drawn = play.Get<BuffCard>("BuffListPanel/SelectBuff/BuffCard2").type;
        play.Click("BuffListPanel/SelectBuff/BuffCard2");
        Assert.Equal(new List<BuffType> { drawn, BuffType.ShootSpeed }, play.Saved().ChapterBuffs);
        Assert.Equal(play.manager.buffs.buffList[(int)drawn].ShortDesc, play.Text("BuffListPanel/Panel/Cards/card0/Panel/Text"));

        save = Play.Save(scene: 1);
        save.ChapterBuffs = new List<BuffType> { BuffType.BigBall };
        play = new Play(save);
        play.Click("StartPanel/SelectBuff");
        // At scene 1 the redraw button does not open the choice.
        play.Click("BuffListPanel/Panel/Cards/card0/Panel/Button");
        Assert.False(play.Shown("BuffListPanel/SelectBuff"));
    }
}
