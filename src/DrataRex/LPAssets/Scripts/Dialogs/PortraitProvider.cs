/*
 * Inspector-editable pair linking a character name to its portrait sprite.
 */
using System;
using UnityEngine;

namespace Norvonor.LPEngine.Dialogs
{
    [Serializable]
    public class PortraitProvider
    {
        public string CharacterName;
        public Sprite PortraitSprite;
    }

}
