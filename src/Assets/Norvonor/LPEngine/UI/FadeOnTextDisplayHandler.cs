/*
 * Shows one text label that fades in, crossfades when new text is requested, and fades out before
 * turning its root off. DoShow and DoHide only write shared fields (text, show flag, alignment).
 * One coroutine reads those fields every frame and drives the alpha, the text swaps and the show
 * and hide actions. _labelCoroutine also marks whether that loop is running. Init must run before
 * the first DoShow so the default alignment and base color are captured.
 */
using Norvonor.LPEngine.Actions;
using Norvonor.LPEngine.Interactables;
using Norvonor.LPEngine.UI;
using System.Collections;
using TMPro;
using UnityEngine;

public class FadeOnTextDisplayHandler : BaseTextDisplayHandler
{
    public const string KEY = "FadeOn";

    [SerializeField]
    private GameObject _fadeOnTextDisplayRoot;

    [SerializeField]
    private TextMeshProUGUI _fadeOnText;

    [SerializeField]
    private BaseAction _onShowAction;

    [SerializeField]
    private BaseAction _onHideAction;

    [SerializeField]
    private float _wordDisplayDuration = 0.2f;

    [SerializeField]
    private float _wordHideDuration = 0.1f;

    private Color _activeColor;
    private bool _showLabel;
    private string _activeLabelText;
    private TextAlignmentOptions _defaultAlignment;
    private TextAlignmentOptions _overrideAlignment;
    private Coroutine _labelCoroutine;

    public override string Key => KEY;

    public override void Init()
    {
        _defaultAlignment = _fadeOnText.alignment;
        _overrideAlignment = _defaultAlignment;
        _activeColor = _fadeOnText.color;
    }

    private void OnDisable()
    {
        // Forget the loop reference so the next DoShow starts a fresh loop.
        _labelCoroutine = null;
    }

    public override void SetColor(Color color)
    {
        // A running loop keeps the RGB it copied at its start and reads only the alpha target from
        // _activeColor each frame.
        _activeColor = color;
        _fadeOnText.color = color;
    }

    public override bool IsShowing => _showLabel;

    public override void DoShow(string text, ITextDisplayHandlerArgsProvider argsProvider)
    {
        _fadeOnTextDisplayRoot.gameObject.SetActive(true);
        // Reset on every call, so an alignment override lasts only for the show request that
        // passed it.
        _overrideAlignment = _defaultAlignment;

        if (argsProvider != null)
        {
            WordFadeOnAlignmentArgs fadeOnAlignmentArgs = argsProvider as WordFadeOnAlignmentArgs;
            if (fadeOnAlignmentArgs != null)
            {
                _overrideAlignment = fadeOnAlignmentArgs.Alignment;
            }
        }

        _activeLabelText = text;
        _showLabel = true;

        // A loop that is already running sees the new text on its next frame, fades the old text
        // out and swaps it in.
        if (_labelCoroutine == null)
        {
            _labelCoroutine = StartCoroutine(C_InteractionLabelUpdate());
        }
    }

    public override void DoHide()
    {
        _showLabel = false;
        // While the loop runs, it fades out and turns the root off itself.
        if (_labelCoroutine == null)
        {
            _fadeOnTextDisplayRoot.SetActive(false);
        }
    }

    private IEnumerator C_InteractionLabelUpdate()
    {
        string inProgressLabel = _activeLabelText;
        float timer = 0.0f;
        // Starts opposite to the flag so that the first frame fires the show or hide action once.
        bool cachedShowLabel = !_showLabel;
        _fadeOnText.alignment = _overrideAlignment;
        _fadeOnText.text = _activeLabelText;
        Color fadeColor = _activeColor;

        while (true)
        {
            // timer holds fade-in progress, or the fade-out time left while it falls, kept within
            // 0 to _wordDisplayDuration. With the defaults a fully shown label has timer 0.2, so
            // fade-out starts at evalT 2. Lerp clamps that to full alpha, so the text stays opaque
            // for 0.1 s and then fades over the last 0.1 s.
            timer = Mathf.Clamp(timer, 0.0f, _wordDisplayDuration);
            // Showing the same text again during a fade-out lands here and fades back in from the
            // current timer.
            if (_showLabel && inProgressLabel == _activeLabelText)
            {
                timer += Time.deltaTime;
                float evalT = timer / _wordDisplayDuration;
                fadeColor.a = Mathf.Lerp(0.0f, _activeColor.a, evalT);
                _fadeOnText.color = fadeColor;
            }
            else
            {
                timer -= Time.deltaTime;
                float evalT = timer / _wordHideDuration;
                fadeColor.a = Mathf.Lerp(0.0f, _activeColor.a, evalT);
                _fadeOnText.color = fadeColor;
                if (timer <= 0.0f)
                {
                    //now do the swap
                    if (!_showLabel)
                    {
                        break;
                    }
                    else
                    {
                        // New text was requested: swap it in at zero alpha with the latest
                        // alignment, and the next frames fade it in.
                        inProgressLabel = _activeLabelText;
                        _fadeOnText.text = inProgressLabel;
                        fadeColor.a = 0.0f;
                        _fadeOnText.color = fadeColor;
                        _fadeOnText.alignment = _overrideAlignment;
                    }
                }
            }

            if (cachedShowLabel != _showLabel)
            {
                cachedShowLabel = _showLabel;

                if (_showLabel)
                {
                    if (_onShowAction != null)
                    {
                        _onShowAction.DoAction();
                    }
                }
                else if (!_showLabel)
                {
                    if (_onHideAction != null)
                    {
                        _onHideAction.DoAction();
                    }
                }
            }
            yield return 0;
        }

        // Clearing the reference lets a later DoShow start a new loop.
        _fadeOnText.text = "";
        _fadeOnTextDisplayRoot.SetActive(false);
        _labelCoroutine = null;
    }
}
