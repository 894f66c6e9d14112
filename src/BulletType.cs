/*
 * Bullet kinds; Normal is first, so zero and the default value.
 */
using UnityEngine;

public enum BulletType
{
    Normal,
    Shot,
    Penetrate,
    Cut,
    Bomb
}
