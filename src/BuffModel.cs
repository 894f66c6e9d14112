/*
 * Holds a GameObject's buffs, keyed by string.
 */
using UnityEngine;
using System.Collections.Generic;

public class BuffModel : MonoBehaviour
{
    public Dictionary<string, BuffData> buffs = new Dictionary<string, BuffData>();
}
