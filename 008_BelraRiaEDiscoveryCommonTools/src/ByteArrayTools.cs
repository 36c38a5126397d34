/*
 * Concatenates byte arrays into one new array, in the order the collection enumerates them.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace BelraRia.EDiscovery.Common.Tools
{
    public static class ByteArrayTools
    {
        public static byte[] CombineBytes(params byte[][] arrays)
        {
            return CombineBytes((ICollection<byte[]>)arrays);
        }

        public static byte[] CombineBytes(ICollection<byte[]> arrays)
        {
            // Sizing from the summed lengths lets each array be copied once at a running offset; a
            // null element throws here.
            var rv = new byte[arrays.Sum(a => a.Length)];
            int offset = 0;
            foreach (byte[] array in arrays)
            {
                Buffer.BlockCopy(array, 0, rv, offset, array.Length);
                offset += array.Length;
            }
            return rv;
        }
    }
}
