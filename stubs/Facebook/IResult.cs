// Stand-in for the Facebook SDK: IResult, what every SDK callback receives.
namespace Facebook.Unity
{
    public interface IResult
    {
        string Error { get; }
        bool Cancelled { get; }
        string RawResult { get; }
    }
}
