// A custom social message class created by name from the wire: filters by sender version, then parses its body.
namespace CyvaVik
{
    public interface ISocialMsg
    {
        bool IsFilter(short platform, string appVer, string multiVer);
        void Parse(byte[] bytes, int idx);
    }
}
