using System;
using System.IO;
using UnityEngine;
using UnityEngine.Advertisements;
using Xunit;

// The engine stand-in keeps static state, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test plays the Play scene as the start program does: its own scene, frames and commands.
public class GameTests
{
    /// <summary>
    /// xUnit makes a new instance for each test, so this runs before every one; Reset has to come
    /// first, because Start adds its objects to the shared Engine.Objects.
    /// </summary>
    public GameTests()
    {
        Engine.Reset();
        Play.Start();
    }

    static void Do(params string[] commands)
    {
        foreach (var command in commands)
        {
            Play.Command(command);
        }
    }

    /// <summary>
    /// The finally puts the real console back even if an exception escapes Command.
    /// </summary>
    static string Output(params string[] commands)
    {
        var console = Console.Out;
        var output = new StringWriter();
        Console.SetOut(output);
        try
        {
            Do(commands);
        }
        finally
        {
            Console.SetOut(console);
        }
        return output.ToString();
    }

    /// <summary>
    /// Each burger is its own command, so one frame passes after each.
    /// </summary>
    static void Burgers(int count)
    {
        for (int i = 0; i < count; i++)
        {
            Do("HamburgerGet");
        }
    }

    static string Text(string name)
    {
        return Play.Find(name).GetComponent<UILabel>().text;
    }

    static bool Shown(string name)
    {
        return Play.Find(name).activeSelf;
    }

    static bool On(string name)
    {
        return Play.Find(name).GetComponent<UIButton>().isEnabled;
    }

    static T Get<T>(string name) where T : Component
    {
        return Play.Find(name).GetComponent<T>();
    }

    /// <summary>
    /// Char0 is the character in play unless a test picks another.
    /// </summary>
    static bool Invincible { get { return Get<Player_Ctrl>("Char0").Invincible; } }

    [Fact]
    public void StartShowsTheChosenCharacterTheSavedBestAndTheShop()
    {
        // Set before Replay so the rebuilt scene reads them; MainManager itself survives the
        // reload.
        PlayerPrefs.SetInt("BestScore", 7);
        PlayerPrefs.SetInt("PLAYER_SET_PURCHASE_Char2", 1);
        MainManager.Instance.PlayerSetIndex = 2;
        MainManager.Instance.PooScore = 15;
        Do("Replay");

        Assert.True(Shown("Char2") && Shown("Char2.Player1"));
        Assert.False(Shown("Char2.Player2") || Shown("Char2.Player3") || Shown("Char0") || Shown("Char1"));
        Assert.Equal("7", Text("Text_Best_Score"));
        Assert.Equal("15", Text("Text_PooScore"));
        Assert.Equal("15", Text("Text_MyPoo"));
        Assert.True(Shown("Char2.SelectBtn"));
        Assert.False(Get<UILabel>("Char2.Price").enabled);
        Assert.False(Shown("Char1.SelectBtn"));
        Assert.Equal("20", Text("Char1.Price"));
        // Just after the start the cola button is off; 0.1 s later, which is four frames, it is
        // on.
        Assert.False(On("ColaBtnImage"));
        Do("wait 0.1");
        Assert.True(On("ColaBtnImage"));
    }

    [Fact]
    public void InterstitialPlaysOnceMoreThanSevenReplaysAreCounted()
    {
        // With the counter at 6, the first Replay only counts to 7; the second shows the
        // interstitial and resets the count to 0.
        MainManager.Instance.GamePlayCounter = 6;
        Assert.DoesNotContain("ad played", Output("Replay"));
        Assert.Equal(7, MainManager.Instance.GamePlayCounter);
        Assert.Contains("ad played: interstitial", Output("Replay"));
        Assert.Equal(0, MainManager.Instance.GamePlayCounter);
    }

    [Fact]
    public void HamburgersCountFillTheGaugePayEveryTwentiethAndSwapTheForm()
    {
        // Ten burgers swap Char0 to its Player2 form; nineteen fill the gauge to 19/20 = 0.95
        // without paying anything.
        Burgers(10);
        Assert.True(Shown("Char0.Player2"));
        Assert.False(Shown("Char0.Player1"));
        Burgers(9);
        Assert.Equal("19", Text("Text_Score"));
        Assert.Equal(0.95f, Get<UISprite>("Poo_GageBar").fillAmount, 3);
        Assert.Equal(0, MainManager.Instance.PooScore);
        // The twentieth empties the gauge, pays one unit of currency and swaps back to Player1.
        Burgers(1);
        Assert.Equal(0f, Get<UISprite>("Poo_GageBar").fillAmount);
        Assert.Equal(1, MainManager.Instance.PooScore);
        Assert.Equal("1", Text("Text_PooScore"));
        Assert.True(Shown("Char0.Player1"));
        Assert.False(Shown("Char0.Player2"));
        // The saved best was 0 at start: the new best is saved, with no celebration or bonus.
        Assert.Equal(20, PlayerPrefs.GetInt("BestScore", 0));
        Assert.Equal("20", Text("Text_Best_Score"));
        Assert.False(Shown("firecracker"));
    }

