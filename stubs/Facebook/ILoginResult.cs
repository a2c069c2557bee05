// Stand-in for the Facebook SDK: ILoginResult, the result of a login request.
namespace Facebook.Unity
{
    public interface ILoginResult : IResult
    {
    }
}
