// GENERATED SKELETON (LZMA SDK (SevenZip.Compression.LZMA)) -- to be replaced
using System;
using System.Collections;
using System.Collections.Generic;
namespace SevenZip.Compression.LZMA
{
    public partial class Encoder
    {
        public Encoder() { }
        public virtual void Code(System.IO.Stream inStream, System.IO.Stream outStream, long inSize, long outSize, SevenZip.ICodeProgress progress) { }
        public virtual void WriteCoderProperties(System.IO.Stream outStream) { }
    }
}

