/*
 * Moves a bullet along a fixed heading and scores it as it leaves a scoring zone. Zone triggers
 * set its state on entry and clear a shared static flag on exit. Update then sees both, reports a
 * near miss or a normal point to ScoreManager, and sets markForDeletion so the bullet cannot score
 * again.
 */
using UnityEngine;

public enum BulletStates
{
    active,
    inNearMissZone,
    inPointZone,
    markForDeletion,
    reversed,
    inactive
}

public class Bullet : MonoBehaviour
{
    public float speed;
    public BulletStates bulletState;
    Vector2 direction;
    public float lifeTime;
    public GameObject nearMissEffectPrefab;

    public void Init(Vector3 targetPos)
    {
        // Only the heading is kept, so the distance to targetPos does not affect speed.
        direction = (targetPos - transform.position).normalized;
    }

    public void Reverse()
    {
        direction = -direction;
        bulletState = BulletStates.reversed;
    }

    void Update()
    {
        if (bulletState != BulletStates.inactive)
        {
            transform.Translate(direction * speed * Time.deltaTime);

            Destroy(gameObject, lifeTime);

            if (!NearMissManager.bulletInZone && bulletState == BulletStates.inNearMissZone)
            {
                if (ScoreManager.Instance.playerInput.nearMissPlayerManager(this))
                {
                    Vector3 playerPos = ScoreManager.Instance.playerInput.transform.position;
                    // Truncated Manhattan distance to the player: offsets of 1.5 and 2.2 give 3.
                    int nearMissScore = (int)(Mathf.Abs(playerPos.x - transform.position.x) + Mathf.Abs(playerPos.y - transform.position.y));
                    ScoreManager.Instance.AddNearMiss(nearMissScore);
                }
                bulletState = BulletStates.markForDeletion;
            }

            if (!PointZone.bulletInZone && bulletState == BulletStates.inPointZone)
            {
                Vector3 playerPos = ScoreManager.Instance.playerInput.transform.position;
                // Difference of Manhattan distances from the world origin: a player at (0, 0.5)
                // and a bullet at (3, 4) give -6.5, sent as -6, which adds no score.
                float playerDistance = Mathf.Abs(playerPos.x) + Mathf.Abs(playerPos.y);
                float bulletDistance = Mathf.Abs(transform.position.x) + Mathf.Abs(transform.position.y);
                ScoreManager.Instance.AddNormalPoint((int)(playerDistance - bulletDistance));
                bulletState = BulletStates.markForDeletion;
            }
        }
    }

    public void OnCollisionEnter2D(Collision2D collision)
    {
        if (collision.gameObject.CompareTag("Boundary"))
        {
            Destroy(gameObject);
        }
    }
}
