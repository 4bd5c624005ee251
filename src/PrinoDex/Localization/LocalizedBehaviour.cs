/*
 * Base for components that refresh their content when Localization calls OnLanguageChanged; it
 * also runs in edit mode.
 */
using UnityEngine;

namespace PrinoDex.Localization
{
	[ExecuteInEditMode]
	public abstract class LocalizedBehaviour : MonoBehaviour
	{
		public abstract void OnLanguageChanged();
	}
}
