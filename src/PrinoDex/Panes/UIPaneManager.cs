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

		public static void Show(string name, float delay)
		{
			GetPane(name).Show(delay);
		}

		public static void Hide(string name)
		{
			GetPane(name).Hide();
		}

		private static UIPane GetPane(string name)
		{
			return Object.FindObjectsOfType<UIPane>().First(p => p.name == name);
		}
	}
}
