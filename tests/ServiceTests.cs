/*
 * Checks three services on a launched game: the reward-ad manager, the event bus, and some scene
 * behaviours (a pulsing button, hair styles and goal counting). Ad results reach the caller's
 * callback first, then the listeners of the ad key. VideoNumPerDay grows only for a shown,
 * verified video, and a fresh ad is loaded after each show. Event removal is deferred to the next
 * frame.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using ByteDance.Union;
using UnityEngine;
using Xunit;

public class ServiceTests
{
    [Fact]
    public void AdsShowTheLoadedVideoGiveTheResultToCallerAndKeyCountViewsAndLoadTheNext()
    {
        Play play = new Play(Play.Save());
        ADSManager ads = ADSManager.Instance;
        RewardVideoAd first = ads.rewardVideoAd;
        Assert.NotNull(first);
        List<string> results = new List<string>();
        EventManager.Instance.AddEventListener<bool>("AD_Test", (key, b) => results.Add(key + " " + b));

        // A loaded video reports true to both receivers, counts one view and is replaced by a
        // newly loaded ad.
        ads.ShowRewardAd("AD_Test", b => results.Add("callback " + b));
        Assert.Equal(new List<string> { "callback True", "AD_Test True" }, results);
        Assert.Equal(1, play.Status.VideoNumPerDay);
        Assert.NotNull(ads.rewardVideoAd);
        Assert.NotSame(first, ads.rewardVideoAd);

        results.Clear();
        // With no video loaded the show fails at once and counts nothing. The next show succeeds,
        // so an ad is loaded again after a failure too.
        ads.rewardVideoAd = null;
        ads.ShowRewardAd("AD_Test", b => results.Add("callback " + b));
        Assert.Equal(new List<string> { "callback False", "AD_Test False" }, results);
        Assert.Equal(1, play.Status.VideoNumPerDay);

        results.Clear();
        ads.ShowRewardAd("AD_Test", b => results.Add("callback " + b));
        Assert.Equal(new List<string> { "callback True", "AD_Test True" }, results);

        results.Clear();
        // An unverified reward reports false on close to the key last shown, and the count stays
        // at the 2 reached by the third show.
        RewardAdInteractionListener unverified = new RewardAdInteractionListener();
        unverified.OnRewardVerify(false, 0, "");
        unverified.OnAdClose();
        Assert.Equal(new List<string> { "AD_Test False" }, results);
        Assert.Equal(2, play.Status.VideoNumPerDay);
    }

    [Fact]
    public void EventsDispatchLastAddedFirstSkipOtherSignaturesAndRemoveAtTheFrame()
    {
        Play play = new Play(Play.Save());
        EventManager events = EventManager.Instance;
        List<string> calls = new List<string>();
        Action<string, int> a = (key, n) => calls.Add("a" + n);
        Action<string, int> b = (key, n) => calls.Add("b" + n);
        // Listeners of a key run last-added first. The string listener ignores an int dispatch.
        events.AddEventListener("k", a);
        events.AddEventListener("k", b);
        events.AddEventListener<string>("k", (key, s) => calls.Add(s));

        events.DispatchEvent("k", 1);
        Assert.Equal(new List<string> { "b1", "a1" }, calls);

        // Removals wait for the next frame: dispatch 2 still reaches b and a, and re-adding b adds
        // no second call. After the frame only b is left.
        events.RemoveListener("k", a);
        events.RemoveListener("k", b);
        events.AddEventListener("k", b);
        events.DispatchEvent("k", 2);
        play.Frames(1);
        events.DispatchEvent("k", 3);
        Assert.Equal(new List<string> { "b1", "a1", "b2", "a2", "b3" }, calls);
    }

    [Fact]
    public void FluctuatePulsesHairShowsOneStyleAndTheGoalCountsABallOnceAndDrawsRisingImages()
    {
        Play play = new Play(Play.Save());
        Transform button = GameObject.Find("StartPanel").transform.Find("StartButton");
        List<float> scales = new List<float>();
        for (int i = 0; i < 80; i++)
        {
            play.Frames(1);
            scales.Add(button.localScale.x);
        }
        // The start button's scale peaks between 1.1 and 1.11 within 80 frames, then shrinks back.
        int top = scales.IndexOf(scales.Max());
        Assert.InRange(scales[top], 1.1f, 1.11f);
        Assert.True(scales[scales.Count - 1] < scales[top]);

        Hair hair = play.manager.player.transform.Find("body").Find("Hair").GetComponent<Hair>();
        // SetHair(1003) activates only the fourth entry of hairs.
        hair.SetHair(1003);
        Assert.Equal(new[] { false, false, false, true, false }, Array.ConvertAll(hair.hairs, h => h.activeSelf));

        // The ball at z = 16 moving at 10 along +z reaches the goal within 45 frames (0.9 seconds
        // at 0.02 per frame). It counts one goal, is destroyed and adds one rising image.
        Ball ball = play.manager.CreateBall(new Vector3(0, 0, 16), BallType.Normal);
        ball.GetComponent<Rigidbody>().velocity = new Vector3(0, 0, 10);
        play.Frames(45);
        Assert.Equal(1, play.manager.goalNumber);
        Assert.Equal(1, play.Status.GoalNumTotal);
        // A destroyed Unity object converts to false.
        Assert.False(ball);
        // imgPos is private, so reflection reads it. The same list is checked after 200 frames,
        // once its image has finished rising.
        IList<float> images = (IList<float>)typeof(Goal).GetField("imgPos", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(play.manager.goal);
        Assert.Single(images);
        Assert.True(images[0] > 0);
        play.Frames(200);
        Assert.Empty(images);
    }
}
