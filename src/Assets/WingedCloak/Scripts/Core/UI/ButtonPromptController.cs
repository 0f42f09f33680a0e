/*
 * Declares an empty abstract prompt controller base and an empty subclass.
 */
using UnityEngine;

namespace Norvonor.LPEngine.UI
{
	public abstract class BaseButtonPromptController : MonoBehaviour
	{
		
	}
	
	public class ButtonPromptController : BaseButtonPromptController
	{
		
	}
}
