using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// The engine's state is static, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class JobTests
{
    GameScene s;

    public JobTests()
    {
        PlayerPrefs.DeleteAll();
        s = GameScene.Build();
    }

    [Fact]
    public void StartingARunResetsItAndStartsTheWaves()
    {
        s.kr.skor = 9;
        s.kr.oyundankazanilanaltin = 3;
        s.spawner.zaman = 9;
        s.kr.Death();
        s.market.marketac();
        s.kr.oyunabasla();
        Assert.False(s.kr.AnaMenüPanel.activeSelf || s.kr.GameOverPanel.activeSelf || s.market.MarketPanel.activeSelf);
        Assert.Single(s.spawner.haritalar, map => map.activeSelf);
        Assert.Equal((0f, 0, 0f, 2.6f), (s.kr.skor, s.kr.oyundankazanilanaltin, s.spawner.zaman, s.spawner.engelolusmasüresi));
        s.Wait(1.1f);
        Assert.Equal(2.55f, s.spawner.engelolusmasüresi, 3);
    }
}
