/*
 * Holds a bullet list and a near-miss check that accepts every bullet.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PlayerInput : MonoBehaviour
{
    public List<GameObject> bullets = new List<GameObject>();

    public bool nearMissPlayerManager(Bullet bullet)
    {
        return true;
    }
}
