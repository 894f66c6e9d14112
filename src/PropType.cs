/*
 * Seven prop kinds; ShotBullet is zero, the default when unset.
 */
using UnityEngine;

public enum PropType
{
    ShotBullet,
    PenetrateBullet,
    StoneProp,
    LeafProp,
    HpProp,
    SpeedProp,
    BaseHpProp
}
