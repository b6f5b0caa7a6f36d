/*
 * xUnit tests drive the game's scenes from outside: Host starts a scene, presses buttons by name
 * and passes time, and the assertions read scene objects, score, heat, UI texts, audio sources and
 * Time.timeScale. Each class derives from SceneTest, whose Quiet, Shoot, Hit and Kill give a
 * MainScene without its spawner, fire a wave bullet, drop a bullet on the player or take the last
 * hitpoint. Engine, Time and InterstitialAdsManager.runCount are static and shared, so a test sets
 * whatever of them its numbers depend on, and expected values assume the fresh scene that
 * Host.Start builds.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.Advertisements;
using Xunit;

public class StartAndSpawnTests : SceneTest
{
    [Fact]
    public void MenuBringsUpMainSceneWhoseCycleFiresEveryPattern()
    {
        Host.Start();
        Assert.Equal("Menu", Engine.sceneName);
        // Press gives true only when it finds the named button and can press it; the scene load it
        // asks for happens at the end of a frame, which the short Pass lets through.
        Assert.True(Host.Press("PreloadNextScene MainScene"));
        Host.Pass(0.1f);
        Assert.Equal("MainScene", Engine.sceneName);

        // Starting again goes back to Menu, so this half checks the other route into MainScene.
        Host.Start();
        Assert.True(Host.Press("ActivateScene"));
        // Eleven seconds is, by this assertion, long enough for the spawn cycle to use all four
        // bullet prefabs; Distinct and OrderBy make the check independent of the order they fire
        // in.
        Host.Pass(11f);
        Assert.Equal("MainScene", Engine.sceneName);
        var names = Host.main.spawner.Bullets.Select(b => b.name).Distinct().OrderBy(n => n);
        Assert.Equal(new[] { "BurstBullet(Clone)", "ChaosSpiralBullet(Clone)", "SpiralBullet(Clone)", "WaveBullet(Clone)" }, names);
        Assert.Contains(Engine.sceneObjects, o => o.CompareTag("Bullet"));
    }

    /// <summary>
    /// Signed angle in whole degrees from a to b, counterclockwise positive, from atan2 of their
    /// cross and dot products: a = (1, 0), b = (0, 1) gives atan2(1, 0) = 90.
    /// </summary>
    static float Angle(Vector2 a, Vector2 b) => MathF.Round(MathF.Atan2(a.x * b.y - a.y * b.x, a.x * b.x + a.y * b.y) * 180f / MathF.PI);

    [Fact]
    public void BurstFansItsBulletsAroundTheMiddleOne()
    {
        Host.Start(1);
        var m = Host.main;
        // At the origin and hit by every ray, the target takes each shot unbent.
        m.player.transform.position = new Vector3(0f, 0f);
        m.player.GetComponent<CircleCollider2D>().radius = 100f;
        // Two frames let the spawner fire its first burst; the positions are taken then, and one
        // more frame gives each bullet's step.
        Host.Pass(2 * Host.FrameTime);
        var spawned = m.spawner.Bullets.Select(b => (Vector2)b.transform.position).ToList();
        Host.Pass(Host.FrameTime);

        Assert.Equal(5, spawned.Count);
        // -p points from the i-th spawn position to the player at the origin, and the step after
        // one frame is the bullet's heading; pairing by index needs Bullets to keep its order with
        // nothing added or removed in that frame.
        var turns = spawned.Select((p, i) => Angle(-p, (Vector2)m.spawner.Bullets[i].transform.position - p));
        Assert.Equal(new float[] { 0, -30, 0, 30, 60 }, turns);
    }

    [Fact]
    public void SpawnPointsLieJustOutsideTheCameraEdges()
    {
        Host.Start(1);
        var m = Host.main;
        // Both values are set before the first burst fires, so all 60 bullets are placed with four
        // sides to choose from.
        m.spawner.edgeSidesCount = 4;
        m.spawner.burstBulletCount = 60;
        Host.Pass(2 * Host.FrameTime);

        // The expected view is 10 high with a 9:16 width to height ratio, so the half width is
        // 2.8125.
        float halfHeight = 5f, halfWidth = 5f * 9f / 16f;
        // A position counts for a side when it lies 1 beyond that edge (within 1e-4) and inside
        // the span of the edge: (1, 6) gives "top", (3.8125, 0) gives "right"; any other point
        // gives "off", which would make the Distinct list fail.
        var edges = m.spawner.Bullets.Select(b => b.transform.position).Select(p =>
            MathF.Abs(MathF.Abs(p.y) - halfHeight - 1f) < 1e-4f && MathF.Abs(p.x) <= halfWidth ? (p.y > 0 ? "top" : "bottom")
            : MathF.Abs(MathF.Abs(p.x) - halfWidth - 1f) < 1e-4f && MathF.Abs(p.y) <= halfHeight ? (p.x > 0 ? "right" : "left") : "off").ToList();
        Assert.Equal(60, edges.Count);
        Assert.Equal(new[] { "bottom", "left", "right", "top" }, edges.Distinct().OrderBy(e => e));
    }
}

public class BulletTests : SceneTest
{
    [Fact]
    public void BulletsFlyAlongTheirHeadingUntilLifeTimeOrBoundary()
    {
        var m = Quiet();
        // Both offsets share x = -4, so the bullet heads straight up and its x should not move.
        var flying = Shoot(m, new Vector2(-4f, 4f), new Vector2(-4f, 10f));
        Vector3 start = flying.transform.position;
        Host.Pass(0.5f);
        // speed is in units per second; the last argument is the number of decimal places
        // compared.
        Assert.Equal(start.y + 0.5f * flying.speed, flying.transform.position.y, 2);
        Assert.Equal(start.x, flying.transform.position.x, 4);

        // After Reverse the same half second of travel must bring it back to its start, so
        // reversing keeps the speed and flips the heading.
        flying.Reverse();
        Host.Pass(0.5f);
        Assert.Equal(start.y, flying.transform.position.y, 2);
        Assert.Equal(BulletStates.reversed, flying.bulletState);

        var resting = Shoot(m, new Vector2(-4f, 4f), new Vector2(-4f, 10f));
        resting.speed = 0f;
        resting.lifeTime = 1f;
        // The checks at 0.9 and 1.1 seconds bracket the lifeTime of 1, so a bullet that never
        // moves still goes.
        Host.Pass(0.9f);
        Assert.Contains(resting.gameObject, Engine.sceneObjects);
        Host.Pass(0.2f);
        Assert.DoesNotContain(resting.gameObject, Engine.sceneObjects);

        // Heading up from y = 5.5, a bullet meets the Boundary at y = 7.5 well before its lifeTime.
        var leaving = Shoot(m, new Vector2(-4f, 8f), new Vector2(-4f, 10f));
        Host.Pass(1f);
        Assert.DoesNotContain(leaving.gameObject, Engine.sceneObjects);
    }
}

public class ScoreTests : SceneTest
{
    [Fact]
    public void ABulletLeavingTheNearMissZoneScoresOnce()
    {
        var m = Quiet();
        // Travelling from x = -3 to x = 3 at 0.5 above the player, the bullet passes it closely
        // and has left both zones within 2.5 seconds.
        var bullet = Shoot(m, new Vector2(-3f, 0.5f), new Vector2(3f, 0.5f));
        Host.Pass(2.5f);

        // Distance 1 is raised to 3: 3 x 1 x 3, then the point zone's exit adds nothing.
        Assert.Equal(9, m.score.totalScore);
        Assert.Equal("9", m.score.scoreText.text);
        Assert.Equal("x2", m.score.nearMissMultiplierText.text);
        Assert.Equal(5, m.score.heat);
        Assert.Equal(BulletStates.markForDeletion, bullet.bulletState);
    }

    [Fact]
    public void NearMissMultiplierRisesToNineAndHeatFollowsIt()
    {
        var m = Quiet();
        // The expected numbers fit 3 x multiplier x distance for the score, with distance raised
        // to at least 3, and 5 x multiplier for heat: 3 x 1 x 3 = 9 and 5, then 3 x 2 x 5 = 30 and
        // 10 more.
        m.score.AddNearMiss(0);
        Assert.Equal(5, m.score.heat);
        m.score.AddNearMiss(5);
        Assert.Equal(9 + 3 * 2 * 5, m.score.totalScore);
        Assert.Equal(15, m.score.heat);
        // Without a cap nine more near misses would take the multiplier from 3 to 12; it stops at
        // 9.
        for (int i = 0; i < 9; i++)
            m.score.AddNearMiss(1);
        Assert.Equal(9, m.score.nearMissMultiplier);
        Assert.Equal("x9", m.score.nearMissMultiplierText.text);
    }

    [Fact]
    public void ABulletLeavingOnlyThePointZoneScoresItsPointAndEndsTheStreak()
    {
        var m = Quiet();
        // A multiplier above 1 beforehand lets the "x1" check show the streak being reset.
        m.score.nearMissMultiplier = 3;
        Shoot(m, new Vector2(2.5f, 1.5f), new Vector2(-3f, 1.5f));
        Host.Pass(2.5f);

        // The player lies 4 from the origin and the bullet leaves about 1 from it.
        Assert.Equal(2, m.score.totalScore);
        Assert.Equal(1, m.score.heat);
        Assert.Equal("x1", m.score.nearMissMultiplierText.text);
    }

    [Fact]
    public void NormalPointsAreCappedAtTenAndNoneBelowOne()
    {
        var m = Quiet();
        m.score.AddNormalPoint(15);
        Assert.Equal(10, m.score.totalScore);
        // Heat reaches 2 after two calls, so the call that adds no points still adds heat.
        m.score.AddNormalPoint(-3);
        Assert.Equal(10, m.score.totalScore);
        Assert.Equal("10", m.score.scoreText.text);
        Assert.Equal(2, m.score.heat);
    }

    [Fact]
    public void HeatEnablesItsButtonWhichSpendsIt()
    {
        var m = Quiet();
        var fill = m.heatFill;
        // With no heat yet the button is not interactable, and Press reports that it could not be
        // pressed.
        Assert.False(Host.Press("HeatButton"));
        // 19 is just short and 20 is enough to make the button interactable.
        m.score.AddHeat(19);
        Assert.False(m.score.heatButton.interactable);
        m.score.AddHeat(1);
        Assert.True(m.score.heatButton.interactable);

        Assert.True(Host.Press("HeatButton"));
        Assert.Equal(0, m.score.heat);
        Assert.Equal(0f, m.score.heatBar.value);
        Assert.False(m.score.heatButton.interactable);
        Assert.Equal(fill.gradient.Evaluate(0f), fill.fillImage.color);

        // The fill reads the bar once a frame, so a frame must pass; a bar value of 50 maps to 0.5
        // on the gradient, and the NotEqual check keeps the test from passing on a gradient that
        // is the same at both ends.
        m.score.heatBar.value = 50f;
        Host.Pass(Host.FrameTime);
        Assert.Equal(fill.gradient.Evaluate(0.5f), fill.fillImage.color);
        Assert.NotEqual(fill.gradient.Evaluate(0f), fill.fillImage.color);
    }
}

public class DeathAndLeaderboardTests : SceneTest
{
    [Fact]
    public void LosingTheLastHitpointRunsTheDeathSequence()
    {
        var m = Quiet();
        m.health.hitpoints = 2;
        for (int i = 0; i < 2; i++)
        {
            // gameEnded stays false until the last hitpoint goes, checked before each hit.
            Assert.False(m.spawner.gameEnded);
            Hit(m);
        }

        Assert.Equal(0, m.health.hitpoints);
        Assert.True(m.spawner.gameEnded);
        Assert.True(m.restartButton.activeSelf);
        Assert.Contains("End", m.scoreAnimation.triggers);
        Assert.True(m.sfx.SXFAudioSources[(int)SFX.playerDeath].isPlaying);
        Assert.Equal(0.3f, m.sfx.songAudiosources[(int)songs.gameplay].volume);
        Assert.Equal(1f, m.sfx.songAudiosources[(int)songs.gameOver].volume);
        Assert.DoesNotContain(m.player, Engine.sceneObjects);
        var effect = Assert.Single(Engine.sceneObjects, o => o.name == "DeathEffect(Clone)");
        // The player's transform can still be read after it has left the scene objects, so its
        // last position is compared with the effect's.
        Assert.Equal(m.player.transform.position, effect.transform.position);

        m = Quiet();
        // With sound muted the death leaves the gameplay song stopped at full volume instead of
        // lowering it to 0.3.
        m.sfx.isMuted = true;
        Kill(m);
        Assert.False(m.sfx.songAudiosources[(int)songs.gameplay].isPlaying);
        Assert.Equal(1f, m.sfx.songAudiosources[(int)songs.gameplay].volume);
    }

    [Fact]
    public void LeaderboardKeepsTheTopFiveAndShowsThem()
    {
        var m = Quiet();
        // No leaderboard file exists yet in this test's fresh data folder, so the scores are null
        // and every text shows "-".
        Assert.Null(m.scoreData.GetLeaderboardScores());
        Assert.All(m.scoreData.leaderboardScoreTexts, t => Assert.Equal("-", t.text));

        m.scoreData.AddScore(30);
        // Fewer than five scores are padded with zeros.
        Assert.Equal(new[] { 30, 0, 0, 0, 0 }, m.scoreData.GetLeaderboardScores());
        foreach (int score in new[] { 10, 50, 40, 20, 60 })
            m.scoreData.AddScore(score);
        // Sorted high to low and cut at five, so 10 drops out.
        Assert.Equal(new[] { 60, 50, 40, 30, 20 }, m.scoreData.GetLeaderboardScores());
        Assert.True(File.Exists(Path.Combine(Application.persistentDataPath, "leaderboard.json")));

        // A new run reads the file back into its texts, the last death's score among them.
        m = Quiet();
        m.score.totalScore = 45;
        Kill(m);
        // Starting the scene again keeps the same data folder, so the saved file is read back; 45
        // enters the list and pushes 20 out.
        Host.Start(1);
        Host.Pass(Host.FrameTime);
        Assert.Equal(new[] { "60", "50", "45", "40", "30" }, Host.main.scoreData.leaderboardScoreTexts.Select(t => t.text));
    }
}

public class SoundAndEffectTests : SceneTest
{
    [Fact]
    public void ToggleMuteSilencesThenRestartsTheSongs()
    {
        var m = Quiet();
        var songs = m.sfx.songAudiosources;
        Assert.Same(m.sfx.unmutedSound, m.sfx.buttonImage.sprite);

        Assert.True(Host.Press("ToggleMute"));
        Assert.True(m.sfx.isMuted);
        Assert.All(m.sfx.SXFAudioSources.Concat(songs), s => Assert.True(s.mute));
        Assert.All(songs, s => Assert.False(s.isPlaying));
        Assert.Same(m.sfx.mutedSound, m.sfx.buttonImage.sprite);

        // A song moved off its start shows that unmuting rewinds each song to 0.
        songs[0].time = 12f;
        Assert.True(Host.Press("ToggleMute"));
        Assert.All(songs, s => Assert.True(s.isPlaying && !s.mute && s.time == 0f));
        Assert.Same(m.sfx.unmutedSound, m.sfx.buttonImage.sprite);
    }

    [Fact]
    public void ShakesPutThingsBackSlowMotionEndsAndLoopsStop()
    {
        var m = Quiet();
        var camera = Camera.main.transform;
        var text = m.score.scoreText.transform;
        Vector3 cameraAt = camera.localPosition, textAt = text.localPosition;

        m.vfx.ScreenShake(0.3f, 0.3f);
        m.vfx.TextShake(m.score.scoreText, 2f, 0.2f);
        m.vfx.SlowMo(0f, 0.5f);
        Host.Pass(0.1f);
        Assert.NotEqual(cameraAt, camera.localPosition);
        Assert.NotEqual(textAt, text.localPosition);
        Assert.Equal(0f, Time.timeScale);

        // Shakes that start during others go back to the same place.
        m.vfx.ScreenShake(0.3f, 0.3f);
        m.vfx.TextShake(m.score.scoreText, 2f, 0.2f);
        Host.Pass(0.5f);
        Assert.Equal(cameraAt, camera.localPosition);
        Assert.Equal(textAt, text.localPosition);
        Assert.Equal(1f, Time.timeScale);

        // This RectTransform is made without a GameObject, and only its localRotation is read
        // afterwards.
        var ui = new RectTransform();
        m.vfx.StartWobble(ui, 10f, 3f);
        m.vfx.StartBreathing(m.score.scoreText, 2f);
        Host.Pass(0.2f);
        Assert.NotEqual(Quaternion.identity, ui.localRotation);
        Assert.NotEqual(Vector3.one, text.localScale);

        // Stopping sets the rotation back to identity and the scale back to one, which the next
        // pass checks.
        m.vfx.StopWobble(ui);
        m.vfx.StopBreathing(m.score.scoreText);
        Host.Pass(0.2f);
        Assert.Equal(Quaternion.identity, ui.localRotation);
        Assert.Equal(Vector3.one, text.localScale);
    }
}

public class AdsAndRestartTests : SceneTest
{
    /// <summary>Runs that end in a death, each after RestartGame: the ads printed and each death's time scale.</summary>
    static IEnumerable<string> Deaths(int count, NetworkReachability network)
    {
        var output = new StringWriter();
        var console = Console.Out;
        // The ads code prints its "[ad" lines to the console, so output is captured here alongside
        // the test's own timeScale lines.
        Console.SetOut(output);
        try
        {
            Host.Start(1);
            Application.internetReachability = network;
            for (int i = 0; i < count; i++)
            {
                if (i > 0)
                {
                    // After the first run each death is followed by a restart into a new
                    // MainScene, which Host.main then refers to.
                    Host.Press("RestartGame");
                    Host.Pass(Host.FrameTime);
                }
                // With the spawner off, only Kill's bullet can end the run.
                Host.main.spawner.gameObject.SetActive(false);
                Host.Pass(Host.FrameTime);
                Kill(Host.main);
                output.WriteLine("timeScale " + Time.timeScale);
            }
        }
        finally
        {
            // Restoring the console in finally keeps later tests printing normally even when a run
            // throws.
            Console.SetOut(console);
        }
        return output.ToString().Split('\n').Where(l => l.StartsWith("[ad") || l.StartsWith("timeScale"));
    }

    [Fact]
    public void EverySecondRunEndsWithAnAd()
    {
        // runCount is static, so it is reset to make the first death here the first counted run.
        InterstitialAdsManager.runCount = 0;
        var lines = Deaths(4, NetworkReachability.ReachableViaLocalAreaNetwork);
        // The first death leaves the death's slow motion; the second shows an ad whose end resumes time.
        Assert.Equal(new[] { "timeScale 0.2", "[ad shown: Interstitial_Android]", "timeScale 1", "timeScale 0.2", "[ad shown: Interstitial_Android]", "timeScale 1" }, lines);

        // Starting at 1 makes the next death the second run, when an ad is due, while the network
        // is unreachable.
        InterstitialAdsManager.runCount = 1;
        // Due but not shown: the time stays paused.
        Assert.Equal(new[] { "timeScale 0" }, Deaths(1, NetworkReachability.NotReachable));
        Assert.False(Advertisement.isInitialized);
    }

    [Fact]
    public void RestartsComeBackAtFullSpeedAndQuitQuits()
    {
        var m = Quiet();
        Kill(m);
        Assert.True(Host.Press("RestartGame"));
        Host.Pass(Host.FrameTime);
        Assert.Equal("MainScene", Engine.sceneName);
        Assert.NotSame(m, Host.main);
        Assert.Equal(1f, Time.timeScale);

        // Setting the time scale by hand shows that going back to Menu also resets it to 1.
        Time.timeScale = 0.2f;
        Assert.True(Host.Press("RestartButton"));
        Host.Pass(Host.FrameTime);
        Assert.Equal("Menu", Engine.sceneName);
        Assert.Equal(1f, Time.timeScale);

        // Quitting only sets a flag on Engine, which the test reads.
        Assert.True(Host.Press("QuitGame"));
        Assert.True(Engine.quitRequested);
    }
}
