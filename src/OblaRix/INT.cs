/*
 * Keeps an int in a serializable Unity struct so its stored bytes never hold the plain value: the
 * first and last bytes are swapped, and the byte at ProtectValue.HIDDEN_IDX_INT is moved into hV
 * and replaced in the array by ProtectValue.HIDDEN_MASKVALUE. The two DataProcessing overloads do
 * this work: the ref overload rebuilds readable bytes, and the other encodes fresh bytes into the
 * fields. Readers decode on every call and writers build new encoded state, so rD and hV must
 * always change together.
 */
using System;
using System.Text;
using UnityEngine;

namespace OblaRix
{
    [Serializable]
	public struct INT : IEquatable<INT>, IFormattable
	{
		/// <summary>
		/// Encoded bytes. This is null in a default struct, which every reader treats as 0.
		/// </summary>
		[SerializeField]
		private byte[]	rD;
        /// <summary>
        /// The real byte from the hidden slot. Decoding is only right when it comes from the same
        /// encoding as rD.
        /// </summary>
        [SerializeField]
        private byte	hV;

        public INT(int value)
		{
			// hV is read before the swap, so it is the value's own byte at the hidden index. The
			// slot is masked only after the swap.
			rD = BitConverter.GetBytes (value);

            hV = this.rD [ProtectValue.HIDDEN_IDX_INT];

            this.DataProcessing (ref this.rD);

            rD [ProtectValue.HIDDEN_IDX_INT] = ProtectValue.HIDDEN_MASKVALUE;
        }

        public INT(WB_Json.JSONNode json)
        {
            // Expects json[0] to hold the four stored, already encoded bytes and json[1] the
            // hidden byte. Each is cast to byte, so values above 255 keep only their low eight
            // bits.
            this.rD = new byte[4];
            for (int i = 0; i < rD.Length; i++)
            {
                this.rD[i]  	= (byte)(json[0][i].AsInt);
            }
            this.hV 	= (byte)(json[1].AsInt);
            rD [ProtectValue.HIDDEN_IDX_INT] = ProtectValue.HIDDEN_MASKVALUE;
        }

		public int Value
		{
			get
			{
                if (this.rD == null)
                {
                    return 0;
                }

                // Decodes a copy so that rD stays encoded.
                byte[] _d = new byte[this.rD.Length];

                for (int i = 0; i < _d.Length; ++i)
                {
                    _d [i] = this.rD [i];
                }
                this.DataProcessing (ref _d);
				if (!BitConverter.IsLittleEndian)
				{
					Array.Reverse (_d);
				}

				return BitConverter.ToInt32 (_d, 0);
			}
			set
			{
				// Encodes into this instance only. Because INT is a struct, setting Value on a
				// copy leaves the original unchanged.
				DataProcessing (BitConverter.GetBytes (value));
			}
		}

        /// <summary>
        /// Undoes the encoding in place by swapping the end bytes back and refilling the hidden
        /// slot from hV. For example, on a little-endian machine with a middle hidden slot, 1 is
        /// stored as 00, mask, 00, 01 and decodes back to 01 00 00 00.
        /// </summary>
        private void DataProcessing(ref byte[] _d)
        {
            byte first = _d [0];
            byte last = _d [_d.Length - 1];

            _d [_d.Length - 1] = first;
            _d [0] = last;

            _d [ProtectValue.HIDDEN_IDX_INT] = hV;
        }

        /// <summary>
        /// Takes the array itself as the new rD, so callers must not reuse it. hV is read before
        /// the mask overwrites its slot.
        /// </summary>
        private void DataProcessing(byte[] _d)
        {
            byte first = _d [0];
            byte last = _d [_d.Length - 1];
            this.hV = _d [ProtectValue.HIDDEN_IDX_INT];

            this.rD = _d;

            this.rD [ProtectValue.HIDDEN_IDX_INT] = ProtectValue.HIDDEN_MASKVALUE;

            this.rD [this.rD.Length - 1] = first;
            this.rD [0] = last;
        }

        public static implicit operator INT(int value)
        {
            INT output = new INT(value);

            return output;
        }

        public static implicit operator long(INT value)
        {
            return value.Value;
        }

        public static implicit operator int(INT value)
        {
            return value.Value;
        }

        public static implicit operator FLOAT(INT value)
        {
            return new FLOAT ((float)value.Value);
        }

        public static explicit operator LONG(INT value)
        {
            long v = value.Value;
            return new LONG (v);
        }

        public static INT operator++(INT input)
        {
            // Decodes, adds one and re-encodes. In the default unchecked context int.MaxValue
            // wraps to int.MinValue.
            return new INT (input.Value + 1);
        }

        public static INT operator--(INT input)
        {
            return new INT (input.Value - 1);
        }

        public bool Equals(INT other)
        {
            // Compares decoded numbers, not stored bytes.
            if( other.Value != this.Value )
            {
                return false;
            }

            return true;
        }

        public override string ToString()
        {
            if (this.rD == null)
            {
                return "0";
            }

            byte[] _d = new byte[this.rD.Length ];
            for (int i = 0; i < _d.Length ; ++i)
            {
                _d [i] = this.rD [i];
            }
            this.DataProcessing (ref _d);

            return BitConverter.ToInt32 (_d, 0).ToString ();
        }

        public string ToString(string format, IFormatProvider formatProvider)
        {
            if (this.rD == null)
            {
                return "0";
            }

            byte[] _d = new byte[this.rD.Length ];
            for (int i = 0; i < _d.Length ; ++i)
            {
                _d [i] = this.rD [i];
            }

            // Decodes as in ToString() and hands format and provider to int formatting.
            this.DataProcessing (ref _d );

            return BitConverter.ToInt32 (_d, 0).ToString (format, formatProvider);
        }
    }
}
