/*
 * Drives the game scripts through a GameScene built afresh for each test, then checks panels,
 * label texts, fields and PlayerPrefs. The constructor clears PlayerPrefs and Build resets the
 * static engine, so no test sees another's objects, timers or saved values. Buttons are called
 * straight on karakter and Market, and time moves only through Wait, in 0.02 s frames each
 * followed by the scene's contact checks. Only the last test goes through Program.Run.
 */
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

    // The lanes of the live objects with this tag that stand higher than the given height.
    static string Lanes(string tag, float above = 0) => string.Join(",", Engine.objects
        .Where(o => o.tag == tag && o.transform.position.y > above)
        .Select(GameScene.LaneOf).OrderBy(lane => lane));

    void DropOnPlayer(GameObject prefab, int lane)
    {
        s.player.transform.position = new Vector3(GameScene.Lane(lane), 0.383f, -0.98f);
        // The copy, unlike the prefab, is in Engine.objects, so it falls from height 5 and meets
        // the player after 45 frames, well inside the 1.5 s the callers wait.
        Object.Instantiate(prefab, s.spawner.SpanwPoint[lane].position, Quaternion.identity);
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
        // Precision 3 rounds both values to three decimals, so float error in the interval does
        // not fail the check.
        Assert.Equal(2.55f, s.spawner.engelolusmasüresi, 3);
        s.kr.pause();
        s.kr.oyunabasla();
        s.Wait(3);
        Assert.Equal(2.55f, s.spawner.engelolusmasüresi, 3);
    }

    [Fact]
    public void WavesDropIntoTheWarnedLanesOneSecondLater()
    {
        s.kr.oyunabasla();
        s.spawner.zaman = 60;
        s.Wait(2.65f);
        var warned = GameScene.Lanes(s.spawner.ünlemler);
        var coins = GameScene.Lanes(s.spawner.paraünlemler);
        Assert.Equal("", Lanes("engel"));
        s.Wait(1.05f);
        // Objects spawned in the last 1.05 s have barely left height 5, so the threshold of 4
        // picks out just the new wave, whose lanes must match the signs read before it fell.
        Assert.Equal(warned, Lanes("engel", 4));
        Assert.Equal(coins, Lanes("para", 4));
        Assert.Equal(2.5f, s.spawner.engelolusmasüresi, 3);
    }

    [Fact]
    public void TheIntervalShrinksToAFloorNear145()
    {
        for (int i = 0; i < 40; i++)
        {
            // Called without frames, so nothing falls or lands. From 2.6, 23 steps of 0.05 reach
            // 1.45, so 40 calls leave room to settle at the floor, and precision 2 accepts
            // anything that rounds to 1.45.
            s.spawner.engelolustur();
        }
        Assert.Equal(1.45f, s.spawner.engelolusmasüresi, 2);
    }

    [Fact]
    public void MoreLanesFillAfter30And60Seconds()
    {
        s.kr.oyunabasla();
        foreach (var (zaman, least, most) in new[] { (10f, 1, 5), (45f, 4, 6), (61f, 6, 6) })
        {
            // Each band is sampled 30 times because the count varies between calls: under 30 s it
            // is 1 to 5 lanes, between 30 and 60 s it is 4 to 6, and past 60 s it is all 6.
            for (int i = 0; i < 30; i++)
            {
                s.spawner.zaman = zaman;
                s.spawner.engelat();
                Assert.InRange(s.spawner.kacengeloluscak, least, most);
            }
        }
    }

    [Fact]
    public void HeldButtonsPushThePlayerAndReleasingStopsThePush()
    {
        s.kr.sagbas();
        s.Wait(0.2f);
        Assert.True(s.player.transform.position.x < 0);
        s.kr.sagcek();
        var speed = s.body.velocity;
        s.Wait(0.2f);
        // Rigidbody here has no drag or friction, so after the release the velocity stays exactly
        // as it was. solbas then pushes it back toward positive x.
        Assert.Equal(speed, s.body.velocity);
        s.kr.solbas();
        s.Wait(0.2f);
        Assert.True(s.body.velocity.x > speed.x);
    }

    [Fact]
    public void ScoreGrowsByFiveLessTheIntervalOnlyDuringARun()
    {
        s.Wait(1);
        Assert.Equal(0, s.kr.skor);
        s.kr.oyunabasla();
        s.Wait(0.5f);
        // (5 − 2.6) × 0.5 = 1.2, so the score grows by five less the interval each second, and the
        // label shows it as "1".
        Assert.Equal(1.2f, s.kr.skor, 2);
        Assert.Equal("1", s.spawner.skortxt.text);
        s.kr.pause();
        s.Wait(1);
        Assert.Equal(1.2f, s.kr.skor, 2);
    }

    [Fact]
    public void ACoinThatMeetsThePlayerIsCountedSavedAndRemoved()
    {
        Assert.Equal("0", s.kr.altintxt.text);
        DropOnPlayer(s.spawner.paraObje, 2);
        s.Wait(1.5f);
        Assert.Equal((1, 1), (s.kr.altin, s.kr.oyundankazanilanaltin));
        Assert.Equal(1, PlayerPrefs.GetInt("systemgld", 0));
        Assert.Equal("1", s.kr.altintxt.text);
        Assert.Equal("", Lanes("para"));
        Assert.Contains(Engine.objects, o => o.name == "Efekt(Clone)");
    }

    [Fact]
    public void AnObstacleThatMeetsThePlayerEndsTheRun()
    {
        s.kr.oyunabasla();
        DropOnPlayer(s.spawner.engeller[0], 2);
        s.Wait(1.5f);
        // About 0.9 s of run at 5 − 2.6 = 2.4 points a second gives roughly 2.2. The texts below
        // show it as 2, and as the first score it becomes the high score.
        Assert.True(s.kr.GameOverPanel.activeSelf && s.kr.YüksekSkorYıldız.activeSelf);
        DropOnPlayer(s.spawner.engeller[0], 2);
        s.Wait(1.5f);
        Assert.True(s.kr.YüksekSkorYıldız.activeSelf);
        Assert.Equal("Coins +: 0", s.kr.oyundankazanilanaltintxt.text);
        Assert.Equal("Score: 2", s.kr.skortxt.text);
        Assert.Equal("Highscore: 2", s.kr.yüksekskortxt.text);
        Assert.Equal(s.kr.skor, PlayerPrefs.GetFloat("high", 0));
        s.Wait(4);
        // Four more seconds leave the interval at 2.55, so the waves stop with the run.
        Assert.Equal(2.55f, s.spawner.engelolusmasüresi, 3);
    }

    [Fact]
    public void ADeathBelowTheHighScoreShowsNoStarAndKeepsIt()
    {
        s.kr.skor = 200;
        s.kr.Death();
        s.kr.skor = 5;
        s.kr.Death();
        Assert.False(s.kr.YüksekSkorYıldız.activeSelf);
        Assert.Equal("Highscore: 200", s.kr.yüksekskortxt.text);
        Assert.Equal(200, PlayerPrefs.GetFloat("high", 0));
    }

    [Fact]
    public void LandedObstaclesAreRemovedWhileCoinsStayUntilTheirTime()
    {
        s.spawner.kacengel = new[] { 1, 0, 0, 0, 0, 1 };
        s.spawner.paraolasılıgı = 10;
        s.spawner.engelolustur();
        // The player stands at x 0, exactly 0.5 from lanes 2 and 3, and the hit test needs less
        // than 0.5. So nothing meets it and the whole wave lands: obstacles go with one effect
        // each, and coins stay.
        s.Wait(1.5f);
        Assert.Equal("", Lanes("engel"));
        Assert.Equal(2, Engine.objects.Count(o => o.name == "Efekt(Clone)"));
        Assert.Equal("1,2,3,4", Lanes("para"));
        s.Wait(3);
        Assert.Equal("", Lanes("para"));
    }

    [Fact]
    public void PauseFreezesTheGameAndResumeGoesOn()
    {
        s.kr.oyunabasla();
        s.Wait(0.2f);
        s.kr.pause();
        Assert.True(s.kr.pausepanel.activeSelf);
        var skor = s.kr.skor;
        s.Wait(1);
        // Neither score nor interval moves through a whole second of paused frames. After the
        // resume, 1 s more brings the same 2.55 as 1.1 s of an unpaused run.
        Assert.Equal((skor, 2.6f), (s.kr.skor, s.spawner.engelolusmasüresi));
        s.kr.pausedevam();
        Assert.False(s.kr.pausepanel.activeSelf);
        s.Wait(1);
        Assert.True(s.kr.skor > skor);
        Assert.Equal(2.55f, s.spawner.engelolusmasüresi, 3);
    }

    [Fact]
    public void BackToTheMenuFromPauseStopsTheRunAndANewOneCanStart()
    {
        s.kr.oyunabasla();
        s.Wait(0.5f);
        s.kr.pause();
        s.kr.anamenuyedon();
        Assert.True(s.kr.AnaMenüPanel.activeSelf);
        Assert.False(s.kr.pausepanel.activeSelf);
        s.Wait(4);
        // Four seconds on the menu leave score, zaman and interval where they were, so no waves
        // run there.
        Assert.Equal((0f, 0f), (s.kr.skor, s.spawner.zaman));
        Assert.Equal(2.55f, s.spawner.engelolusmasüresi, 3);
        s.kr.oyunabasla();
        s.Wait(0.5f);
        Assert.False(s.kr.AnaMenüPanel.activeSelf);
        Assert.True(s.kr.skor > 0);
    }

    [Fact]
    public void TheShopMovesTheCameraAndSwapsTheViews()
    {
        s.market.marketac();
        // Vector3 and Quaternion here are plain structs compared field by field, so these
        // positions and angles must match exactly as floats.
        Assert.Equal(new Vector3(0, 2.15f, 8.19f), s.market.kamera.position);
        Assert.Equal(Quaternion.Euler(0, 0, 0), s.market.kamera.rotation);
        Assert.True(s.market.MarketAdası.activeSelf && s.market.MarketPanel.activeSelf);
        Assert.False(s.kr.AnaMenüPanel.activeSelf || s.market.TümHepsi.activeSelf);
        s.market.marketkapa();
        Assert.Equal(new Vector3(0, 1.91f, 6.78f), s.market.kamera.position);
        Assert.Equal(Quaternion.Euler(0, 180, 0), s.market.kamera.rotation);
        Assert.False(s.market.MarketAdası.activeSelf || s.market.MarketPanel.activeSelf);
        Assert.True(s.kr.AnaMenüPanel.activeSelf && s.market.TümHepsi.activeSelf);
    }

    [Fact]
    public void BrowsingStopsAtBothEndsAndPricesOnlyLockedOnes()
    {
        s.market.marketac();
        s.market.karakterGeri();
        Assert.Equal(0, s.market.karakterno);
        // Character 0 is the selected one at the start, so it shows "SELECTED", no price and no
        // buy button. karakterGeri at index 0 stays there, and two steps from 1 stop at 2, the
        // last of three.
        Assert.Equal(("SELECTED", ""), (s.market.secilitxt.text, s.market.fiyattxt.text));
        Assert.False(s.market.satınalbuton.activeSelf);
        s.market.karakterileri();
        Assert.Equal("Vitrin1", Assert.Single(s.market.magzakarakterler, m => m.activeSelf).name);
        Assert.Equal(("SELECT", "75"), (s.market.secilitxt.text, s.market.fiyattxt.text));
        Assert.True(s.market.satınalbuton.activeSelf);
        s.market.karakterileri();
        s.market.karakterileri();
        Assert.Equal(2, s.market.karakterno);
    }

    [Fact]
    public void BuyingTakes75CoinsOnlyWhenThereAreEnough()
    {
        s.market.marketac();
        s.market.karakterileri();
        s.kr.altin = 74;
        s.market.satınal();
        Assert.Equal((74, 0), (s.kr.altin, s.market.KarakterKilit[1]));
        Assert.True(s.market.satınalbuton.activeSelf);
        s.kr.altin = 80;
        s.market.satınal();
        Assert.Equal((5, 1), (s.kr.altin, PlayerPrefs.GetInt("karakter_1", 0)));
        Assert.False(s.market.satınalbuton.activeSelf);
    }

    [Fact]
    public void ChoosingSavesTheShownCharacterAndPutsItOnThePlayer()
    {
        s.market.marketac();
        s.market.karakterileri();
        s.market.karaktersec();
        Assert.Equal(1, PlayerPrefs.GetInt("hangisi", 0));
        Assert.Equal("Karakter1", Assert.Single(s.market.karakterler, k => k.activeSelf).name);
        Assert.Equal("SELECTED", s.market.secilitxt.text);
    }

    [Fact]
    public void CoinPacksPanelOpensClosesAndParaEkleIsSavedNextFrame()
    {
        s.market.IAP_ac();
        Assert.True(s.market.ıappanel.activeSelf);
        s.market.IAP_kapa();
        Assert.False(s.market.ıappanel.activeSelf);
        s.market.ParaEkle(50);
        Assert.Equal((50, 0), (s.kr.altin, PlayerPrefs.GetInt("systemgld", 0)));
        s.Wait(GameScene.FrameTime);
        Assert.Equal(50, PlayerPrefs.GetInt("systemgld", 0));
    }

    [Fact]
    public void ProgressIsReadBackAtTheNextStart()
    {
        s.market.ParaEkle(100);
        s.market.marketac();
        s.market.karakterileri();
        s.market.satınal();
        s.market.karaktersec();
        s.kr.skor = 7;
        s.kr.Death();
        // One frame lets the pending saves happen. Build without DeleteAll keeps PlayerPrefs, so
        // the new scene's Start reads back 100 − 75 = 25 coins, high score 7, and character 1
        // unlocked and chosen.
        s.Wait(GameScene.FrameTime);
        s = GameScene.Build();
        Assert.Equal((25, 7f), (s.kr.altin, s.kr.highscore));
        Assert.Equal((1, 1), (s.market.KarakterKilit[1], s.market.hangisisecili));
        Assert.True(s.market.karakterler[1].activeSelf);
    }

    [Fact]
    public void QuitEndsTheProgram()
    {
        var output = new StringWriter();
        // If the button raises Application.quitting, Run sets quit and prints the status for that
        // line. It then checks quit before reading "wait 1", which leaves a single output line.
        Program.Run(new StringReader("Oyundançık\nwait 1\n"), output);
        Assert.Single(output.ToString().Split('\n', System.StringSplitOptions.RemoveEmptyEntries));
    }
}
