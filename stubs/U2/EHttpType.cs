// Stand-in for the maker's U2 framework: EHttpType, the HTTP verb of a request task.
namespace U2
{
    public enum EHttpType
    {
        PostDate_GET,
        PostDate_POST
    }
}
