/*
 * Three image categories; Skill is zero, the default when unset.
 */
using UnityEngine;

public enum ImageType
{
    Skill,
    Prop,
    New
}
