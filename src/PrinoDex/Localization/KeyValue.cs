/*
 * Serializable pair of a key and a string value, kept in LocalizedData's list. The parameterless
 * constructor sets both to empty strings, and both can be edited through properties and the Unity
 * inspector.
 */
using UnityEngine;

namespace PrinoDex.Localization
{
	[System.Serializable]
	public class KeyValue
	{
		[SerializeField]
		private string key;

		[SerializeField]
		private string value;

		public KeyValue() { key = string.Empty; value = string.Empty; }
		public KeyValue(string key, string value)
		{
			this.key = key;
			this.value = value;
		}

		public string Value
		{
			get { return value; }
			set { this.value = value; }
		}

		public string Key
		{
			get { return key; }
			set { key = value; }
		}
	}
}
