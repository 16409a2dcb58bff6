/*
 * Pins down the numeric rules that GameTests' scenarios rest on: how Record flags a new best,
 * counts kills, keeps the best kill and picks the rate prompt, and how an Enemy picks its speed,
 * leaves the screen and reacts to each death type. Record tests clear and set the static counters
 * directly. Enemy tests build the scene and drive one enemy with Respawn and ApplyDie, first
 * waiting for it to reach MOVE.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The rules that the jobs rest on: Record's and Enemy's.</summary>
public class RuleTests : SceneTest
{
    [Fact]
    public void RecordFlagsANewBestCountsEachKillOnceAndTheBestKillOnlyRises()
    {
        Record.Clear();
        Record.SetScore(5);
        Assert.True(Record.IsNewRecord());
        Record.SetScore(0);
        Assert.False(Record.IsNewRecord());
        // Equalling the best of 5 is not a new record, whereas AddScore raising it to 6 is;
        // AddScore also counts one kill, which SetScore did not.
        Record.SetScore(5);
        Assert.False(Record.IsNewRecord());
        Record.AddScore(1);
        Assert.True(Record.IsNewRecord());
        Assert.Equal(6, Record.GetBest());
        Assert.Equal(1, Record.GetKill());

        Record.SetBestKill(40);
        // A lower best kill is ignored.
        Record.SetBestKill(10);
        Assert.Equal(40, Record.GetBestKill());
    }

    [Theory]
    [InlineData(11, false)]
    [InlineData(12, true)]
    [InlineData(300, false)]
    [InlineData(312, true)]
    public void RateKeyOnlyAt12DeathsOutOf300(int die, bool rate)
    {
        Record.Clear();
        Record.AddDie(die);
        Assert.Equal(rate, Record.IsRateKey());
    }

    [Fact]
    public void RespawnedEnemiesRunAtADrawOf4To6PlusTheScoreTimes002()
    {
        Start();
        // With a score of 100 the bonus is 2, so draws of 4, 5 and 6 give speeds of 6, 7 and 8.
        // Thirty respawns are enough to see all three.
        Record.SetScore(100);
        Enemy e = Enemies.First();
        double[] speeds = new double[30];
        for (int i = 0; i < speeds.Length; i++)
        {
            e.Respawn();
            Until(() => e.estate == Enemy.eSTATE.MOVE);
            speeds[i] = Math.Abs(e.rigidbody2D.velocity.x);
        }
        Assert.Equal(new[] { 6.0, 7.0, 8.0 }, speeds.Select(s => Math.Round(s, 3)).Distinct().OrderBy(s => s));
    }

    [Fact]
    public void EnemiesLeaveOnlyPastTheFarEdge()
    {
        Start();
        foreach (Enemy e in Enemies.Where(e => e.transform.localScale.x < 0.0f).Take(1).Concat(Enemies.Where(e => e.transform.localScale.x > 0.0f).Take(1)))
        {
            float side = e.transform.localScale.x;
            e.Respawn();
            Until(() => e.estate == Enemy.eSTATE.MOVE);
            Scene.Run("wait 0.1");
            Assert.Equal(Enemy.eSTATE.MOVE, e.estate);
            // The enemy is placed just short of the far edge, on the side opposite its scale's
            // sign. For a scale of -1 it goes to x 4.95, and after 0.1 s it must be READY and
            // parked at -5.2.
            e.transform.position = new Vector3(-side * 4.95f, -0.84f, 5.0f);
            Scene.Run("wait 0.1");
            Assert.Equal(Enemy.eSTATE.READY, e.estate);
            Assert.Equal(side * 5.2f, e.transform.position.x);
        }
    }

    [Fact]
    public void DeathTypesFlingLowOrHighPlayAClipOrOnlyStop()
    {
        Start();
        Enemy e = Enemies.First();
        Transform shadow = e.transform.Find("shadow");
        foreach (int type in new[] { 1, 2, 3, 6, 7 })
        {
            e.Respawn();
            Until(() => e.estate == Enemy.eSTATE.MOVE);
            e.ApplyDie(type);
            Vector2 v = e.rigidbody2D.velocity;
            Assert.False(shadow.gameObject.activeSelf);
            if (type <= 2)
            {
                Assert.Equal(Enemy.eSTATE.FLY, e.estate);
                // Type 2 flings high, with its rise over half its horizontal speed, and type 1
                // flings low.
                Assert.Equal(type == 2, v.y > Math.Abs(v.x) * 0.5f);
            }
            else
            {
                // Types 3 and 6 stop dead and move back to z 30, while type 7 keeps running at z
                // 5. Every type hides the shadow.
                Assert.Equal(type == 7 ? Enemy.eSTATE.MOVE : Enemy.eSTATE.DIE, e.estate);
                Assert.Equal(type == 7, v.x != 0.0f);
                Assert.Equal(type == 7 ? 5.0f : 30.0f, e.transform.position.z);
            }
        }
    }
}
