using System.Collections;
using System.Linq;
using UnityEngine;

namespace PrinoDex.Panes
{
	/// <summary>
	/// Shows and hides the active pane whose object has the given name.
	/// </summary>
	public static class UIPaneManager
	{
		public static void Show(string name)
		{
			GetPane(name).Show();
		}

		/// <summary>
		/// The pane waits on its own object, so the delay runs on the frame clock.
		/// </summary>
		public static void Show(string name, float delay)
		{
			UIPane pane = GetPane(name);
			pane.StartCoroutine(ShowAfter(pane, delay));
		}

		public static void Hide(string name)
		{
			GetPane(name).Hide();
		}

		private static UIPane GetPane(string name)
		{
			return Object.FindObjectsOfType<UIPane>().First(p => p.name == name);
		}

		private static IEnumerator ShowAfter(UIPane pane, float delay)
		{
			yield return new WaitForSeconds(delay);
			pane.Show();
		}
	}
}
