/*
 * Stores a bool as a random int, so the raw field never holds a fixed 0 or 1. True becomes a value
 * below ProtectValue.HIDDEN_B and false a value from HIDDEN_B up to 254, and reading compares
 * against that threshold. Implicit conversions let it stand in for bool.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using System;
using UnityEngine;
using WB_Json;
namespace OblaRix
{
    [System.Serializable]
    public struct BOOL : IEquatable<BOOL>
    {
        [SerializeField]
        private int rD;

        public BOOL(bool value)
        {
            this.rD = value ? UnityEngine.Random.Range(0, OblaRix.ProtectValue.HIDDEN_B) : UnityEngine.Random.Range(OblaRix.ProtectValue.HIDDEN_B, 255);
        }
        public BOOL(JSONNode json)
        {
            // Takes the stored int as is, so the JSON must hold an already encoded value, not a
            // plain true or false.
            rD = json[0].AsInt;
        }

        public bool Value
        {
            get { return rD < ProtectValue.HIDDEN_B; }
            set { this.rD = value ? UnityEngine.Random.Range(0, OblaRix.ProtectValue.HIDDEN_B) : UnityEngine.Random.Range(OblaRix.ProtectValue.HIDDEN_B, 255); }
        }

        public static implicit operator BOOL(bool value)
        {
            return new BOOL(value);
        }
        public static implicit operator bool(BOOL value)
        {
            return value.Value;
        }

        public bool Equals(BOOL other)
        {
            if (other.Value != Value)
            {
                return false;
            }
            return true;
        }

        public override string ToString()
        {
            return Value.ToString();
        }
    }
}
