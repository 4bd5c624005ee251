// Stand-in for the Anti-Cheat Toolkit's obscured types: a small working replacement. Values are kept
// XOR-scrambled with a random key per value; ObscuredPrefs keeps a plain file under
// Application.persistentDataPath.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using UnityEngine;

namespace CodeStage.AntiCheat.ObscuredTypes
{
    public struct ObscuredInt : IEquatable<ObscuredInt>
    {
        private int key;
        private int hidden;

        private ObscuredInt(int value)
        {
            key = System.Random.Shared.Next(1, int.MaxValue);
            hidden = value ^ key;
        }

        private int Value { get { return hidden ^ key; } }

        public static implicit operator ObscuredInt(int value)
        {
            return new ObscuredInt(value);
        }

        public static implicit operator int(ObscuredInt value)
        {
            return value.Value;
        }

        public static ObscuredInt operator ++(ObscuredInt value)
        {
            return new ObscuredInt(value.Value + 1);
        }

        public static ObscuredInt operator --(ObscuredInt value)
        {
            return new ObscuredInt(value.Value - 1);
        }

        public static bool operator ==(ObscuredInt a, ObscuredInt b)
        {
            return a.Value == b.Value;
        }

        public static bool operator !=(ObscuredInt a, ObscuredInt b)
        {
            return a.Value != b.Value;
        }

        public bool Equals(ObscuredInt other)
        {
            return Value == other.Value;
        }

        public override bool Equals(object obj)
        {
            return obj is ObscuredInt other && Equals(other);
        }

        public override int GetHashCode()
        {
            return Value.GetHashCode();
        }

        public override string ToString()
        {
            return Value.ToString();
        }

        public string ToString(string format)
        {
            return Value.ToString(format);
        }
    }

    public struct ObscuredBool : IEquatable<ObscuredBool>
    {
        // The default struct (key 0, hidden 0) reads as false.
        private int key;
        private int hidden;

        private ObscuredBool(bool value)
        {
            key = System.Random.Shared.Next(1, int.MaxValue);
            hidden = (value ? 1 : 0) ^ key;
        }

        private bool Value { get { return (hidden ^ key) != 0; } }

        public static implicit operator ObscuredBool(bool value)
        {
            return new ObscuredBool(value);
        }

        public static implicit operator bool(ObscuredBool value)
        {
            return value.Value;
        }

        public static bool operator ==(ObscuredBool a, ObscuredBool b)
        {
            return a.Value == b.Value;
        }

        public static bool operator !=(ObscuredBool a, ObscuredBool b)
        {
            return a.Value != b.Value;
        }

        public bool Equals(ObscuredBool other)
        {
            return Value == other.Value;
        }

        public override bool Equals(object obj)
        {
            return obj is ObscuredBool other && Equals(other);
        }

        public override int GetHashCode()
        {
            return Value.GetHashCode();
        }

        public override string ToString()
        {
            return Value.ToString();
        }
    }

    public static class ObscuredPrefs
    {
        private const string FileName = "ObscuredPrefs.txt";

        private static readonly Dictionary<string, int> values = new Dictionary<string, int>();
        private static string loadedFrom;

        public static int GetInt(string key, int defaultValue)
        {
            Load();
            return values.TryGetValue(key, out int value) ? value : defaultValue;
        }

        public static bool GetBool(string key, bool defaultValue)
        {
            return GetInt(key, defaultValue ? 1 : 0) != 0;
        }

        public static void SetInt(string key, int value)
        {
            Load();
            values[key] = value;
        }

        public static void SetBool(string key, bool value)
        {
            SetInt(key, value ? 1 : 0);
        }

        public static void DeleteAll()
        {
            Load();
            values.Clear();
        }

        // One "key=value" line per entry.
        public static void Save()
        {
            Load();
            Directory.CreateDirectory(loadedFrom);
            List<string> lines = new List<string>();
            foreach (KeyValuePair<string, int> entry in values)
            {
                lines.Add(entry.Key + "=" + entry.Value.ToString(CultureInfo.InvariantCulture));
            }
            File.WriteAllLines(Path.Combine(loadedFrom, FileName), lines);
        }

        // Reads the file again whenever Application.persistentDataPath has changed since the last read.
        private static void Load()
        {
            string folder = Application.persistentDataPath;
            if (loadedFrom == folder)
            {
                return;
            }
            loadedFrom = folder;
            values.Clear();
            string path = Path.Combine(folder, FileName);
            if (!File.Exists(path))
            {
                return;
            }
            foreach (string line in File.ReadAllLines(path))
            {
                int split = line.LastIndexOf('=');
                if (split > 0 && int.TryParse(line.Substring(split + 1), NumberStyles.Integer, CultureInfo.InvariantCulture, out int value))
                {
                    values[line.Substring(0, split)] = value;
                }
            }
        }
    }
}
