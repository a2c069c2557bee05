// Stand-in for the LZMA SDK: passes coder output to the caller's stream, counting it and reporting progress (leaves that stream open).
using System;
using System.IO;

namespace SevenZip
{
    internal class ProgressStream : Stream
    {
        const long ReportEvery = 1 << 16;
        readonly Stream _inner, _source;
        readonly ICodeProgress _progress;
        long _reported;

        public long Written { get; private set; }

        public ProgressStream(Stream inner, Stream source, ICodeProgress progress)
        {
            _inner = inner;
            _source = source;
            _progress = progress;
        }

        public void Report()
        {
            _reported = Written;
            // Input size comes from the source's Position, or -1 when it cannot seek; the LZMA
            // SDK's encoder instead reports the input bytes it has itself consumed.
            if (_progress != null) _progress.SetProgress(_source.CanSeek ? _source.Position : -1, Written);
        }

        public override void Write(byte[] buffer, int offset, int count)
        {
            _inner.Write(buffer, offset, count);
            Written += count;
            if (Written - _reported >= ReportEvery) Report();
        }

        public override bool CanRead { get { return false; } }
        public override bool CanSeek { get { return false; } }
        public override bool CanWrite { get { return true; } }
        public override long Length { get { return Written; } }
        public override long Position { get { return Written; } set { throw new NotSupportedException(); } }
        public override void Flush() { _inner.Flush(); }
        public override int Read(byte[] buffer, int offset, int count) { throw new NotSupportedException(); }
        public override long Seek(long offset, SeekOrigin origin) { throw new NotSupportedException(); }
        public override void SetLength(long value) { throw new NotSupportedException(); }
    }
}
