// Replacement for CodeStage Anti-Cheat's obscured types: values are kept XOR-ed with a key in memory beside a decoy
// copy; reading a value whose decoy was changed behind its back tells ObscuredCheatingDetector.
using System;
using System.Security.Cryptography;
using System.Text;
using CodeStage.AntiCheat.Detectors;
using UnityEngine;

namespace CodeStage.AntiCheat.ObscuredTypes
{
    internal static class Keys
    {
        private static readonly System.Random rng = new System.Random();
        public static long Next() { return ((long)rng.Next() << 32) | (uint)rng.Next(); }
    }

    /// <summary>
    /// Unlike the library's obscured types, these offer only conversions, increment, decrement,
    /// equality and formatting, with no members to encrypt or decrypt raw values or to give a value
    /// a new key.
    /// </summary>
    [Serializable]
    public struct ObscuredLong : IEquatable<ObscuredLong>, IFormattable
    {
        private long hidden, key, decoy;
        private ObscuredLong(long value) { key = Keys.Next(); hidden = value ^ key; decoy = value; }
        private long Value
        {
            get
            {
                long v = hidden ^ key;
                if (v != decoy) ObscuredCheatingDetector.Detected();
                return v;
            }
        }
        public static implicit operator ObscuredLong(long value) { return new ObscuredLong(value); }
        public static implicit operator long(ObscuredLong value) { return value.Value; }
        public static ObscuredLong operator ++(ObscuredLong v) { return new ObscuredLong(v.Value + 1); }
        public static ObscuredLong operator --(ObscuredLong v) { return new ObscuredLong(v.Value - 1); }
        public bool Equals(ObscuredLong other) { return Value == other.Value; }
        public override bool Equals(object obj) { return obj is ObscuredLong o && Equals(o); }
        public override int GetHashCode() { return Value.GetHashCode(); }
        public override string ToString() { return Value.ToString(); }
        public string ToString(string format) { return Value.ToString(format); }
        public string ToString(string format, IFormatProvider provider) { return Value.ToString(format, provider); }
    }

    [Serializable]
    public struct ObscuredInt : IEquatable<ObscuredInt>, IFormattable
    {
        private int hidden, key, decoy;
        private ObscuredInt(int value) { key = (int)Keys.Next(); hidden = value ^ key; decoy = value; }
        private int Value
        {
            get
            {
                int v = hidden ^ key;
                if (v != decoy) ObscuredCheatingDetector.Detected();
                return v;
            }
        }
        public static implicit operator ObscuredInt(int value) { return new ObscuredInt(value); }
        public static implicit operator int(ObscuredInt value) { return value.Value; }
        public static ObscuredInt operator ++(ObscuredInt v) { return new ObscuredInt(v.Value + 1); }
        public static ObscuredInt operator --(ObscuredInt v) { return new ObscuredInt(v.Value - 1); }
        public bool Equals(ObscuredInt other) { return Value == other.Value; }
        public override bool Equals(object obj) { return obj is ObscuredInt o && Equals(o); }
        public override int GetHashCode() { return Value.GetHashCode(); }
        public override string ToString() { return Value.ToString(); }
        public string ToString(string format) { return Value.ToString(format); }
        public string ToString(string format, IFormatProvider provider) { return Value.ToString(format, provider); }
    }

    /// <summary>
    /// Unlike the library's ObscuredFloat, this one has no ++ or -- operators.
    /// </summary>
    [Serializable]
    public struct ObscuredFloat : IEquatable<ObscuredFloat>, IFormattable
    {
        private int hidden, key;
        private float decoy;
        private ObscuredFloat(float value) { key = (int)Keys.Next(); hidden = BitConverter.SingleToInt32Bits(value) ^ key; decoy = value; }
        private float Value
        {
            get
            {
                float v = BitConverter.Int32BitsToSingle(hidden ^ key);
                // A float read is flagged on any bit difference from the decoy, whereas the
                // library allows a small tolerance (ObscuredCheatingDetector.floatEpsilon) before
                // it reports.
                if (BitConverter.SingleToInt32Bits(v) != BitConverter.SingleToInt32Bits(decoy)) ObscuredCheatingDetector.Detected();
                return v;
            }
        }
        public static implicit operator ObscuredFloat(float value) { return new ObscuredFloat(value); }
        public static implicit operator float(ObscuredFloat value) { return value.Value; }
        public bool Equals(ObscuredFloat other) { return Value.Equals(other.Value); }
        public override bool Equals(object obj) { return obj is ObscuredFloat o && Equals(o); }
        public override int GetHashCode() { return Value.GetHashCode(); }
        public override string ToString() { return Value.ToString(); }
        public string ToString(string format) { return Value.ToString(format); }
        public string ToString(string format, IFormatProvider provider) { return Value.ToString(format, provider); }
    }

