// GENERATED SKELETON (game LZMA progress callback) -- to be replaced
using System;
using System.Collections;
using System.Collections.Generic;
public partial class CodeProgress : SevenZip.ICodeProgress
{
    public CodeProgress(Action<long, long> a0) { }
}
