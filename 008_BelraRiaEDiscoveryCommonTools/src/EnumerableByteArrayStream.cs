/*
 * Turns a sequence of byte arrays into a forward-only, read-only stream in which each non-null
 * array appears as a 4-byte length prefix from BitConverter (machine byte order) followed by its
 * bytes. Read pulls arrays from the enumerator only until the buffer holds at least the requested
 * count or the sequence ends, then hands out bytes from the front of the buffer and trims them
 * off. Close cancels the shared token source and disposes the enumerator; Position only counts
 * bytes handed out.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Threading;

namespace BelraRia.EDiscovery.Common.Tools
{
    public class EnumerableByteArrayStream : Stream
    {
        /// <summary>
        /// Single pass over the source; it is advanced lazily by Read and never reset, so the
        /// stream cannot be rewound.
        /// </summary>
        private readonly IEnumerator<byte[]> sourceData;
        private readonly CancellationTokenSource cancellationTokenSource;
        /// <summary>
        /// Holds bytes already framed from the source but not yet returned to a caller, possibly
        /// spanning several arrays.
        /// </summary>
        private readonly IByteBuffer bufferedData = new ListByteBuffer();

        public EnumerableByteArrayStream(IEnumerable<byte[]> sourceData, CancellationTokenSource cancellationTokenSource)
        {
            Guard.NotNull(cancellationTokenSource, "Parameter 'cancellationTokenSource' must not be null");

            // A null source is read as an empty sequence, so the first Read returns 0.
            this.sourceData = (sourceData ?? Enumerable.Empty<byte[]>()).GetEnumerator();
            this.cancellationTokenSource = cancellationTokenSource;
        }

        public override bool CanRead { get { return true; } }

        public override bool CanSeek { get { return false; } }

        public override bool CanWrite { get { return false; } }

        public override long Position { get; set; }

        public CancellationTokenSource CancellationToken { get { return cancellationTokenSource; } }

        public override int Read(byte[] buffer, int offset, int count)
        {
            // Requesting 10 bytes with 7 buffered pulls one more array; an array of 3 bytes adds 4
            // + 3 = 7 bytes, giving 14, which ends the loop.
            while (count > bufferedData.Count)
            {
                if (!sourceData.MoveNext())
                {
                    break;
                }
                // A null array is skipped entirely and writes no length prefix, so it cannot be
                // told apart from a missing array.
                if (sourceData.Current != null)
                {
                    bufferedData.Append(BitConverter.GetBytes(sourceData.Current.Length));
                    bufferedData.Append(sourceData.Current);
                }
            }

            // Returns fewer bytes than requested only once the source is exhausted; 0 then marks
            // the end of the stream.
            int bytesToRead = Math.Min(count, bufferedData.Count);

            bufferedData.CopyTo(buffer, offset, bytesToRead);
            bufferedData.TrimFromStart(bytesToRead);
            // The setter is public but only overwrites this counter; it does not move within the
            // data.
            Position += bytesToRead;

            return bytesToRead;
        }

        public override void Close()
        {
            // Closing cancels the shared token source, which signals whoever produces the blocks,
            // and disposes the source enumerator, so an iterator's finally blocks run.
            cancellationTokenSource.Cancel();
            sourceData.Dispose();
            base.Close();
        }

        public override void Flush()
        {
        }

        public override long Seek(long offset, SeekOrigin origin)
        {
            throw new NotImplementedException();
        }

        public override void SetLength(long value)
        {
            throw new NotImplementedException();
        }

        public override void Write(byte[] buffer, int offset, int count)
        {
            throw new NotImplementedException();
        }

        public override long Length
        {
            get { throw new NotImplementedException(); }
        }

        /// <summary>
        /// Buffer kept as a list of bytes, pre-sized to 512; trimming from the front shifts all
        /// remaining bytes down.
        /// </summary>
        private class ListByteBuffer : IByteBuffer
        {
            private readonly List<byte> bufferedData = new List<byte>(512);

            public int Count
            {
                get { return bufferedData.Count; }
            }

            public void Append(byte[] bytes)
            {
                bufferedData.AddRange(bytes);
            }

            public void TrimFromStart(int count)
            {
                bufferedData.RemoveRange(0, count);
            }

            public void CopyTo(byte[] buffer, int offset, int count)
            {
                bufferedData.CopyTo(0, buffer, offset, count);
            }
        }

        private interface IByteBuffer
        {
            int Count { get; }
            void Append(byte[] bytes);
            void TrimFromStart(int count);
            void CopyTo(byte[] buffer, int offset, int count);
        }
    }
}
