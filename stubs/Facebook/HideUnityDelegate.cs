// Stand-in for the Facebook SDK: HideUnityDelegate, called when the SDK covers or uncovers the game.
namespace Facebook.Unity
{
    public delegate void HideUnityDelegate(bool isUnityShown);
}
