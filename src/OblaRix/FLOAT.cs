/*
 * Keeps a float's four bytes in a scrambled array: the first and last bytes are swapped, and the
 * byte at ProtectValue.HIDDEN_IDX_FLOAT is moved out into hV, leaving
 * ProtectValue.HIDDEN_MASKVALUE in its place. Reading copies the array, runs the ref overload of
 * DataProcessing to undo the swap and put hV back, then rebuilds the float. Writing runs the
 * non-ref overload, which does the opposite on fresh bytes. Conversions and the ++ and --
 * operators all go through Value and a new instance.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using System;
using UnityEngine;
using WB_Json;
namespace OblaRix
{
    [System.Serializable]
    public struct FLOAT : IEquatable<FLOAT>, IFormattable
    {
        [SerializeField]
        private byte[] rD;
        [SerializeField]
        private byte hV;

        public FLOAT(float value)
        {
            this.rD = BitConverter.GetBytes(value);
            // The hidden byte is taken before the swap, so hV holds the byte from its original
            // position; the ref DataProcessing call then swaps the ends and writes hV back, only
            // for the mask on the next line to overwrite it.
            this.hV = this.rD[ProtectValue.HIDDEN_IDX_FLOAT];
            DataProcessing(ref rD);
            this.rD[ProtectValue.HIDDEN_IDX_FLOAT] = ProtectValue.HIDDEN_MASKVALUE;
        }
        public FLOAT(JSONNode json)
        {
            rD = new byte[4];
            for (int i = 0; i < rD.Length; i++)
            {
                rD[i] = (byte)json[0][i].AsInt;
            }
            hV = (byte)json[1].AsInt;
            // The JSON supplies the scrambled bytes under index 0 and the hidden byte under index
            // 1; the slot is re-masked whatever value the JSON held there.
            rD[ProtectValue.HIDDEN_IDX_FLOAT] = ProtectValue.HIDDEN_MASKVALUE;
        }

        public float Value
        {
            get
            {
                if (rD == null)
                {
                    return 0f;
                }

                // Works on a copy so rD keeps its scrambled form; decoding in place would leave
                // the real bytes in the field.
                byte[] data = new byte[rD.Length];
                for (int i = 0; i < data.Length; i++)
                {
                    data[i] = rD[i];
                }

                DataProcessing(ref data);

                if (!BitConverter.IsLittleEndian)
                {
                    Array.Reverse(data);
                }
                return BitConverter.ToSingle(data, 0);
            }
            set
            {
                DataProcessing(BitConverter.GetBytes(value));
            }
        }
        private void DataProcessing(ref byte[] _d)
        {
            byte first = _d[0];
            byte last = _d[_d.Length - 1];

            _d[_d.Length - 1] = first;
            _d[0] = last;

            _d[OblaRix.ProtectValue.HIDDEN_IDX_FLOAT] = hV;
        }
        /// <summary>
        /// Captures the end bytes before anything is overwritten and reads hV before masking; the
        /// array passed in becomes rD itself, which is why the setter hands over a fresh GetBytes
        /// result.
        /// </summary>
        private void DataProcessing(byte[] _d)
        {
            byte first = _d[0];
            byte last = _d[_d.Length - 1];

            hV = _d[OblaRix.ProtectValue.HIDDEN_IDX_FLOAT];
            rD = _d;

            rD[OblaRix.ProtectValue.HIDDEN_IDX_FLOAT] = ProtectValue.HIDDEN_MASKVALUE;

            rD[rD.Length - 1] = first;
            rD[0] = last;
        }

        public static implicit operator FLOAT(float value)
        {
            return new FLOAT(value);
        }
        public static implicit operator float(FLOAT value)
        {
            return value.Value;
        }
        public static implicit operator double(FLOAT value)
        {
            return value.Value;
        }
        public static implicit operator LONG(FLOAT value)
        {
            return new LONG((long)value.Value);
        }

        public static explicit operator FLOAT(INT value)
        {
            return new FLOAT(value.Value);
        }

        public static FLOAT operator ++(FLOAT input)
        {
            return new FLOAT(input.Value + 1);
        }
        public static FLOAT operator --(FLOAT input)
        {
            return new FLOAT(input.Value - 1);
        }

        public bool Equals(FLOAT other)
        {
            if (other.Value != Value)
            {
                return false;
            }
            return true;
        }

        public override string ToString()
        {
            if (rD == null)
            {
                return "0";
            }

            byte[] data = new byte[rD.Length];
            for (int i = 0; i < data.Length; i++)
            {
                data[i] = rD[i];
            }

            DataProcessing(ref data);

            return BitConverter.ToSingle(data, 0).ToString();
        }
        public string ToString(string format, IFormatProvider formatProvider)
        {
            if (rD == null)
            {
                return "0";
            }

            byte[] data = new byte[rD.Length];
            for (int i = 0; i < data.Length; i++)
            {
                data[i] = rD[i];
            }

            DataProcessing(ref data);

            return BitConverter.ToSingle(data, 0).ToString(format, formatProvider);
        }
    }
}
