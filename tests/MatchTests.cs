/*
 * Drives whole matches through the Play helper and checks what the game shows and what it stores:
 * the versus panel, play panel, result panels and the save file. Each test builds a fresh Play,
 * which resets the engine, the event listeners and the random seed before building the scene, so
 * random draws such as buff cards start from the same seed every time. Matches either run to their
 * natural end through Frames and ToResult, or are cut short by EndMatch, which writes a goal
 * count, zeroes the game's timer and runs frames until the result panel shows. Saved reads back
 * what the game wrote to disk.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MatchTests
{
    [Fact]
    public void AMatchShowsBothPanelsCountsGoalsAndKillsAndEndsOnTheResultPanel()
    {
        // No save is passed, so no save file is written and the game starts from its own defaults.
        Play play = new Play();
        play.Frames(200);
        Assert.Equal("中国", play.Text("Canvas/VsPanel/Text1"));
        Assert.Equal("2", play.Text("Canvas/VsPanel/Image/Text4/Text4"));
        Assert.Equal("小组赛 第1场", play.Text("Canvas/VsPanel/Text3"));
        play.Frames(200);
        Assert.False(play.Shown("Canvas/VsPanel"));
        Assert.Equal("沙特", play.Text("PlayPanel/Team1"));
        Assert.Equal("中国", play.Text("PlayPanel/Team0"));
        // Only the trailing ":00" is fixed, so the clock must show whole minutes when play begins.
        Assert.EndsWith(":00", play.Text("PlayPanel/TimeText"));

        // Holding the horizontal axis at 1 for 100 frames must leave the player at x = 4, compared
        // to three decimals. The axis goes back to 0 so the rest of the match is not steered.
        Commands.Run("axis 1");
        play.Frames(100);
        Assert.Equal(4f, play.manager.player.transform.position.x, 3);
        Commands.Run("axis 0");
        // ToResult allows up to 5000 frames and fails if the result panel has not appeared by
        // then.
        play.ToResult();

        // An idle player's match must still end with at least two goals and one kill, each
        // mirrored on the play panel and in the lifetime totals.
        Assert.True(play.manager.goalNumber >= 2);
        Assert.Equal(play.manager.goalNumber.ToString(), play.Get<Text>("PlayPanel/GoalText").text);
        Assert.Equal(play.manager.goalNumber, play.Status.GoalNumTotal);
        Assert.True(play.manager.killNumber > 0);
        Assert.Equal(play.manager.killNumber, play.Status.KillTotal);
        Assert.False(play.Shown("PlayPanel"));
    }

    [Fact]
    public void KicksFillThePowerAndFireAtFullPowerSendsTheGunBalls()
    {
        Play play = new Play(Play.Save());
        play.StartMatch();
        Transform balls = GameObject.Find("Balls").transform;
        // Firing before the power bar is full must add no gun balls under Balls.
        play.Click("PlayPanel/Fire");
        Assert.Equal(0, Enumerable.Range(0, balls.childCount).Count(i => balls.GetChild(i).GetComponent<Ball>().type == BallType.Gun));

        // Frames step one at a time until power reaches 100. The 3000-frame cap makes a bar that
        // never fills fail the count below instead of looping forever.
        for (int i = 0; i < 3000 && play.manager.player.GetPower() < 100; i++)
        {
            play.Frames(1);
        }
        play.Click("PlayPanel/Fire");

        // A full-power shot makes exactly three gun balls and empties the power back to 0.
        Assert.Equal(3, Enumerable.Range(0, balls.childCount).Count(i => balls.GetChild(i).GetComponent<Ball>().type == BallType.Gun));
        Assert.Equal(0, play.manager.player.GetPower());
    }

    [Fact]
    public void AWonMatchPaysTheGoldOffersThreeBuffsAndSavesTheNextStage()
    {
        Play play = new Play();
        play.ToResult();
        // The extra 300 frames let the reward panel finish appearing before its texts are read.
        play.Frames(300);
        Assert.Equal(play.manager.goalNumber.ToString(), play.Text("ResultPanel/jiangli/goal"));
        Assert.Equal("100", play.Text("ResultPanel/jiangli/Button1/gold"));
        Assert.Equal("20%", play.Text("ResultPanel/jiangli/Text1"));

        play.Click("ResultPanel/jiangli/Button");
        Assert.Equal(500, play.Status.Gold);
        // The three buff cards must all differ, and none may be Power.
        BuffType[] offered = Enumerable.Range(1, 3).Select(i => play.Get<BuffCard>("ResultPanel/skill/BuffCard" + i).type).ToArray();
        Assert.Equal(3, offered.Distinct().Count());
        Assert.DoesNotContain(BuffType.Power, offered);
        // Picking the middle card must store that buff as the chapter's only buff, advance the
        // saved scene to 2 and record this match's goals in the first VsList slot.
        play.Click("ResultPanel/skill/BuffCard2");

        Assert.Equal(new List<BuffType> { offered[1] }, play.Saved().ChapterBuffs);
        Assert.Equal(2, play.Saved().SceneID);
        Assert.Equal("小组赛 第2场", play.Text("StartPanel/board/Text"));
        Assert.Equal(play.manager.goalNumber, play.Status.VsList[0].Goal);
    }

    [Fact]
    public void AFullProgressBarOffersTheStagePrizeOwnedByAdOrOfferedLater()
    {
        // Ending scene 5 with 4 goals fills the progress bar and offers ball 1. Button1 owns it
        // (value 2) and moves on to the gold reward panel.
        Play play = new Play(Play.Save(scene: 5));
        play.StartMatch();
        play.EndMatch(4);
        play.Frames(100);
        Assert.Equal(play.manager.ballList.balls[1].Name, play.Text("ResultPanel/jinduPrize/Text"));
        play.Click("ResultPanel/jinduPrize/Button1");
        Assert.Equal(2, play.Status.Balls[1]);
        Assert.True(play.Shown("ResultPanel/jiangli"));

        // Scene 10 with 6 goals offers a hair instead. Button2 leaves it at 1, the
        // offered-but-not-owned mark.
        play = new Play(Play.Save(scene: 10));
        play.StartMatch();
        play.EndMatch(6);
        play.Frames(100);
        play.Click("ResultPanel/jinduPrize/Button2");
        Assert.Equal(1, play.Status.Hairs[1]);
    }

    [Fact]
    public void TheLastSceneGivesTheGrowingSmallRewardTheSeasonStatisticsAndTheNextChapter()
    {
        // Scene 11 is the chapter's final scene here: two small rewards are already taken and two
        // matches are recorded.
        GameStatus save = Play.Save(scene: 11);
        save.JiangliCount = 2;
        save.ChapterBuffs = new List<BuffType> { BuffType.BigBall, BuffType.Power };
        save.VsList[0] = new VsInfo { SceneID = 1, Goal = 3, Kill = 2, Team = "沙特" };
        save.VsList[1] = new VsInfo { SceneID = 2, Goal = 4, Kill = 1, Team = "伊朗" };
        Play play = new Play(save);
        play.StartMatch();
        play.EndMatch(8);
        // With JiangliCount at 2 the small reward reads 30, and showing it raises the count to 3.
        Assert.Equal("30", play.Text("ResultPanel/jiangli1/Text1"));
        Assert.Equal(3, play.Status.JiangliCount);

        play.Click("ResultPanel/jiangli1/Button1");

        // The save starts with no gold, so the 30 paid is the whole balance.
        Assert.Equal(30, play.Status.Gold);
        // The recorded matches hold 2 + 1 = 3 kills and 3 + 4 = 7 goals, matching the two
        // statistics texts. The second match reads 4:0.
        Assert.Equal("3", play.Text("ResultPanel/tongji/Image/Text"));
        Assert.Equal("7", play.Text("ResultPanel/tongji/Image/Text1"));
        Assert.Equal("第二场", play.Text("ResultPanel/tongji/Image/Vs/vs1/text1"));
        Assert.Equal("4:0", play.Text("ResultPanel/tongji/Image/Vs/vs1/text2"));
        Assert.EndsWith("%", play.Text("ResultPanel/tongji/Image/Text2"));
        // Finishing the chapter clears the chapter buffs and saves chapter 2, scene 1. The
        // statistics button then returns to the start panel at the scene-1 label.
        Assert.Empty(play.Saved().ChapterBuffs);
        Assert.Equal(new[] { 2, 1 }, new[] { play.Saved().ChapterID, play.Saved().SceneID });
        play.Click("ResultPanel/tongji/Image/Button");
        Assert.Equal("小组赛 第1场", play.Text("StartPanel/board/Text"));
    }

    [Fact]
    public void ALostMatchOffersExtraTimeByAdElseTheFailureSummary()
    {
        GameStatus save = Play.Save(scene: 4);
        save.ChapterBuffs = new List<BuffType> { BuffType.BigBall };
        Play play = new Play(save);
        play.StartMatch();
        play.EndMatch(0);
        // A 0-goal loss first offers extra time. The game's timer counts down, since EndMatch ends
        // a match by zeroing it.
        Assert.Equal("3", play.Text("ResultPanel/bushi/bigNum"));
        play.Click("ResultPanel/bushi/Button");
        Assert.True(play.Shown("PlayPanel"));
        Assert.False(play.Shown("ResultPanel"));
        play.Frames(100);
        // 100 frames at the 0.02 step used below are 2 seconds, so extra time starting at 30 reads
        // about 28 here.
        Assert.True(play.manager.time > 25 && play.manager.time < 30);

        // The second loss goes straight to the failure summary: goals out of 3, with the one
        // chapter buff listed.
        play.EndMatch(0);
        play.Frames(400);
        Assert.Equal(play.manager.goalNumber.ToString(), play.Text("ResultPanel/jiesuan/Text1"));
        Assert.Equal("/3", play.Text("ResultPanel/jiesuan/Text2"));
        Assert.Equal("1", play.Text("ResultPanel/jiesuan/1"));
        Assert.Equal(1, Commands.Find("ResultPanel/jiesuan/Buff/1").transform.childCount);
        // Button1 replays the match, and after 250 frames the play panel is back.
        play.Click("ResultPanel/jiesuan/Button1");
        play.Frames(250);
        Assert.True(play.Shown("PlayPanel"));

        play.EndMatch(0);
        play.Frames(400);
        // Button2 gives up to the start panel, and the scene stays at 4.
        play.Click("ResultPanel/jiesuan/Button2");
        Assert.True(play.Shown("StartPanel"));
        Assert.Equal(4, play.Status.SceneID);
    }

    [Fact]
    public void AKnockOutCountsAKillAndMayDropAStageBuffThatTakesEffect()
    {
        Play play = new Play(Play.Save(scene: 1));
        play.StartMatch();
        Transform opponents = GameObject.Find("Opponents").transform;
        Role[] roles = Enumerable.Range(0, opponents.childCount).Select(i => opponents.GetChild(i).GetComponent<Role>()).ToArray();
        foreach (Role role in roles)
        {
            // A buff chance of 1 on every opponent makes the first knock-out certain to drop a
            // buff.
            role.roleInfo.BuffProbability = 1;
        }
        // Max shoot speed is read before the drop so that the ShootSpeed case can be checked as
        // +2.
        float speed = play.manager.player.playerProperty.maxShootSpeed;
        for (int i = 0; i < 3000 && play.manager.killNumber == 0; i++)
        {
            play.Frames(1);
        }
        // The knocked-out opponent must be the only one whose body is hidden.
        Role opponent = roles.Single(r => !r.transform.Find("body").gameObject.activeSelf);
        BuffType drop = Assert.Single(play.manager.sceneBuffs);
        Assert.NotEqual(BuffType.Power, drop);
        Assert.Equal(1, play.manager.carriedBuffs[(int)drop]);
        Assert.Equal(drop, play.manager.playPanel.buffImages[0].type);
        Assert.Equal(drop == BuffType.ShootSpeed ? speed + 2 : speed, play.manager.player.playerProperty.maxShootSpeed, 3);
        // At 0.02 seconds per frame, a 3-second RebirthTime gives 150 + 5 = 155 frames, with the 5
        // as slack before the body must reappear.
        play.Frames((int)(opponent.roleInfo.RebirthTime / 0.02f) + 5);
        Assert.True(opponent.transform.Find("body").gameObject.activeSelf);
    }

    [Fact]
    public void BuffCardsComeFromTheStagePoolWithinEachBuffsChapterAllowance()
    {
        GameStatus save = Play.Save(scene: 3);
        // ShootSpeed is already taken three times this chapter and Power once.
        save.ChapterBuffs = new List<BuffType> { BuffType.ShootSpeed, BuffType.ShootSpeed, BuffType.ShootSpeed, BuffType.Power };
        Play play = new Play(save);
        play.StartMatch();
        play.EndMatch(3);
        play.Frames(300);
        play.Click("ResultPanel/jiangli/Button1");

        BuffType[] offered = Enumerable.Range(1, 3).Select(i => play.Get<BuffCard>("ResultPanel/skill/BuffCard" + i).type).ToArray();
        // BigBall is expected outside scene 3's pool, and ShootSpeed is barred after three picks.
        // Power, taken only once, is still offered.
        Assert.DoesNotContain(BuffType.BigBall, offered);
        Assert.DoesNotContain(BuffType.ShootSpeed, offered);
        Assert.Contains(BuffType.MoveSpeed, offered);
        Assert.Contains(BuffType.Power, offered);
    }
}
