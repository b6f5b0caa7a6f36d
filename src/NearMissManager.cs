/*
 * Trigger zone that tags entering bullets inNearMissZone and keeps one static flag shared by all
 * instances and bullets. Bullet scores a near miss once the flag is false.
 */
using UnityEngine;

public class NearMissManager : MonoBehaviour
{
    public static bool bulletInZone = false;
    public BulletSpawner spawner;

    void OnTriggerEnter2D(Collider2D other)
    {
        if (other.gameObject.GetComponent<Bullet>().bulletState != BulletStates.markForDeletion)
        {
            other.gameObject.GetComponent<Bullet>().bulletState = BulletStates.inNearMissZone;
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
        // Any unmarked bullet leaving clears the flag even if others remain inside, and
        // OnTriggerStay2D can set it again.
        if (other.gameObject.GetComponent<Bullet>().bulletState != BulletStates.markForDeletion)
        {
            bulletInZone = false;
        }
    }
}
