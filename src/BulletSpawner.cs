/*
 * Spawns enemy bullets in repeating patterns around a target. Loop starts each pattern coroutine
 * without waiting for it and then waits its own delay, so patterns overlap when a pattern lasts
 * longer than its delay. Burst and wave bullets come from random points just outside the screen
 * and aim near the target. Spiral bullets leave this object's position at set angles. Every bullet
 * gets its heading through Bullet.Init and is appended to Bullets, and HealthManager sets
 * gameEnded to stop the cycle.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class BulletSpawner : MonoBehaviour
{
    public GameObject bulletPrefabBurst;
    public GameObject bulletPrefabSpiral;
    public GameObject bulletPrefabWave;
    public GameObject bulletPrefabChaosSpiral;
    public ScoreDataManager scoreDataManager;

    public Transform target;
    public List<GameObject> Bullets;
    public PlayerInput playerInput;
    public ScoreManager scoreManager;

    [Header("Base Settings")]
    public float spawnOffset = 1f;
    /// <summary>
    /// Number of screen edges GetSpawnPoint draws from: 2 gives top and bottom, 3 adds right, and 4
    /// adds left.
    /// </summary>
    public int edgeSidesCount = 2;
    public float screenDepthZ = 10f;

    [Header("Patterns")]
    public float spreadAngle = 30f;

    public int burstBulletCount = 5;

    public int spiralGunCount = 3;
    public float spiralRadius = 5f;

    public int waveBulletCount = 7;

    [Header("Delays")]
    public float burstDelay;
    public float spiralDelay;
    public float waveDelay;
    public float betweenPatternsDelay;

    public bool gameEnded;
    public Animator scoreAnimation;
    public Animator HeatButtomAnimation;
    public GameObject restartButton;
    public HealthManager healthManager;
    public Animator exitButonAnimator;
    public SFXManager sfxManager;

    public void RestartGame()
    {
        // Time.timeScale is global and survives a scene load, so it is put back to 1 here before
        // reloading.
        Time.timeScale = 1f;
        SceneManager.LoadScene("MainScene");
    }

    void Start()
    {
        StartCoroutine(Loop());

        scoreManager.heatBar.value = scoreManager.minHeatValue;
    }

    IEnumerator Loop()
    {
        // gameEnded is checked only here, so once it is set the rest of the current cycle still
        // runs before the loop stops.
        while (gameEnded == false)
        {
            // One cycle is burst, spiral, wave, pause, burst, chaos spiral, pause, spiral, wave,
            // burst, pause. Each delay counts from the start of the previous pattern, not from its
            // end.
            StartCoroutine(SpawnBurst());
            yield return new WaitForSeconds(burstDelay);

            StartCoroutine(SpawnSpiral());
            yield return new WaitForSeconds(spiralDelay);

            StartCoroutine(SpawnWave());
            yield return new WaitForSeconds(waveDelay);

            yield return new WaitForSeconds(betweenPatternsDelay);

            StartCoroutine(SpawnBurst());
            yield return new WaitForSeconds(burstDelay);

            StartCoroutine(SpawnChaosSpiral());
            yield return new WaitForSeconds(spiralDelay);

            yield return new WaitForSeconds(betweenPatternsDelay);

            StartCoroutine(SpawnSpiral());
            yield return new WaitForSeconds(spiralDelay);

            StartCoroutine(SpawnWave());
            yield return new WaitForSeconds(waveDelay);

            StartCoroutine(SpawnBurst());
            yield return new WaitForSeconds(burstDelay);

            yield return new WaitForSeconds(betweenPatternsDelay);

        }
    }
    IEnumerator SpawnBurst()
    {
        // Yields once before spawning, then the whole burst is created in the same frame.
        yield return new WaitForSeconds(0);
        for (int i = 0; i < burstBulletCount; i++)
        {
            Vector2 pos = GetSpawnPoint();

            // A random factor in [-2, 2] times the target's position vector, added to the aim
            // point so the burst lands around the target rather than on it.
            Vector2 nearPlayerDirection = Random.Range(-2f, 2f) * target.transform.position;
            Vector2 dir = ((Vector2)target.position + nearPlayerDirection - pos).normalized;

            // Bullet 0 keeps the base aim and the others fan out by (i - center) * spreadAngle.
            // With 5 bullets and 30 degrees, center is 2 and bullets 1 to 4 turn by -30, 0, 30 and
            // 60 degrees.
            if (i != 0)
            {
                float center = (burstBulletCount - 1) / 2f;
                float offset = i - center;
                dir = Quaternion.Euler(0, 0, offset * spreadAngle) * dir;
            }

            float x, y;

            // x and y pick a diagonal offset of plus or minus 2 from the target, on the side the
            // bullet is already heading.
            if (dir.x > 0)
            {
                x = 2;
            }
            else
            {
                x = -2;
            }

            if (dir.y > 0)
            {
                y = 2;
            }
            else
            {
                y = -2;
            }

            // A ray of unlimited length against the Player layer tells whether the current heading
            // would reach the player.
            bool hitsPlayer = Physics2D.Raycast(pos, dir, Mathf.Infinity,
             LayerMask.GetMask("Player"));

            // On a miss the heading is pulled toward the target plus the diagonal offset. Lerp
            // with t from 0.1 to 0.2 keeps 80 to 90 percent of that new heading and the rest of
            // the old one.
            if (hitsPlayer == false)
                dir = Vector2.Lerp(((Vector2)target.position + new Vector2(x, y) - pos).normalized, dir.normalized, Random.Range(0.1f, 0.2f));

            GameObject bullet = Instantiate(
                bulletPrefabBurst,
                pos,
                Quaternion.identity
            );

            // Bullet.Init normalizes this point minus the spawn position, so only the direction of
            // dir matters, not its length.
            bullet.GetComponent<Bullet>().Init(pos + dir * 10f);
            Bullets.Add(bullet);
        }
    }

    IEnumerator SpawnSpiral()
    {
        float angleOffset = 0f;

        // Fires two bullets per gun, one frame apart, and each gun gets its own random offset.
        // Random.Range with int arguments gives -30 to 29.
        for (int i = 0; i < spiralGunCount; i++)
        {
            float angleOffsetAddition = Random.Range(-30, 30);


            for (int j = 0; j < 2; j++)
            {
                yield return new WaitForSeconds(0);
                GameObject bullet;

                if (i == 0)
                {
                    // Gun 0 spreads its pair by a whole gun step instead of 10 degrees: with 3
                    // guns and offset 0 its bullets go at 0 and 120 degrees. The division is
                    // integer, so 7 guns give steps of 51 degrees.
                    angleOffset = j * 360 / spiralGunCount + angleOffsetAddition;
                    bullet = Instantiate(
                        bulletPrefabSpiral,
                        transform.position,
                        Quaternion.Euler(0, 0, angleOffset)
                    );
                }
                else
                {
                    // Other guns place their pair 10 degrees apart at their own step, e.g. gun 1
                    // of 3 at 120 and 130 plus the offset.
                    angleOffset = i * 360 / spiralGunCount + angleOffsetAddition + j * 10;
                    bullet = Instantiate(
                        bulletPrefabSpiral,
                        transform.position,
                        Quaternion.Euler(0, 0, angleOffset)
                    );
                }

                // The spawn rotation turns transform.right to angleOffset, so the bullet flies out
                // from the spawner along that angle.
                bullet.GetComponent<Bullet>().Init(
                    transform.position + bullet.transform.right * 10f
                );
                Bullets.Add(bullet);
            }
        }
    }

    IEnumerator SpawnChaosSpiral()
    {
        float angleOffset = 0f;

        // Spawns spiralGunCount * 16 bullets one frame apart, 48 with 3 guns. Sixteen steps of
        // 22.5 degrees make one full turn.
        for (int i = 0; i < spiralGunCount * 16; i++)
        {
            float angleOffsetAddition = Random.Range(-30, 30);

            yield return new WaitForSeconds(0);
            GameObject bullet;

            if (i == 0)
            {
                angleOffset = angleOffsetAddition;
                bullet = Instantiate(
                    bulletPrefabChaosSpiral,
                    transform.position,
                    Quaternion.Euler(0, 0, angleOffset)
                );
            }
            else
            {
                // Başlangıç açısı
                angleOffset = i * 22.5f + angleOffsetAddition;

                // Bullet’ı spawn et
                bullet = Instantiate(
                    bulletPrefabChaosSpiral,
                    transform.position,
                    Quaternion.Euler(0, 0, angleOffset)
                );

                // Burst başlangıcı rastgele offset + ekstra rastgelelik
                float burstOffset = angleOffset + angleOffsetAddition;

                // The final angle adds the random offset twice: with i = 4 and an offset of 10 the
                // bullet spawns at 100 degrees and is turned to 110 before Init reads
                // transform.right. Bullet 0 keeps a single offset.
                bullet.transform.rotation = Quaternion.Euler(0, 0, burstOffset);
            }

            // Mermiyi hareket ettir
            bullet.GetComponent<Bullet>().Init(
                transform.position + bullet.transform.right * 10f
            );

            Bullets.Add(bullet);
        }
    }

    IEnumerator SpawnWave()
    {
        // Bullets come one at a time with 0.2 to 0.3 s of scaled time between them, so 7 bullets
        // take about 1.4 to 2.1 s. Aiming is the same as a burst without the fan.
        for (int i = 0; i < waveBulletCount; i++)
        {
            yield return new WaitForSeconds(Random.Range(0.2f, 0.3f));
            Vector2 pos = GetSpawnPoint();

            Vector2 nearPlayerDirection = Random.Range(-2f, 2f) * target.transform.position;
            Vector2 dir = ((Vector2)target.position + nearPlayerDirection - pos).normalized;

            float x, y;

            if (dir.x > 0)
            {
                x = 2;
            }
            else
            {
                x = -2;
            }

            if (dir.y > 0)
            {
                y = 2;
            }
            else
            {
                y = -2;
            }

            bool hitsPlayer = Physics2D.Raycast(pos, dir, Mathf.Infinity,
             LayerMask.GetMask("Player"));

            if (hitsPlayer == false)
                dir = Vector2.Lerp(((Vector2)target.position + new Vector2(x, y) - pos).normalized, dir.normalized, Random.Range(0.1f, 0.2f));

            GameObject bullet = Instantiate(
                bulletPrefabWave,
                pos,
                Quaternion.identity
            );

            bullet.GetComponent<Bullet>().Init(pos + dir * 10f);
            Bullets.Add(bullet);
        }
    }

    Vector2 GetSpawnPoint()
    {
        // Half the visible height and width of the orthographic main camera, in world units.
        float halfHeight = Camera.main.orthographicSize;
        float halfWidth = halfHeight * Camera.main.aspect;

        Vector2 point;
        // The int overload excludes the upper bound, so edge runs from 0 to edgeSidesCount - 1,
        // and any value of 3 or more lands on the left edge.
        int edge = Random.Range(0, edgeSidesCount);

        if (edge == 0)
        {
            // Points sit spawnOffset beyond the edge, measured from the world origin rather than
            // from the camera's position.
            point = new Vector2(
                Random.Range(-halfWidth, halfWidth),
                halfHeight + spawnOffset
            );
        }
        else if (edge == 1)
        {
            point = new Vector2(
                Random.Range(-halfWidth, halfWidth),
                -halfHeight - spawnOffset
            );
        }
        else if (edge == 2)
        {
            point = new Vector2(
                halfWidth + spawnOffset,
                Random.Range(-halfHeight, halfHeight)
            );
        }
        else
        {
            point = new Vector2(
                -halfWidth - spawnOffset,
                Random.Range(-halfHeight, halfHeight)
            );
        }

        return point;
    }
}
