/*
 * Plays one dialog at a time as a coroutine. It pauses the game, shows the dialog root and hands
 * each line to the line handler. Between lines it waits for the interact input, and it stops when
 * it reaches a line flagged isDialogOver. Init must run first, because it creates the action
 * parser, builds the library through DialogLoader and attaches the sound player. Each fetched line
 * is announced through OnLineShown, and its actions go to the parser together with the line
 * handler. CloseDialog ends a dialog early with the same teardown as the normal ending, but it
 * does not invoke onDialogOver.
 */
using System;
using System.Collections;
using UnityEngine;

namespace Norvonor.LPEngine.Dialogs
{
    public class DialogManager : BaseDialogManager
    {
        [SerializeField] private GameObject _dialogRoot;
        [SerializeField] private DialogLoader _dialogLoader;
        [SerializeField] private BaseDialogLineHandler _lineHandler;
        [SerializeField] private DialogSoundPlayer _dialogSoundPlayer;


        private DialogLibrary _library;
        private IDialogActionParser _actionParser;

        /// <summary>
        /// Non-null exactly while a dialog coroutine runs. RunDialog uses it as the busy flag.
        /// </summary>
        private Coroutine _dialogCoroutine = null;
        /// <summary>
        /// DialogSoundPlayer subscribes here to play a sound for every line fetched, including the
        /// final end marker.
        /// </summary>
        private Action<Line> _onLineShown;
        private IDialog _activeDialog = null;

        protected bool _isInDialog = false;
        public override bool IsInDialog => _isInDialog;
        
        public override Action<Line> OnLineShown
        {
            get => _onLineShown;
            set => _onLineShown = value;
        }
        
        public override void Init()
        {
            _dialogRoot.SetActive(false);
            _actionParser = new DialogActionParser();
            _library = _dialogLoader.GetLibraryFromAssets();
            if (_dialogSoundPlayer != null)
            {
                _dialogSoundPlayer.Init(this);
            }
        }

        public override void CloseDialog()
        {
            if (_dialogCoroutine != null)
            {
                StopCoroutine(_dialogCoroutine);
                _dialogCoroutine = null;
            }

            if (_activeDialog != null)
            {
                GameManager.GAME.SetPause(false, gameObject, "dialogManager");
                _activeDialog.OnDialogClose();
                _activeDialog = null;
            }

            if (_lineHandler != null)
            {
                _lineHandler.OnDialogOver();
            }

            _dialogRoot.gameObject.SetActive(false);
            _isInDialog = false;
        }

        /// <summary>
        /// A call made while another dialog is running is dropped, not queued.
        /// </summary>
        public override void RunDialog(IDialog dialog, Action onDialogOver = null)
        {
            if (_dialogCoroutine == null)
            {
                _dialogCoroutine = StartCoroutine(C_RunDialog(dialog, onDialogOver));
            }
        }

        /// <summary>
        /// Does nothing if Init has not built the library or if no dialog matches the character and
        /// scene key.
        /// </summary>
        public override void RunDialog(string character, string sceneKey, Action onDialogOver = null)
        {
            if (_library != null)
            {
                IDialog dialog = _library.GetDialog(character, sceneKey);
                if (dialog != null)
                {
                    RunDialog(dialog, onDialogOver);
                }
            }
        }

        protected IEnumerator C_RunDialog(IDialog dialog, Action onDialogOver)
        {
            _isInDialog = true;
            _activeDialog = dialog;
            GameManager.GAME.SetPause(true, gameObject, "dialogManager");
            _dialogRoot.gameObject.SetActive(true);
            _lineHandler.OnDialogStart();
            // The first line is fetched and its actions are parsed before the loop. If it is
            // already flagged isDialogOver, nothing is displayed, but the pause and teardown still
            // happen.
            Line curLine = dialog.GetNextLine();
            _onLineShown?.Invoke(curLine);
            if (curLine.actions != null)
            {
                _actionParser.ParseActions(curLine.actions, _lineHandler);
            }

            while (!curLine.isDialogOver)
            {
                yield return _lineHandler.DisplayLine(curLine);

                // Advancing also waits while PauseLockCount is above 1, which allows for the pause
                // this coroutine took at the start.
                while (GameManager.PAUSE.PauseLockCount() > 1 || !GameManager.INPUT.GetInteractDown())
                {
                    yield return null;
                }

                yield return _lineHandler.HideLine();
                curLine = dialog.GetNextLine();
                _onLineShown?.Invoke(curLine);
                // The closing isDialogOver line is announced and its actions are parsed, but the
                // loop then exits without displaying it.
                if (curLine.actions == null)
                {
                    continue;
                }

                _actionParser.ParseActions(curLine.actions, _lineHandler);
            }

            yield return null;
            yield return null;
            GameManager.GAME.SetPause(false, gameObject, "dialogManager");
            // The callback runs while _dialogCoroutine is still set and IsInDialog is still true,
            // so a RunDialog call made from inside it is ignored.
            onDialogOver?.Invoke();
            _dialogRoot.gameObject.SetActive(false);
            if (_lineHandler != null)
            {
                _lineHandler.OnDialogOver();
            }

            if (_activeDialog != null)
            {
                _activeDialog.OnDialogClose();
                _activeDialog = null;
            }

            _isInDialog = false;
            _dialogCoroutine = null;
        }
    }
}
