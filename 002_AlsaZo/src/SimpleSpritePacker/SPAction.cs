/*
 * Serializable record of one sprite change, either an add or a remove, with the affected object
 * and its sprite info.
 */
using UnityEngine;

namespace SimpleSpritePacker
{
    [System.Serializable]
    public class SPAction
    {
        public enum ActionType
        {
            Sprite_Add,
            Sprite_Remove
        }
        
        public ActionType actionType;
        public UnityEngine.Object resource;
        public SPSpriteInfo spriteInfo;
    }
}
