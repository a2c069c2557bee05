// Stand-in for the Facebook SDK: IGraphResult, the result of a Graph API call.
namespace Facebook.Unity
{
    public interface IGraphResult : IResult
    {
    }
}
