/*
 * Stores the chapter list as an asset: each entry's position in the array is the carousel index
 * that shows it, and its scene names go to the sub-scene loader.
 */
using System;
using UnityEngine;

namespace Norvonor.LPEngine.UI
{
    [CreateAssetMenu(fileName = "ChapterSelectData", menuName = "Norvonor/ScriptableObjects/ChapterSelectData", order = 1)]
    public class ChapterSelectDataObject : ScriptableObject
    {
        public ChapterSelectData[] Datas;
    }

    [Serializable]
    public class ChapterSelectData
    {
        public string[] ScenesToLoad;
        public string ChapterTitle;
        public Sprite ChapterImage;
    }
}
