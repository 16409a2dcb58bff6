using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// The game's state is static, as in the engine: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts the example's scene in a data folder of its own and plays it as a user would.
/// Log holds what the stand-ins printed.
/// </summary>
public abstract class SceneTest : IDisposable
{
    protected readonly string Dir = Directory.CreateTempSubdirectory().FullName;
    protected readonly StringWriter Log = new StringWriter();
    protected GameScene Scene;

    protected SceneTest()
    {
        Console.SetOut(Log);
        Application.persistentDataPath = Dir;
    }

    public void Dispose()
    {
        Directory.Delete(Dir, true);
    }

    /// <summary>Writes a save with these records, through Record, then starts the scene.</summary>
    protected void Start(long die = 0, long best = 0, long kill = 0, long bestKill = 0)
    {
        Record.Clear();
        Record.AddDie((int)die);
        Record.SetScore((int)best);
        Record.SetKill(kill);
        Record.SetBestKill(bestKill);
        Record.Save();
        Scene = GameScene.Build(Dir);
    }

    protected static PlayWnd.eSTATE State => PlayWnd.mInst.mState;

    protected static IEnumerable<Enemy> Enemies =>
        PlayWnd.mInst.transform.Cast<Transform>().Select(t => t.GetComponent<Enemy>()).Where(e => e != null);

    /// <summary>Runs frames until the condition holds; fails after the given seconds.</summary>
    protected static void Until(Func<bool> done, float seconds = 10.0f)
    {
        for (int i = 0; !done(); i++)
        {
            Assert.True(i * Engine.FRAME_TIME < seconds, "timed out");
            Engine.Frame();
        }
    }

    protected void StartRound()
    {
        Scene.Run("tap 280 80");
        Until(() => State == PlayWnd.eSTATE.PLAY);
    }

    /// <summary>Starts a round and waits, without a tap, for its result buttons.</summary>
    protected void Die()
    {
        StartRound();
        Until(() => State == PlayWnd.eSTATE.RESULT);
        Scene.Run("wait 1.5");
    }

    /// <summary>Taps the side of the nearest running enemy once one is in reach; returns it.</summary>
    protected Enemy KillNext()
    {
        Enemy target = null;
        Until(() => (target = Enemies.Where(e => e.estate == Enemy.eSTATE.MOVE && Math.Abs(e.transform.position.x) < 1.8f)
            .OrderBy(e => Math.Abs(e.transform.position.x)).FirstOrDefault()) != null);
        Scene.Run(target.transform.position.x < 0 ? "tap 200 240" : "tap 600 240");
        return target;
    }

    protected string SaveText() => Util.DecryptData(Util.FileRead("save.dat"));
}
