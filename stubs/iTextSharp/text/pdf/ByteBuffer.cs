// Replacement for iTextSharp 5's iTextSharp.text.pdf.ByteBuffer: a growing byte buffer that is
// also the stream the stamper writes to.
using System;
using System.Globalization;
using System.IO;

namespace iTextSharp.text.pdf
{
    public class ByteBuffer : Stream
    {
        private byte[] buf = new byte[128];
        private int count;

        public ByteBuffer Append(char c)
        {
            return Append((byte)c);
        }

        public ByteBuffer Append(long i)
        {
            foreach (char c in i.ToString(CultureInfo.InvariantCulture)) Append(c);
            return this;
        }

        private ByteBuffer Append(byte b)
        {
            Write(new[] { b }, 0, 1);
            return this;
        }

        public byte[] Buffer
        {
            get { return buf; }
        }

        public int Size
        {
            get { return count; }
        }

        public override void Write(byte[] buffer, int offset, int len)
        {
            if (count + len > buf.Length)
                Array.Resize(ref buf, Math.Max(buf.Length * 2, count + len));
            Array.Copy(buffer, offset, buf, count, len);
            count += len;
        }

        public override bool CanRead => false;
        public override bool CanSeek => false;
        public override bool CanWrite => true;
        public override long Length => count;
        public override long Position { get => count; set => throw new NotSupportedException(); }
        public override void Flush() { }
        public override int Read(byte[] buffer, int offset, int len) => throw new NotSupportedException();
        public override long Seek(long offset, SeekOrigin origin) => throw new NotSupportedException();
        public override void SetLength(long value) => throw new NotSupportedException();
    }
}
