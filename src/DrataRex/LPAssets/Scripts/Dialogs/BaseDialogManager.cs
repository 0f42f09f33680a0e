/*
 * Abstract contract for dialog managers: setup, running a dialog either directly or by character
 * and scene key with an optional completion callback, closing, and a callback raised per shown
 * line.
 */
using System;
using UnityEngine;

namespace Norvonor.LPEngine.Dialogs
{
    public abstract class BaseDialogManager : MonoBehaviour
    {
        public abstract bool IsInDialog { get; }
        public abstract Action<Line> OnLineShown { get; set; }
        public abstract void Init();
        public abstract void CloseDialog();
        public abstract void RunDialog(IDialog dialog, Action onDialogOver = null);
        public abstract void RunDialog(string character, string sceneKey, Action onDialogOver = null);
    }
}