    [Fact]
    public void BeatingASavedBestIsReportedCelebratedAndPaidOnceARun()
    {
        // With a saved best of 2, burgers 3 and 4 each beat it, and both scores are reported; the
        // currency reaches 10 although no gauge filled, and it is paid only once.
        PlayerPrefs.SetInt("BestScore", 2);
        // The first leaderboard click signs in, so the later click shows the scores reported since
        // then.
        Do("Replay", "OnClickGoogLeaderboard");
        Burgers(4);
        Assert.Equal(10, MainManager.Instance.PooScore);
        Assert.True(Shown("firecracker") && Shown("BestEffet"));
        Assert.Contains("YOUR_LEADERBOARD_ID 3, YOUR_LEADERBOARD_ID 4", Output("OnClickGoogLeaderboard"));
        Assert.Equal(4, PlayerPrefs.GetInt("BestScore", 0));
    }

    [Fact]
    public void FeverRunsSevenSecondsThenGivesTwoMoreOfInvincibility()
    {
        // Gives Start time to turn the cola button on; sent earlier, Fever would be refused
        // because ColaBtnImage is off.
        Do("wait 0.1");
        Assert.Contains("plays BGM_fever", Output("Fever"));
        Assert.True(Shown("Char0.Player3") && Invincible && Shown("Fever_BG"));
        Assert.False(Shown("Char0.Player1"));
        Assert.Equal(12f, Get<Block_Loop>("Block_Manager").Speed);
        Assert.Equal(3.5f, Get<middleBG_Move>("M_Bg2").Speed);
        Assert.Equal("0", Text("Text_ColaCount"));
        Assert.True(Shown("BlueBirdSpawn"));
        Assert.False(On("ColaBtnImage"));

        // Fever began about 0.16 s in: FeverEnding is not yet set 4.9 s later but is at 5 s; 2 s
        // after that the fever is over with invincibility still on, and 2 s more end it.
        Do("wait 4.9");
        Assert.False(Get<Animator>("Char0.Player3").GetBool("FeverEnding"));
        Do("wait 0.1");
        Assert.True(Get<Animator>("Char0.Player3").GetBool("FeverEnding"));
        Do("wait 2");
        Assert.True(Shown("Char0.Player1") && Invincible);
        Assert.False(Shown("Char0.Player3"));
        Assert.Equal(5.5f, Get<Block_Loop>("Block_Manager").Speed);
        Assert.False(On("ColaBtnImage"));
        Do("wait 2");
        Assert.False(Invincible);
    }

    [Fact]
    public void FeverKeepsItsFormAndHidesTheMagnetThenReturnsByTheCountWithTheColaButton()
    {
        // During fever a magnet pickup shows no effect and ten burgers keep the Player3 form; when
        // the fever ends 7 s later, the burger count selects Player2 and the cola button comes
        // back.
        Do("wait 0.1", "Fever", "ColaItem_Get", "MagnetItem_Get");
        Assert.False(Shown("Char0.MagnetGetEffect"));
        Burgers(10);
        Assert.True(Shown("Char0.Player3"));
        Assert.False(Shown("Char0.Player2"));
        Do("wait 7");
        Assert.True(Shown("Char0.Player2") && On("ColaBtnImage") && Shown("Char0.ColaImag"));
    }

    [Fact]
    public void PickupsGiveAColaOrAMagnetForAWhileAndNothingOnceTheRunEnded()
    {
        // Fever used up the cola, so this pickup makes the count 1, turns the button on and shows
        // both cola effects for 2 s.
        Do("wait 0.1", "Fever", "ColaItem_Get");
        Assert.Equal("1", Text("Text_ColaCount"));
        Assert.True(On("ColaBtnImage") && Shown("Char0.ColaGetEffet") && Shown("ColaGetEffet2"));
        Assert.False(Shown("BlueBirdSpawn"));
        Do("wait 1.9");
        Assert.True(Shown("Char0.ColaGetEffet"));
        Do("wait 0.1");
        Assert.False(Shown("Char0.ColaGetEffet") || Shown("ColaGetEffet2"));

        // The magnet effect lasts 10 s: it is still shown at 9.9 s and gone at 10.
        Do("wait 5", "MagnetItem_Get", "wait 9.9");
        Assert.True(Shown("Char0.MagnetGetEffect"));
        Do("wait 0.1");
        Assert.False(Shown("Char0.MagnetGetEffect"));

        // The first GameOver uses the spare life and the second ends the run once that life's 2 s
        // have passed; pickups after that change nothing.
        Do("GameOver", "wait 2", "GameOver", "ColaItem_Get", "MagnetItem_Get");
        Assert.Equal("1", Text("Text_ColaCount"));
        Assert.False(Shown("Char0.MagnetGetEffect"));
    }

