// Stand-in for the LZMA SDK: Encoder, raw LZMA compression through SharpCompress's LzmaStream.
using System.IO;
using SharpCompress.Compressors.LZMA;

namespace SevenZip.Compression.LZMA
{
    public class Encoder
    {
        readonly LzmaEncoderProperties _props = LzmaEncoderProperties.Default;

        // Writes the 5 property bytes (lc/lp/pb and dictionary size) the decoder needs.
        public void WriteCoderProperties(Stream outStream)
        {
            using (var probe = new LzmaStream(_props, false, new MemoryStream()))
            {
                byte[] p = probe.Properties;
                outStream.Write(p, 0, p.Length);
            }
        }

        public void Code(Stream inStream, Stream outStream, long inSize, long outSize, ICodeProgress progress)
        {
            var sink = new ProgressStream(outStream, inStream, progress);
            using (var lzma = new LzmaStream(_props, false, sink))
            {
                inStream.CopyTo(lzma);
            }
            sink.Flush();
            sink.Report();
        }
    }
}
