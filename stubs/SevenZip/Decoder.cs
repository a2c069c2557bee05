// Stand-in for the LZMA SDK: Decoder, hands raw LZMA streams to SharpCompress's decoder and reports progress as output is written.
using System.IO;

namespace SevenZip.Compression.LZMA
{
    public class Decoder
    {
        readonly SharpCompress.Compressors.LZMA.Decoder _decoder = new SharpCompress.Compressors.LZMA.Decoder();

        public void SetDecoderProperties(byte[] properties)
        {
            _decoder.SetDecoderProperties(properties);
        }

        public void Code(Stream inStream, Stream outStream, long inSize, long outSize, ICodeProgress progress)
        {
            var sink = new ProgressStream(outStream, inStream, progress);
            _decoder.Code(inStream, sink, inSize, outSize, null);
            sink.Flush();
            sink.Report();
        }
    }
}
