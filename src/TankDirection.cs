/*
 * Four facings with no empty value, so Up is the default.
 */
using UnityEngine;

//坦克朝向
public enum TankDirection
{
    Up,
    Down,
    Left,
    Right

}
