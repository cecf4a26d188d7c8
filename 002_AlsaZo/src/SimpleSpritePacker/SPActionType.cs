/*
 * Serializable actions on a sprite set: adding a sprite or removing one.
 */
using System;
using UnityEngine;
using SimpleSpritePacker;


namespace SimpleSpritePacker
{
    [Serializable]
    public enum SPActionType
    {
        Sprite_Add,
        Sprite_Remove
    }
}
