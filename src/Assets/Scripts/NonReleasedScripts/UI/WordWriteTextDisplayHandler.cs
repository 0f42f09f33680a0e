using System;
using System.Text;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using Norvonor.LPEngine.Interactables;
using Norvonor.LPEngine.Utilities;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Serialization;

namespace Norvonor.LPEngine.UI
{
	/// <summary>
	/// Using the interaction prompt UI elements, prints the associated prompt text 
	/// word by word to the UI elements. Since the UI elements are overlayed and bottom 
	/// aligned, this effect should be from left to right.
	/// </summary>
	public class WordWriteTextDisplayHandler : BaseTextDisplayHandler
	{
		/// <summary>
		/// String constant identifer for THIS display handler.
		/// </summary>
		public const string KEY = "WordWriteOn";
		
		/// <summary>
		/// The word display speed, or how fast each word prints.
		/// </summary>
		[SerializeField] float _wordDisplaySpeed = 0.2f;

		/// <summary>
		/// The interaction UI root.
		/// </summary>
		[SerializeField] GameObject _interactionUiRoot;

		/// <summary>
		/// The interaction text.
		/// </summary>
		[SerializeField] TextMeshProUGUI _interactionText;

		// The default alignment of the interaction text.
		private TextAlignmentOptions _defaultAlignment;

		// Show the label?
		private bool _showLabel = false;

		// The active label text.
		private string _activeLabelText = null;

		// The running coroutine, if any.
		private Coroutine _labelCoroutine = null;

		/// <inheritdoc />
		public override string Key => KEY;

		/// <inheritdoc />
		public override void Init()
		{
			// This is the baseline that DoShow restores, so Init must run before the first DoShow.
			_defaultAlignment = _interactionText.alignment;
		}

		private void OnDisable()
		{
			// Deactivating the object stops its coroutines. Clearing the handle lets the next
			// DoShow start a fresh one instead of being blocked by a stale reference.
			_labelCoroutine = null;
		}

		/// <inheritdoc />
		public override void SetColor(Color color)
		{
			_interactionText.color = color;
		}

		/// <inheritdoc />
		public override bool IsShowing => _showLabel;

		/// <inheritdoc />
		public override void DoShow(string text, ITextDisplayHandlerArgsProvider argsProvider)
		{
			// The default is restored on every call so an earlier override does not carry over.
			_interactionText.alignment = _defaultAlignment;
			if (argsProvider != null)
			{
				if (argsProvider is WordWriteOnAlignmentArgs alignmentArgsProvider)
				{
					_interactionText.alignment = alignmentArgsProvider.Alignment;
				}
			}
			
			_interactionUiRoot.gameObject.SetActive(true);
			_interactionText.text = "";
			_activeLabelText = text;
			_showLabel = true;
			// Only one coroutine runs. A DoShow during a reveal just replaces _activeLabelText,
			// and the loop restarts from the first word.
			if (_labelCoroutine == null)
			{
				_labelCoroutine = StartCoroutine(C_InteractionLabelUpdate());
			}
		}

		/// <inheritdoc />
		public override void DoHide()
		{
			_interactionUiRoot.gameObject.SetActive(false);
			_interactionText.text = "";
			// With _showLabel false, the coroutine leaves its loop on its next frame and clears
			// the text and handle itself.
			_showLabel = false;
		}

		/// <summary>
		/// Main update coroutine for updating the interaciton label per a predefined configuration.
		/// </summary>
		/// <returns>IEnumerator for the coroutine</returns>
		private IEnumerator C_InteractionLabelUpdate()
		{
			// The whole label is first laid out fully transparent.
			_interactionText.text = TagHidden(_activeLabelText);
			var inProgressLabel = _activeLabelText;
			// The timer starts full, so the first word appears on the first frame.
			var timer = _wordDisplaySpeed;
			var wordIndex = 0;
			// Splitting on single spaces and rejoining with single spaces keeps runs of spaces as
			// they were.
			var labelParts = _activeLabelText.Split(' ');
			
			while (_showLabel)
			{
				// Test for change
				if (inProgressLabel != _activeLabelText)
				{
					inProgressLabel = _activeLabelText;
					labelParts = _activeLabelText.Split(' ');
					wordIndex = 0;
					timer = _wordDisplaySpeed;
				}

				// Only do loop if not finished
				if (wordIndex > labelParts.Length)
				{
					// When the reveal is done the loop keeps yielding rather than exiting, so a
					// later text change can restart it.
					yield return 0;
				}
				else
				{
					// Only update per second
					timer += Time.deltaTime;
					if (timer >= _wordDisplaySpeed)
					{
						timer = 0;

						// Write word by word
						var builder = new StringBuilder();
						for (var c = 0; c < labelParts.Length; c++)
						{
							// Words up to and including wordIndex are visible. For example, "Open
							// the door" with wordIndex 1 gives "Open the" followed by the hidden
							// "door".
							var inText = c <= wordIndex ? labelParts[c] : TagHidden(labelParts[c]);

							builder.Append(inText);
							if (c < labelParts.Length - 1)
							{
								builder.Append(" ");
							}
						}
						_interactionText.text = builder.ToString();
		
						// Go to next word
						wordIndex++;
					}

					// Wait till next frame
					yield return 0;
				}
			}

			_interactionText.text = "";
			_labelCoroutine = null;
		}

		/// <summary>
		/// Adds hidden text tags to the in string.
		/// </summary>
		/// <param name="inString">The string to add tag around.</param>
		/// <returns>The tagged string.</returns>
		private string TagHidden(string inString) => $"<alpha=#00>{inString}</color>";
	}
}
