using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>One test a job of ../shared/JOBS.md, through the example's scene.</summary>
public class GameTests : SceneTest
{
    [Fact]
    public void StartLoadsTheSaveSignsInShowsTheBannerAndTheDeathsToGo()
    {
        // The banner's number is expected to be 300 minus the deaths modulo 300: 305 deaths gives
        // 295, and the tests below expect 288 after 12 deaths and 300 after 300.
        Start(die: 305);
        Assert.Equal(PlayWnd.eSTATE.TITLE, State);
        Assert.Contains("title 295, start play, gamecenter", Scene.Status());
        Assert.Contains("PlayGames: signed in", Log.ToString());
        Assert.EndsWith("AdMob: banner shown", Log.ToString().Trim());

        // With no save file, building the scene must write one: four zero records, each ended by a
        // newline, followed by the MD5 of those four lines.
        File.Delete(Path.Combine(Dir, "save.dat"));
        GameScene.Build(Dir);
        Assert.Equal("0\n0\n0\n0\n" + Util.MD5Hash("0\n0\n0\n0\n"), SaveText());
    }

    [Fact]
    public void SaveFileLoadsItsRecordsAndResetsToZeroWhenTamperedOrShort()
    {
        Start(die: 7, best: 8, kill: 9, bestKill: 10);
        Assert.Equal(new long[] { 7, 8, 9, 10 }, new[] { Record.GetDie(), Record.GetBest(), Record.GetKill(), Record.GetBestKill() });
        // The records must not appear as plain text, so the file on disk holds only the encrypted
        // form that SaveText decrypts.
        Assert.DoesNotContain("7\n8", File.ReadAllText(Path.Combine(Dir, "save.dat")));

        string zero = "0\n0\n0\n0\n" + Util.MD5Hash("0\n0\n0\n0\n");
        // The first text is tampered: the last record reads 99 but the hash is taken over 10. The
        // second is short, with two lines and no hash. Either must reset all four records to zero
        // and rewrite the zero save.
        foreach (string plain in new[] { "7\n8\n9\n99\n" + Util.MD5Hash("7\n8\n9\n10\n"), "7\n8\n" })
        {
            Util.FileWrite("save.dat", Util.EncryptData(plain));
            GameScene.Build(Dir);
            Assert.Equal(0, Record.GetDie() + Record.GetBest() + Record.GetKill() + Record.GetBestKill());
            Assert.Equal(zero, SaveText());
        }
    }

    [Fact]
    public void RoundStartsWithTheIntroThenPlaysOneSecondAfterIt()
    {
        Start();
        Assert.Contains("touch_left, touch_right, fight", Scene.Run("tap 280 80"));
        // At 1.5 s the intro is still in START; by 2.1 s play has begun and every enemy has left
        // INIT.
        Scene.Run("wait 1.5");
        Assert.Equal(PlayWnd.eSTATE.START, State);
        Scene.Run("wait 0.6");
        Assert.Equal(PlayWnd.eSTATE.PLAY, State);
        Assert.All(Enemies, e => Assert.NotEqual(Enemy.eSTATE.INIT, e.estate));
    }

    [Fact]
    public void TapsKillRunnersOnBothSidesWhichComeBackAndTheTenthLightsTheBlood()
    {
        Start();
        StartRound();
        GameObject blood = PlayWnd.mInst.transform.Find("UI").Find("score").Find("num_blood_ef").gameObject;
        HashSet<Enemy> flung = new HashSet<Enemy>(), clipped = new HashSet<Enemy>();
        bool flungBack = false, clipBack = false;
        // The loop goes on past ten kills until an enemy of each death kind has been killed a
        // second time. The cap of 59 kills turns a runner that never comes back into a failure
        // instead of an endless loop.
        for (int kills = 1; kills <= 10 || !flungBack || !clipBack; kills++)
        {
            Assert.True(kills < 60);
            Enemy enemy = KillNext();
            // An enemy killed before that runs in again has come back.
            flungBack |= flung.Contains(enemy);
            clipBack |= clipped.Contains(enemy);
            Assert.Contains(enemy.estate, new[] { Enemy.eSTATE.FLY, Enemy.eSTATE.DIE });
            (enemy.estate == Enemy.eSTATE.FLY ? flung : clipped).Add(enemy);
            // Each kill must raise both the round's score and the kill count by exactly one.
            Assert.Equal(kills, Record.GetScore());
            Assert.Equal(kills, Record.GetKill());
            if (kills <= 10)
            {
                // The blood effect stays off for kills 1 to 9 and lights on the tenth; later kills
                // are not checked.
                Assert.Equal(kills == 10, blood.activeSelf);
            }
        }
        Assert.Equal(PlayWnd.eSTATE.PLAY, State);
    }

