/*
 * Stores one named group of localized strings as a ScriptableObject: a subKey and an ordered list
 * of KeyValue entries. FindKeyIndex searches the list in order, and every lookup and edit method
 * goes through it. When the key is absent, these methods do nothing, or return an empty string or
 * null.
 */
using System.Collections.Generic;
using UnityEngine;

namespace PrinoDex.Localization
{
	[System.Serializable]
	public class LocalizedData : ScriptableObject
	{
		[SerializeField]
		private string subKey;

		[SerializeField]
		private List<KeyValue> keyValues = new List<KeyValue>();

		public string SubKey
		{
			get { return subKey; }
			set { subKey = value; }
		}

		public List<KeyValue> KeyValues
		{
			get { return keyValues; }
		}

		public void AddKeyValue(string key, string value)
		{
			// There is no duplicate check: a repeated key is added again, and lookups then find
			// only the first entry.
			keyValues.Add(new KeyValue(key, value));
		}

		public void SetKey(string key, string newKey)
		{
			ChangeKey(key, newKey);
		}

		public void ChangeKey(string key, string newKey)
		{
			int key_index = FindKeyIndex(key);

			if(key_index < 0)
			{
				return;
			}

			// Replaces the entry with a new KeyValue instead of changing its Key in place; the
			// value and the list position are kept.
			keyValues[key_index] = new KeyValue(newKey, keyValues[key_index].Value);
		}

		public void SetValue(string key, string newValue)
		{
			ChangeValue(key, newValue);
		}

		public void ChangeValue(string key, string newValue)
		{
			int key_index = FindKeyIndex(key);

			if(key_index < 0)
			{
				return;
			}

			keyValues[key_index].Value = newValue;
		}

		public string GetStringValue(string key)
		{
			int key_index = FindKeyIndex(key);

			if(key_index < 0)
			{
				return string.Empty;
			}

			return keyValues[key_index].Value;
		}

		public KeyValue GetKeyValue(string key)
		{
			int key_index = FindKeyIndex(key);

			if(key_index < 0)
			{
				return null;
			}

			return keyValues[key_index];
		}

		public void RemoveKeyValue(string key)
		{
			int key_index = FindKeyIndex(key);

			if(key_index < 0)
			{
				return;
			}

			keyValues.RemoveAt(key_index);
		}

		public int FindKeyIndex(string key)
		{
			for(int i = 0; i < keyValues.Count; i++)
			{
				// Exact, case-sensitive comparison; the first match wins.
				if(key == keyValues[i].Key)
				{
					return i;
				}
			}

			return -1;
		}

		public bool ContainsKey(string key)
		{
			return FindKeyIndex(key) >= 0;
		}
	}

}
