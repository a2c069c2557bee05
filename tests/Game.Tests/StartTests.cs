using System.IO;
using GamePlayer;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class StartTests
{
    static string NewDataFolder()
    {
        string d = Path.Combine(Path.GetTempPath(), "game-tests", Path.GetRandomFileName());
        Directory.CreateDirectory(d);
        return d;
    }

    [Fact]
    public void TheStartReachesTheSplashAndBeginsTheBundleCheck()
    {
        var game = new Game(NewDataFolder(), false);
        game.Start();
        game.Wait(10);
        Assert.NotNull(SplashMenuController.Instance);
        Assert.Equal(BundleState.CheckForceUpdate, BundleManager.Instance.CurrentState);
        game.Stop();
    }
}
