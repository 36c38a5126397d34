using System;
using System.Collections.Generic;

namespace BelraRia.EDiscovery.Common.Tools
{
    /// <remarks>
    /// Comparer for BitConvertered values.  Order is against powerset order:
    /// e.g. 001,002,003,101,102,103,137,201,202,203
    /// </remarks>
    public class NaturalOrderByteArrayComparer : IComparer<byte[]>
    {
        private static NaturalOrderByteArrayComparer instance = new NaturalOrderByteArrayComparer();
        public static NaturalOrderByteArrayComparer Instance { get { return instance; } }

        /// <summary>
        /// Null sorts before any array. Bytes compare as unsigned values, first difference wins.
        /// </summary>
        public int Compare(byte[] x, byte[] y)
        {
            if (x == null && y == null)
            {
                return 0;
            }

            if (x == null)
            {
                return -1;
            }

            if (y == null)
            {
                return 1;
            }

            int count = Math.Min(x.Length, y.Length);
            for (var i = 0; i < count; i++)
            {
                byte xbyte = x[i];
                byte ybyte = y[i];
                int c = Comparer<byte>.Default.Compare(xbyte, ybyte);
                if (c != 0)
                {
                    return c;
                }
            }

            if (x.Length == y.Length)
            {
                // same, so x is not less than y
                return 0;
            }

            // Equal up to the shorter length, so the shorter array sorts first: {1,2} comes before
            // {1,2,0}. Length decides only after every shared byte matches, so {2} still comes
            // after {1,255}.
            if (x.Length >= y.Length)
            {
                // then y is before x, so we return 1 for testing 'isless'
                return 1;
            }

            return -1;
        }
    }
}
