// LZMA progress callback: passes the coder's byte counts on to the caller.
using System;

public class CodeProgress : SevenZip.ICodeProgress
{
    readonly Action<long, long> _onProgress;

    public CodeProgress(Action<long, long> onProgress)
    {
        _onProgress = onProgress;
    }

    public void SetProgress(long inSize, long outSize)
    {
        if (_onProgress != null) _onProgress(inSize, outSize);
    }
}
