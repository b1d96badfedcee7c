/*
 * Wraps a long so that the bytes kept in memory differ from the plain value. Writing, through the
 * constructor, the implicit cast from long or the Value setter, takes the BitConverter bytes,
 * swaps the first and last byte, moves the byte at ProtectValue.HIDDEN_IDX_LONG into hV and puts
 * HIDDEN_MASKVALUE in its place. Reading copies rD, swaps back and restores that byte from hV, so
 * a read never changes rD. Casts, Equals, ++, -- and ToString all decode first.
 */
using UnityEngine;
using System;
using System.Text;
using System.Runtime.Versioning;

namespace OblaRix
{
    public class ProtectValue
    {
        /// <summary>
        /// Returned by ToString when rD is null, matching Value returning 0 for a default struct.
        /// </summary>
        public const string ZeroString = "0";

        public static byte HIDDEN_MASKVALUE = 1;
        public static byte HIDDEN_B = 127;
        public static byte HIDDEN_IDX_INT = 2;
        public static byte HIDDEN_IDX_LONG = 3;
        public static byte HIDDEN_IDX_FLOAT = 2;
    }

    //정수 데이터 해킹방지
    [System.Serializable]
    public struct LONG : IEquatable<LONG>, IFormattable
    {
        /// <summary>
        /// Both fields are serialized, so Unity stores the encoded bytes and the hidden byte, not
        /// the number.
        /// </summary>
        [SerializeField]
        byte[] rD;
        [SerializeField]
        byte hV;

        public LONG(long value)
        {
            rD = System.BitConverter.GetBytes(value);
            hV = rD[ProtectValue.HIDDEN_IDX_LONG];
            DataProcessing(ref rD);
            rD[ProtectValue.HIDDEN_IDX_LONG] = ProtectValue.HIDDEN_MASKVALUE;
        }

        /// <summary>
        /// Reads json[0] as eight bytes already in stored order and json[1] as the hidden byte, so
        /// nothing is swapped here.
        /// </summary>
        public LONG(WB_Json.JSONNode json)
        {
            rD = new byte[8];
            for (int i = 0; i < rD.Length; i++)
            {
                // The byte cast keeps only the low 8 bits, so 300 becomes 44.
                rD[i] = (byte)json[0][i].AsInt;
            }
            hV = (byte)json[1].AsInt;
            rD[ProtectValue.HIDDEN_IDX_LONG] = ProtectValue.HIDDEN_MASKVALUE;
        }

        #region 데이터 변환
        //읽기, 설정
        public long Value
        {
            get
            {
                if (rD == null)
                    return 0;

                byte[] tempd = new byte[rD.Length];
                for (int i = 0; i < tempd.Length; i++)
                {
                    tempd[i] = rD[i];
                }
                DataProcessing(ref tempd);

                if (!System.BitConverter.IsLittleEndian)
                {
                    Array.Reverse(tempd);
                }

                long value = System.BitConverter.ToInt64(tempd, 0);

                return value;
            }
            set
            {
                DataProcessing(System.BitConverter.GetBytes(value));
            }
        }

        //해킹방지 : 순서바꾸기+마스킹
        private void DataProcessing(ref byte[] _d)
        {
            // Decodes a copy in place. Swapping twice restores the order, and the hidden index
            // must be neither 0 nor the last index, or the swap and the restored byte would
            // overwrite each other.
            byte first = _d[0];
            byte last = _d[_d.Length - 1];

            _d[_d.Length - 1] = first;
            _d[0] = last;
            _d[ProtectValue.HIDDEN_IDX_LONG] = hV;
        }
        /// <summary>
        /// Encodes by taking the passed array as rD, so the caller must hand over an array it no
        /// longer uses; the setter passes a fresh one from GetBytes.
        /// </summary>
        private void DataProcessing(byte[] _d)
        {
            byte first = _d[0];
            byte last = _d[_d.Length - 1];

            hV = _d[ProtectValue.HIDDEN_IDX_LONG];
            rD = _d;
            rD[ProtectValue.HIDDEN_IDX_LONG] = ProtectValue.HIDDEN_MASKVALUE;

            rD[rD.Length - 1] = first;
            rD[0] = last;
        }
        #endregion
        #region 캐스팅
        public static implicit operator LONG(long value)
        {
            return new LONG(value);
        }

        public static implicit operator long(LONG value)
        {
            return value.Value;
        }

        /// <summary>
        /// Truncates to the low 32 bits, so 4294967297 becomes 1.
        /// </summary>
        public static implicit operator int(LONG value)
        {
            return (int)value.Value;
        }

        public static implicit operator FLOAT(LONG value)
        {
            return new FLOAT(value.Value);
        }

        public static explicit operator INT(LONG value)
        {
            return new INT((int)value.Value);
        }
        #endregion

        //증감연산
        public static LONG operator ++(LONG input)
        {
            return new LONG(input.Value + 1);
        }

        public static LONG operator --(LONG input)
        {
            return new LONG(input.Value - 1);
        }

        #region 기타
        /// <summary>
        /// Compares decoded values, so two LONGs holding the same number are equal.
        /// </summary>
        public bool Equals(LONG other)
        {
            if (other.Value != Value) return false;
            return true;
        }

        public override string ToString()
        {
            if (rD == null)
                return ProtectValue.ZeroString;

            byte[] tempd = new byte[rD.Length];
            for (int i = 0; i < tempd.Length; i++)
            {
                tempd[i] = rD[i];
            }
            DataProcessing(ref tempd);

            return System.BitConverter.ToInt64(tempd, 0).ToString();
        }

        public string ToString(string format, IFormatProvider formatProvider)
        {
            if (rD == null)
                return ProtectValue.ZeroString;

            byte[] tempd = new byte[rD.Length];
            for (int i = 0; i < tempd.Length; i++)
            {
                tempd[i] = rD[i];
            }
            DataProcessing(ref tempd);

            return System.BitConverter.ToInt64(tempd, 0).ToString(format, formatProvider);
        }
        #endregion

    }


}
