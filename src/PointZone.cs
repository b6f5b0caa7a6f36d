/*
 * Uses the same trigger logic as the near-miss zone, but tags bullets inPointZone and keeps its
 * own static flag, which Bullet reads to award a normal point.
 */
using UnityEngine;

public class PointZone : MonoBehaviour
{
    public static bool bulletInZone = false;
    public BulletSpawner spawner;

    void OnTriggerEnter2D(Collider2D other)
    {
        // Bullets already marked for deletion are not retagged and do not touch the flag.
        if (other.gameObject.GetComponent<Bullet>().bulletState != BulletStates.markForDeletion)
        {
            other.gameObject.GetComponent<Bullet>().bulletState = BulletStates.inPointZone;
            bulletInZone = true;
        }
    }

    void OnTriggerStay2D(Collider2D other)
    {
        if (other.gameObject.GetComponent<Bullet>().bulletState != BulletStates.markForDeletion)
        {
            bulletInZone = true;
        }
    }

    void OnTriggerExit2D(Collider2D other)
    {
        if (other.gameObject.GetComponent<Bullet>().bulletState != BulletStates.markForDeletion)
        {
            bulletInZone = false;
        }
    }
}
