/*
 * Brick kinds; ENone is first, so zero and any unset field's default.
 */
using UnityEngine;

public enum BrickType
{
    ENone,
    Brick,
    Grass,
    Ferrum,
    Water

}
