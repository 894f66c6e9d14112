/*
 * Game run states; Run is zero, the default for unset fields.
 */
using UnityEngine;

public enum GameStates
{
    Run,
    Pause,
    Stop
}
