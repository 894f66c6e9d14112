/*
 * Two movement modes; mapMoving is first, so the zero default.
 */
using UnityEngine;

public enum MoveState
{
    mapMoving,
    playerMoving
}
