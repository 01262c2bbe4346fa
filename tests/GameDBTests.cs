using System.IO;
using UnityEngine;
using Xunit;

public class GameDBTests
{
    [Fact]
    public void NewSaveHoldsTheStartingCoins()
    {
        Engine.Reset();
        Application.persistentDataPath = Directory.CreateTempSubdirectory().FullName;
        GameDB db = null;
        Engine.Build(() => db = new GameObject("DB").AddComponent<GameDB>());
        Assert.Equal(65000, db._GetCoin());
        Assert.True(File.Exists(Path.Combine(Application.persistentDataPath, "GAME.db")));
    }
}
