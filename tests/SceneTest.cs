using System;
using System.IO;
using UnityEngine;
using Xunit;

// The engine stand-in's state is shared, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each test runs on the scenes that example/ builds, with a data folder of its own.</summary>
public abstract class SceneTest : IDisposable
{
    readonly string dataPath = Directory.CreateTempSubdirectory().FullName;

    protected SceneTest()
    {
        Application.persistentDataPath = dataPath;
    }

    public void Dispose()
    {
        Directory.Delete(dataPath, true);
    }

    /// <summary>MainScene with its spawner switched off, after its first frame.</summary>
    protected static MainScene Quiet()
    {
        Host.Start(1);
        Host.main.spawner.gameObject.SetActive(false);
        Host.Pass(Host.FrameTime);
        return Host.main;
    }

    /// <summary>A wave bullet from the player's position plus from, heading toward plus to.</summary>
    protected static Bullet Shoot(MainScene m, Vector2 from, Vector2 to)
    {
        Vector2 player = m.player.transform.position;
        var bullet = UnityEngine.Object.Instantiate(m.spawner.bulletPrefabWave, player + from, Quaternion.identity).GetComponent<Bullet>();
        bullet.Init(player + to);
        return bullet;
    }

    /// <summary>Drops a bullet on the player and lets its hit land.</summary>
    protected static void Hit(MainScene m)
    {
        UnityEngine.Object.Instantiate(m.spawner.bulletPrefabBurst, m.player.transform.position, Quaternion.identity);
        Host.Pass(0.1f);
    }

    /// <summary>Takes the last hitpoint.</summary>
    protected static void Kill(MainScene m)
    {
        m.health.hitpoints = 1;
        Hit(m);
    }
}