    [Fact]
    public void AHitCostsALifeAndTheLastEndsTheRun()
    {
        // Char0 starts with two lives; AngelImag shows the spare one.
        Do("wait 0.1");
        Burgers(3);
        Assert.True(Shown("Char0.AngelImag"));
        Do("GameOver");
        // A hit costs the spare life and gives 2 s of invincibility, with the cola button off
        // meanwhile.
        Assert.True(Invincible && Shown("Char0.NewLifeEffet"));
        Assert.False(Shown("Char0.AngelImag") || On("ColaBtnImage"));
        Do("wait 2");
        Assert.False(Invincible || Shown("Char0.NewLifeEffet"));
        Assert.True(On("ColaBtnImage"));

        // wait 0.9 is 29 frames (about 0.906 s): the run has already ended, but FinalUI only
        // appears within the next 0.1 s.
        Do("GameOver", "wait 0.9");
        Assert.Equal(GameState.End, GameManager.Instance.GS);
        Assert.False(Shown("FinalUI"));
        Do("wait 0.1");
        Assert.True(Shown("FinalUI"));
        Assert.Equal("3", Text("Final_Score"));
        Assert.Equal("3", Text("Final_Best_Score"));
        Assert.Equal("0", Text("Final_PooScore"));
        Assert.True(Get<Animator>("Char0.Player1").GetBool("Death"));
        Assert.False(Get<Block_Loop>("Block_Manager").enabled || Get<Player_Ctrl>("Char0").enabled || Get<Animator>("Sky").enabled);
        Assert.Equal(0f, Get<middleBG_Move>("M_Bg1").Speed);
        Assert.False(Shown("BirdSpawn") || Shown("MagnetItemSpawn") || On("ColaBtnImage"));
    }

    [Fact]
    public void ReplayStartsAFreshSceneThatKeepsTheBestAndTheCurrency()
    {
        // 21 burgers give a score of 21 and one full gauge, so currency 1, and the Replay keeps
        // both.
        Burgers(21);
        var ended = GameManager.Instance;
        Do("Replay");
        Assert.NotSame(ended, GameManager.Instance);
        Assert.Equal(1, MainManager.Instance.GamePlayCounter);
        Assert.Equal("0", Text("Text_Score"));
        Assert.Equal("21", Text("Text_Best_Score"));
        Assert.Equal("1", Text("Text_PooScore"));
    }

    [Fact]
    public void ACharacterIsSwitchedToBoughtOrRefusedByWhatTheCurrencyPays()
    {
        // 25 buys Char1 at 20, leaving 5, which is too little for Char2 at 500, so OTL_Panel opens
        // instead.
        MainManager.Instance.PooScore = 25;
        Do("OnClick1");
        Assert.True(Shown("Char_Ok_Panel"));
        Do("OnClick_Char_Ok");
        Assert.Equal(5, MainManager.Instance.PooScore);
        Assert.Equal(1, MainManager.Instance.PlayerSetIndex);
        Assert.True(Shown("Char1") && Shown("Char1.SelectBtn"));
        Assert.False(Shown("Char0") || Shown("Char_Ok_Panel"));

        Do("OnClick2");
        Assert.True(Shown("OTL_Panel"));
        Assert.False(Shown("Char_Ok_Panel"));

        // The currency is checked again at OK.
        MainManager.Instance.PooScore = 500;
        Do("OnClick2");
        MainManager.Instance.PooScore = 499;
        Do("OnClick_Char_Ok");
        Assert.Equal(1, MainManager.Instance.PlayerSetIndex);
        Assert.Equal(0, PlayerPrefs.GetInt("PLAYER_SET_PURCHASE_Char2", 0));

        // Char1 is already bought, so choosing it again charges nothing.
        Do("OnClick1");
        Assert.Equal(499, MainManager.Instance.PooScore);
        Assert.Equal(2, MainManager.Instance.GamePlayCounter);
    }

    [Fact]
    public void ARewardedAdPaysAndItsCooldownCountsDown()
    {
        // The timer shows the whole seconds left of 180: after 55 s, floor(180 - 55) = 125 reads
        // 2:05; after 180.5 s in all the value is negative, so the button is back on and the timer
        // hidden.
        Do("ShowRewardedAd");
        Assert.Equal(10, MainManager.Instance.PooScore);
        Assert.Equal("10", Text("Text_PooScore"));
        Assert.False(On("MovieButton"));
        Assert.Equal(" 3:00", Text("MovieTimer"));
        Do("wait 55");
        Assert.Equal(" 2:05", Text("MovieTimer"));
        Do("wait 125.5");
        Assert.True(On("MovieButton"));
        Assert.False(Shown("MovieTimer"));
    }

