// Stand-in for the LZMA SDK: ICodeProgress, told how many bytes have been read and written so far.
namespace SevenZip
{
    public interface ICodeProgress
    {
        void SetProgress(long inSize, long outSize);
    }
}