    [Fact]
    public void ATapWithNothingInReachIsAMiss()
    {
        Start();
        StartRound();
        // The sounds are stopped first so that IsPlaying(MISS) can only come from this tap. Right
        // after play begins, no runner is within reach of the right half.
        Sound.StopAll();
        Assert.Contains("miss", Scene.Run("tap 600 240"));
        Assert.True(Sound.IsPlaying(Sound.eSND.MISS));
        Assert.Equal(0, Record.GetScore());
    }

    [Fact]
    public void PauseFreezesAndHidesThePlayAndTheSameButtonResumes()
    {
        Start();
        StartRound();
        // Half a second lets at least one runner reach MOVE.
        Scene.Run("wait 0.5");
        Enemy runner = Enemies.First(e => e.estate == Enemy.eSTATE.MOVE);

        // While paused, the banner shows, time stops, the runner keeps its x but is pushed to z
        // 30, and the play view ("player") disappears from the status. The same button brings z
        // back to 5 and hides the banner.
        Assert.Contains("restart, gamma", Scene.Run("tap 752 432"));
        float x = runner.transform.position.x;
        Assert.EndsWith("AdMob: banner shown", Log.ToString().Trim());
        Assert.DoesNotContain("player", Scene.Run("wait 1"));
        Assert.Equal(0.0f, Time.timeScale);
        Assert.Equal(x, runner.transform.position.x);
        Assert.Equal(30.0f, runner.transform.position.z);

        Assert.Contains("stop, player", Scene.Run("tap 752 432"));
        Assert.Equal(PlayWnd.eSTATE.PLAY, State);
        Assert.Equal(5.0f, runner.transform.position.z);
        Assert.EndsWith("AdMob: banner hidden", Log.ToString().Trim());
    }

    [Fact]
    public void ARunnerReachingThePlayerEndsTheRoundIntoTheResult()
    {
        Start(best: 3);
        StartRound();
        // One kill, then no further taps, so a runner reaches the player. The save must read
        // deaths 1, best 3 (kept, since this round's score of 1 is lower) and kills 1.
        KillNext();
        Until(() => State == PlayWnd.eSTATE.OVER);
        Assert.Equal(1, Record.GetDie());
        Assert.StartsWith("1\n3\n1\n", SaveText());
        Assert.Contains("result_ani, player_die", Scene.Status());
        Assert.DoesNotContain("player,", Scene.Status());

        // At 0.45 s the round is still OVER; by 0.55 s the result shows the score and the best.
        // Its start button only appears after a further 1.5 s.
        Scene.Run("wait 0.45");
        Assert.Equal(PlayWnd.eSTATE.OVER, State);
        Assert.Contains("score 1, result_record best 3", Scene.Run("wait 0.1"));
        Assert.Equal(PlayWnd.eSTATE.RESULT, State);
        Assert.DoesNotContain("start main", Scene.Status());
        Assert.Contains("start main, gamecenter", Scene.Run("wait 1.5"));
    }

    [Fact]
    public void ResultStartOpensTheRateLinkOnceAt12DeathsThenReturnsToTheTitle()
    {
        // 11 saved deaths plus this round makes 12, so the result offers rate. Tapping it opens
        // the store link once (the Split count minus one counts its occurrences) and turns the
        // button into start main. The next tap returns to a title showing 300 - 12 = 288.
        Start(die: 11);
        Die();
        Assert.Contains("start rate", Scene.Status());
        Assert.Contains("start main", Scene.Run("tap 280 80"));
        Assert.Equal(1, Log.ToString().Split("Application.OpenURL market://").Length - 1);
        Assert.Equal(PlayWnd.eSTATE.RESULT, State);
        Assert.Contains("title 288", Scene.Run("tap 280 80"));
    }

    [Fact]
    public void ResultStartBeforeTheAnimationHasRunStaysOnTheResult()
    {
        Start();
        StartRound();
        Until(() => State == PlayWnd.eSTATE.RESULT);
        // The tap comes as soon as RESULT is reached, before the 1.5 s that the buttons need, so
        // it must be ignored.
        Scene.Run("tap 280 80");
        Assert.Equal(PlayWnd.eSTATE.RESULT, State);
    }

