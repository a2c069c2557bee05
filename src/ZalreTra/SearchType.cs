// Whether the friend search is idle or searching all players.
namespace ZalreTra
{
    public enum SearchType
    {
        None,
        Global
    }
}