    [Fact]
    public void ASkippedAdPaysNothingButStartsTheCooldown()
    {
        // Engine.Reset puts Result back to Finished for the other tests.
        Advertisement.Result = ShowResult.Skipped;
        Do("ShowRewardedAd");
        Assert.Equal(0, MainManager.Instance.PooScore);
        Assert.False(On("MovieButton"));
        Assert.True(Shown("MovieTimer"));
    }

    [Fact]
    public void TheLeaderboardSignsInThenShowsAndTheLinkOpens()
    {
        // The first click signs in and sets bLogin; the second shows the board.
        Assert.Contains("signed in to the leaderboard", Output("OnClickGoogLeaderboard"));
        Assert.True(GoogleManager.Instance.bLogin);
        Assert.Contains("leaderboard:", Output("OnClickGoogLeaderboard"));
        Assert.Contains("opens https://play.google.com/store/apps/developer?id=valdefen", Output("OnClickGoogleLink"));
    }

    [Fact]
    public void ShareSignsInFirstThenSharesTheBestScore()
    {
        Burgers(3);
        var output = Output("Share");
        Assert.Contains("signed in to Facebook", output);
        Assert.Contains("I Bestscored 3 in", output);
    }

    [Fact]
    public void EnemiesMoveAtTheirSpeedsAndThePelicanTwiceAsFastInFever()
    {
        // The pelican's Speed is random between 6 and 12, so the checks use its actual value; the
        // lightning moves as far down as it moves left, 2 to 4 units a second.
        var pelican = Get<Enemy_Pelican>("Enemy_Pelican");
        var lightning = Play.Find("Enemy_Lightning").transform.position;
        float x = pelican.transform.position.x;
        Do("wait 1");
        Assert.InRange(pelican.Speed, 6f, 12f);
        Assert.Equal(x - pelican.Speed, pelican.transform.position.x, 0.01);
        Assert.InRange(pelican.transform.position.y, -4f, 4f);
        var moved = Play.Find("Enemy_Lightning").transform.position;
        Assert.InRange(moved.x - lightning.x, -4f, -2f);
        Assert.Equal(moved.x - lightning.x, moved.y - lightning.y, 0.01);

        // In fever the pelican covers twice its Speed each second.
        Do("Fever");
        x = pelican.transform.position.x;
        Do("wait 1");
        Assert.Equal(x - 2 * pelican.Speed, pelican.transform.position.x, 0.01);
    }

    [Fact]
    public void OnlyRun01OpensTheShopAndTheIntroEndsAfterFiveSeconds()
    {
        // Only a body named run01 opens the shop; five seconds later the intro ends and the
        // GiveMePoint object is destroyed, so Find throws.
        Do("touch bird");
        Assert.False(Shown("openShop"));
        Do("touch run01");
        Assert.True(Shown("openShop") && Shown("idle") && Shown("camera"));
        Assert.False(Shown("closeShop") || Shown("run"));
        Do("wait 5");
        Assert.True(Shown("startBtn"));
        Assert.False(Shown("openShop"));
        Assert.Throws<ArgumentException>(() => Play.Find("GiveMePoint"));
    }

    [Fact]
    public void EveryFrameKeepsTheLabelsAndEscapeQuits()
    {
        // Text_MyPoo follows the currency every frame, and fever hides AngelImag.
        MainManager.Instance.PooScore = 42;
        Do("wait 0.1");
        Assert.Equal("42", Text("Text_MyPoo"));
        Assert.True(Shown("Char0.AngelImag"));
        Do("Fever", "wait 1");
        Assert.False(Shown("Char0.AngelImag"));
        Assert.False(Engine.QuitRequested);
        // Escape held for one frame sets QuitRequested, which ends Main's read loop.
        Do("key escape");
        Assert.True(Engine.QuitRequested);
    }

    [Fact]
    public void SoundsPlayByNumberAndTheMusicIsOneOfItsClips()
    {
        Assert.Contains("plays Efx3", Output("SoundPlay_Efx 3"));
        // Index 9 is past the nine clips, so nothing plays.
        Assert.DoesNotContain("plays", Output("SoundPlay_Efx 9"));
        var first = new AudioClip { name = "First" };
        var second = new AudioClip { name = "Second" };
        // The music takes one of the two given clips, and the check accepts either.
        GameManager.Instance.SoundPlay_BGM(first, second);
        Assert.Contains(GameManager.Instance.Sound_BGM.clip, new[] { first, second });
    }
}
