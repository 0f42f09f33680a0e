/*
 * Subclass of SaveManager that declares no members of its own.
 */
using IO = System.IO;
using System.Dynamic;
using Norvonor.LPEngine.SaveLoad;
using UnityEngine;

namespace Norvonor.Datas
{
    public class SwitchSaveManager : SaveManager
    {
    }
}