    [Serializable]
    public struct ObscuredBool : IEquatable<ObscuredBool>
    {
        private int hidden, key;
        private bool decoy;
        private ObscuredBool(bool value) { key = (int)Keys.Next() | 1; hidden = (value ? 1 : 0) ^ key; decoy = value; }
        private bool Value
        {
            get
            {
                bool v = ((hidden ^ key) & 1) == 1;
                if (v != decoy) ObscuredCheatingDetector.Detected();
                return v;
            }
        }
        public static implicit operator ObscuredBool(bool value) { return new ObscuredBool(value); }
        public static implicit operator bool(ObscuredBool value) { return value.Value; }
        public bool Equals(ObscuredBool other) { return Value == other.Value; }
        public override bool Equals(object obj) { return obj is ObscuredBool o && Equals(o); }
        public override int GetHashCode() { return Value.GetHashCode(); }
        public override string ToString() { return Value.ToString(); }
    }

    /// <summary>Stores strings in PlayerPrefs, scrambled and with a check; a value that fails it raises onAlterationDetected.</summary>
    public static class ObscuredPrefs
    {
        /// <summary>
        /// Only strings are handled here, while the library's ObscuredPrefs also stores ints,
        /// floats, bools and other types and scrambles the key names too; here each value sits
        /// under the plain key, so PlayerPrefs.HasKey sees it.
        /// </summary>
        public static Action onAlterationDetected;
        private static readonly byte[] Pad = Encoding.UTF8.GetBytes("ObscuredPrefs stand-in");

        private static string Check(string key, byte[] data)
        {
            using (var sha = SHA256.Create())
                return Convert.ToHexString(sha.ComputeHash(Encoding.UTF8.GetBytes(key).Concat(data))).Substring(0, 16);
        }

        private static byte[] Xor(byte[] data)
        {
            var r = new byte[data.Length];
            for (int i = 0; i < data.Length; i++) r[i] = (byte)(data[i] ^ Pad[i % Pad.Length]);
            return r;
        }

        public static bool HasKey(string key) { return PlayerPrefs.HasKey(key); }
        public static void DeleteKey(string key) { PlayerPrefs.DeleteKey(key); }
        public static void DeleteAll() { PlayerPrefs.DeleteAll(); }
        public static void Save() { PlayerPrefs.Save(); }

        public static void SetString(string key, string value)
        {
            byte[] plain = Encoding.UTF8.GetBytes(value ?? "");
            PlayerPrefs.SetString(key, Convert.ToBase64String(Xor(plain)) + ":" + Check(key, plain));
        }

        public static string GetString(string key) { return GetString(key, ""); }
        public static string GetString(string key, string defaultValue)
        {
            if (!PlayerPrefs.HasKey(key)) return defaultValue;
            string stored = PlayerPrefs.GetString(key);
            int sep = stored.LastIndexOf(':');
            byte[] plain;
            try { plain = Xor(Convert.FromBase64String(stored.Substring(0, Math.Max(sep, 0)))); }
            catch (FormatException) { plain = null; }
            if (plain == null || sep < 0 || stored.Substring(sep + 1) != Check(key, plain))
            {
                onAlterationDetected?.Invoke();
                return plain == null ? defaultValue : Encoding.UTF8.GetString(plain);
            }
            return Encoding.UTF8.GetString(plain);
        }
    }

    internal static class ByteExt
    {
        public static byte[] Concat(this byte[] a, byte[] b)
        {
            var r = new byte[a.Length + b.Length];
            a.CopyTo(r, 0); b.CopyTo(r, a.Length);
            return r;
        }
    }
}

namespace CodeStage.AntiCheat.Detectors
{
    /// <summary>Calls its callback once when an obscured value is found changed behind its back.</summary>
    public static class ObscuredCheatingDetector
    {
        private static Action callback;
        public static void StartDetection(Action onDetected) { callback = onDetected; }

        internal static void Detected()
        {
            var c = callback;
            callback = null;
            c?.Invoke();
        }
    }
}
