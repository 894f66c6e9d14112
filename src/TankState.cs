/*
 * Adds None before the four directions, making None the zero default.
 */
using UnityEngine;

//坦克状态
public enum TankState
{
    None,
    Up,
    Down,
    Left,
    Right
}