    [Fact]
    public void The300thDeathLeadsToTheEndingWithTheKillsThenBackToTheTitle()
    {
        // Dying raises the deaths from 299 to 300. The ending takes the 40 kills as the best kill,
        // since 40 is above 10, and clears the kills. With no kill this round, the best score
        // stays 0.
        Start(die: 299, kill: 40, bestKill: 10);
        StartRound();
        Until(() => State == PlayWnd.eSTATE.RESULT);
        Assert.Contains("EndingWnd 40", Scene.Run("tap 280 80"));
        Assert.Equal(PlayWnd.eSTATE.ENDING, State);
        Assert.Equal(40, Record.GetBestKill());
        Assert.Equal(0, Record.GetKill());
        Assert.StartsWith("300\n0\n0\n40\n", SaveText());

        // The ending stays up on its own for a second; a tap anywhere returns to a title showing
        // 300.
        Assert.Contains("EndingWnd 40", Scene.Run("wait 1"));
        Assert.Contains("title 300", Scene.Run("tap 400 240"));
        Assert.DoesNotContain("EndingWnd", Scene.Status());
    }

    [Fact]
    public void LeaderboardButtonSignsInThenPostsWhatRoseAndShowsTheBoards()
    {
        Start(best: 900, bestKill: 9000);
        // After SignOut, the first tap only signs in and reports nothing.
        GameManager.Instance.SignOut();
        Scene.Run("tap 520 80");
        Assert.True(GameManager.Instance.Authenticated);
        Assert.DoesNotContain("ReportScore", Log.ToString());

        // The second tap reports both bests. After the log is cleared, a third tap reports nothing
        // because neither best has risen since, and it only opens the boards.
        Scene.Run("tap 520 80");
        Assert.Contains("ReportScore LEADERBOARD_BEST_SCORE_ID 900", Log.ToString());
        Assert.Contains("ReportScore LEADERBOARD_BEST_KILL_ID 9000", Log.ToString());
        Assert.Contains("leaderboards LEADERBOARD_BEST_SCORE_ID 900, LEADERBOARD_BEST_KILL_ID 9000", Log.ToString());
        Log.GetStringBuilder().Clear();
        Scene.Run("tap 520 80");
        Assert.DoesNotContain("ReportScore", Log.ToString());
        Assert.Contains("PlayGames: leaderboards", Log.ToString());
    }

    [Fact]
    public void BackKeyOpensTheExitDialogWhoseNoClosesItAndYesQuits()
    {
        Start();
        Assert.Contains("exit yes/no", Scene.Run("back"));
        // While the dialog is open, a tap on the start spot is swallowed: the state stays TITLE
        // and the dialog stays up. The tap at 480 240 closes it without quitting, and 320 240
        // quits.
        Assert.Contains("exit yes/no", Scene.Run("tap 280 80"));
        Assert.Equal(PlayWnd.eSTATE.TITLE, State);
        Assert.DoesNotContain("exit", Scene.Run("tap 480 240"));
        Assert.False(Engine.quit);

        Scene.Run("back");
        Scene.Run("tap 320 240");
        Assert.True(Engine.quit);
    }

    [Fact]
    public void TheInterstitialShowsOnTheWayBackToTheTitleAfterThe7thResult()
    {
        Start();
        // The check inside the loop runs before each return to the title, so the first six returns
        // must show no interstitial and only the seventh shows one.
        for (int round = 1; round <= 7; round++)
        {
            Die();
            Assert.DoesNotContain("displayInterstital", Log.ToString());
            Scene.Run("tap 280 80");
            Assert.Equal(PlayWnd.eSTATE.TITLE, State);
        }
        Assert.EndsWith("AdMob: displayInterstital", Log.ToString().Trim());
    }

    [Fact]
    public void CloudsScrollLeftWrapEvery8UnitsAndStopWhilePaused()
    {
        Start();
        Transform cloud = Scene.mCloud;
        // Moving 0.002 per frame, -7.999 becomes -8.001 and wraps by +8 to -0.001; the next frame
        // gives -0.003.
        cloud.position = new Vector3(-7.999f, 2.0f, 0.0f);
        Engine.Frame();
        Assert.Equal(-0.001f, cloud.position.x, 3);
        Engine.Frame();
        Assert.Equal(-0.003f, cloud.position.x, 3);

        StartRound();
        // Once the round is paused, a full second of frames must leave the cloud where it was.
        Scene.Run("tap 752 432");
        float x = cloud.position.x;
        Scene.Run("wait 1");
        Assert.Equal(x, cloud.position.x);
    }
}
