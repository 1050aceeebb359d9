/*
 * Runs one play session: the chosen character set, the score and best score, the currency labels,
 * fever and lives. Per-character objects are reached through properties that index PlayerSets by
 * playerSetIdx. Start restores that index from MainManager, and changePlayer updates it before
 * reloading the scene. HamburgerGet drives scoring, the gauge and a form swap every ten burgers.
 * Fever spends a cola on a timed fever form that coroutines later undo. GameOver spends lives
 * through NewLife, and when none are left it freezes the scene and shows the final panel. Ads, the
 * leaderboard and purchases go through the MainManager, GoogleManager and PageManager singletons.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.Advertisements;
using System;
using System.Collections.Generic;

#pragma warning disable 0168 // variable declared but not used.
#pragma warning disable 0219 // variable assigned but not used.
#pragma warning disable 0414 // private field assigned but not used.

public class GameManager : MonoBehaviour
{
    /// <summary>
    /// Assigned in Awake so that enemies and other scripts can reach this component. If several
    /// instances exist, the last one to wake wins.
    /// </summary>
    public static GameManager Instance;

    [System.Serializable]
    public class PlayerSet
    {
        public GameObject Root;
        public GameObject Player1;
        public GameObject Player2;
        public GameObject PooEffet;
        public GameObject Player3;
        public GameObject PlayerOKSelectBtn;
        public UILabel Text_PooPrice;

        /// <summary>
        /// Formatted into PLAYER_PURCHASE_KEY to build the PlayerPrefs key that marks this set as
        /// owned.
        /// </summary>
        public string PlayerPurchaseKey;
        /// <summary>
        /// changePlayer and PurchasePlayerSet compare this price with MainManager.PooScore. A
        /// purchase subtracts it.
        /// </summary>
        public int PooPrice;

        public GameObject followingColaImag;
        public GameObject followingAngelImag;
        public GameObject ColaGetEffet;
        public GameObject MagnetGetEffect;
        public GameObject NewLifeEffet;

        //current values
        [HideInInspector]
        public int CurrentColaCount;
        [HideInInspector]
        public int CurrentLifeCount;

        public int InitialColaCount = 1;
        public int InitialLifeCount = 1;
    }

    /// <summary>
    /// PlayerPrefs key for the best score. Start reads it, and HamburgerGet writes it on every new
    /// best.
    /// </summary>
    const string BEST_SCORE_KEY = "BestScore";

    public GameState GS;
    public UILabel Text_Score;
    public UILabel Text_Best_Score;
    public UILabel Text_PooScore;
    public UILabel Text_MyPoo;
    public GameObject FinalUI;
    public UILabel Final_Score;
    public UILabel Final_Best_Score;
    public GameObject Block_Manager;
    public GameObject M_Bg1;
    public GameObject M_Bg2;
    public GameObject M_Bg3;
    public GameObject Sky;
    public GameObject BirdSpawn;
    public GameObject MagnetItemSpawn;
    public GameObject BestEffet;
    public GameObject firecracker;
    public GameObject MainCamera;
    public GameObject Ground;
    public UIButton ColaBtnImage;
    public GameObject BlueBirdSpawn;
    public UILabel Text_ColaCount;
    public GameObject Fever_BG;

    public GameObject PooGetEffet;
    public GameObject ColaGetEffet2;

    /// <summary>
    /// True when the saved best score was 0 at Start. While it is set, beating the best only
    /// updates and saves the score: there is no leaderboard report, no effects and no bonus.
    /// GameOver clears it.
    /// </summary>
    bool _isBestScoreZeroCheck;

    /// <summary>
    /// Limits the 10-point bonus for beating the best score to once per run. Start and the final
    /// GameOver reset it.
    /// </summary>
    bool _BestScore_Renewal_SawOnce;

    /// <summary>
    /// Handle of the running magnet timer, kept so that a new pickup can stop it.
    /// </summary>
    Coroutine magnetGetEffectExit;

    public UILabel Final_PooScore;

    float poo_Gage;
    /// <summary>
    /// The setter mirrors the value into the bar with fillAmount = value * 0.01, so 0..100 maps
    /// from empty to full. For example, 35 fills 35%.
    /// </summary>
    public float Poo_Gage
    {
        get
        {
            return poo_Gage;
        }
        set
        {
            poo_Gage = value;
            Poo_GageBar.fillAmount = poo_Gage * 0.01f;
        }
    }

    public float Poo_GageMax;
    public UISprite Poo_GageBar;

    /// <summary>
    /// These properties read from the current PlayerSet, so they point at other objects once
    /// playerSetIdx changes.
    /// </summary>
    public GameObject NewLifeEffet { get { return PlayerSets[playerSetIdx].NewLifeEffet; } }

    public GameObject ColaGetEffet { get { return PlayerSets[playerSetIdx].ColaGetEffet; } }
    public GameObject MagnetGetEffect { get { return PlayerSets[playerSetIdx].MagnetGetEffect; } }

    public GameObject followingColaImag { get { return PlayerSets[playerSetIdx].followingColaImag; } }
    public GameObject followingAngelImag { get { return PlayerSets[playerSetIdx].followingAngelImag; } }

    public GameObject PlayerOKSelectBtn { get { return PlayerSets[playerSetIdx].PlayerOKSelectBtn; } }

    public int Score;
    public int BestScore;
    public int BestScore_Renewal;

    public UILabel[] MovieTimers;
    public UIButton[] MovieButtons;

    /// <summary>
    /// Looks up Player_Ctrl on the current set's Root on every access.
    /// </summary>
    public Player_Ctrl PlayerManager { get { return PlayerSets[playerSetIdx].Root.GetComponent<Player_Ctrl>(); } }
    /// <summary>
    /// Counts burgers over the whole session. The parity of its tens digit picks the stick or fat
    /// form.
    /// </summary>
    private int burgerCount;

    //캐릭터 관련
    int playerSetIdx;

    public PlayerSet[] PlayerSets;

    public GameObject PooEffet { get { return PlayerSets[playerSetIdx].PooEffet; } }
    public GameObject Player1 { get { return PlayerSets[playerSetIdx].Player1; } }
    public GameObject Player2 { get { return PlayerSets[playerSetIdx].Player2; } }
    public GameObject Player3 { get { return PlayerSets[playerSetIdx].Player3; } }

    public PlayerSet CurrPlayerSet { get { return PlayerSets[playerSetIdx]; } }

    int _Gold;

    public AudioClip[] Sound_Efx;
    public AudioClip BGM_ingame;
    public AudioClip BGM_menu;
    public AudioClip BGM_fever;
    public AudioClip BGM_GameOver;
    public AudioSource Sound_BGM;
    /// <summary>
    /// One AudioSource per Sound_Efx clip, created in Start in the same order, so SoundPlay_Efx
    /// indices match Sound_Efx.
    /// </summary>
    List<AudioSource> Sounds_Efx = new List<AudioSource>();

    /// <summary>
    /// True during the respawn grace that NewLife starts. It stops Change1 and Change2 from
    /// clearing invincibility and keeps the angel image hidden.
    /// </summary>
    public bool IsNewLife;

    public int InitialColaCount { get { return PlayerSets[playerSetIdx].InitialColaCount = 1; } }
    public int InitialLifeCount { get { return PlayerSets[playerSetIdx].InitialLifeCount = 1; } }

    /// <summary>
    /// The {0} is replaced by the set's PlayerPurchaseKey.
    /// </summary>
    string PLAYER_PURCHASE_KEY = "PLAYER_SET_PURCHASE_{0}";


    void Awake()
    {
        Instance = this;
    }

    /// <summary>
    /// Shows the default placement only when it is ready. Otherwise the call does nothing.
    /// </summary>
    public void ShowAd()
    {
        if (Advertisement.IsReady())
        {
            Advertisement.Show();
        }
    }


    /// <summary>
    /// Nothing happens unless the rewardedVideo placement is ready, and the callback below runs
    /// only for an ad that was shown.
    /// </summary>
    public void ShowRewardedAd()
    {
        if (Advertisement.IsReady("rewardedVideo"))
        {
            var options = new ShowOptions { resultCallback = HandleShowResult };
            Advertisement.Show("rewardedVideo", options);
        }
    }

    private void HandleShowResult(ShowResult result)
    {
        // Only a finished ad grants currency: 10 points, shown at once through RefreshPooScore.
        switch (result)
        {
            case ShowResult.Finished:
                Debug.Log("The ad was successfully shown.");
                MainManager.Instance.PooScore += 10;
                RefreshPooScore();
                break;
            case ShowResult.Skipped:
                Debug.Log("The ad was skipped before reaching the end.");
                break;
            case ShowResult.Failed:
                Debug.LogError("The ad failed to be shown.");
                break;
        }

        // Every outcome, including skip and failure, records the watch with MainManager and starts
        // polling the button cooldown.
        MainManager.Instance.SetMovieWatching();
        refreshMovieButtons();
        StartCoroutine(process_RefreshMovieButtons());
    }

    #region Google Section
    public void OnClickGoogLeaderboard()
    {
        // When not logged in, the first press only logs in. The leaderboard opens on a later
        // press, once bLogin is true.
        if (GoogleManager.Instance.bLogin == false)
        {
            GoogleManager.Instance.LoginGPGS();
        }
        else
        {
            GoogleManager.Instance.ShowLeaderBoard();
        }
    }

    public void OnClickGoogleLink()
    {
        Application.OpenURL("https://play.google.com/store/apps/developer?id=valdefen");
    }
    #endregion

    #region changePlayer
    /// <summary>
    /// OnClick0 to OnClick15 are per-button entry points, each passing a fixed index. That index
    /// must exist in PlayerSets.
    /// </summary>
    public void OnClick0()
    {
        changePlayer(0);
    }

    public void OnClick1()
    {
        changePlayer(1);
    }

    public void OnClick2()
    {
        changePlayer(2);
    }

    public void OnClick3()
    {
        changePlayer(3);
    }

    public void OnClick4()
    {
        changePlayer(4);
    }

    public void OnClick5()
    {
        changePlayer(5);
    }

    public void OnClick6()
    {
        changePlayer(6);
    }

    public void OnClick7()
    {
        changePlayer(7);
    }

    public void OnClick8()
    {
        changePlayer(8);
    }

    public void OnClick9()
    {
        changePlayer(9);
    }

    public void OnClick10()
    {
        changePlayer(10);
    }

    public void OnClick11()
    {
        changePlayer(11);
    }

    public void OnClick12()
    {
        changePlayer(12);
    }

    public void OnClick13()
    {
        changePlayer(13);
    }

    public void OnClick14()
    {
        changePlayer(14);
    }

    public void OnClick15()
    {
        changePlayer(15);
    }

    /// <summary>
    /// Has three outcomes: an owned set is switched to and the scene reloads; an affordable one
    /// opens the confirm panel; otherwise the other panel opens.
    /// </summary>
    void changePlayer(int playerIdx)
    {

        //구매가능 상태오면...
        if (checkHasPlayerSet(playerIdx) == true)
        {
            playerSetIdx = playerIdx;
            // Also stored in MainManager so that Start, after the reload, restores this set.
            MainManager.Instance.PlayerSetIndex = playerIdx;

            init();
            Replay();
        }
        else if (MainManager.Instance.PooScore >= PlayerSets[playerIdx].PooPrice)
        {
            PageManager.Instance.Open_Char_Ok_Panel(playerIdx);
        }
        else
        {
            PageManager.Instance.Open_OTL_Panel();
        }

    }

    //이 캐릭터를 샀느냐?
    bool checkHasPlayerSet(int playerIdx)
    {
        // A set counts as owned when the stored int is above 0. A missing key defaults to 0, which
        // means not owned.
        return PlayerPrefs.GetInt(string.Format(PLAYER_PURCHASE_KEY, PlayerSets[playerIdx].PlayerPurchaseKey), 0) > 0;
    }

    //캐릭터 샀다.
    public void PurchasePlayerSet(int playerIdx)
    {
        // Does nothing when the player can't afford the set.
        if (MainManager.Instance.PooScore >= PlayerSets[playerIdx].PooPrice)
        {
            MainManager.Instance.PooScore -= PlayerSets[playerIdx].PooPrice;

            // Must mark the set as owned before changePlayer runs. Otherwise changePlayer would
            // open the confirm panel again instead of switching.
            setPurchasePlayerSet(playerIdx);
            changePlayer(playerIdx);
        }
    }

    void setPurchasePlayerSet(int playerIdx)
    {
        PlayerPrefs.SetInt(string.Format(PLAYER_PURCHASE_KEY, PlayerSets[playerIdx].PlayerPurchaseKey), 1);
    }

    void setPlayerPooPrice(int playerIdx)
    {
        PlayerPrefs.SetInt(string.Format(PLAYER_PURCHASE_KEY, PlayerSets[playerIdx].PlayerPurchaseKey), 1);
    }


    /// <summary>
    /// Hides the Root of every set (null Roots are skipped), then shows the current Root with only
    /// the stick form active and resets its cola and life counts.
    /// </summary>
    void init()
    {

        foreach (var playerSet in PlayerSets)
        {
            if (playerSet.Root != null)
            {
                playerSet.Root.gameObject.SetActive(false);
            }
        }

        PlayerSets[playerSetIdx].Root.gameObject.SetActive(true);
        PlayerSets[playerSetIdx].Player1.gameObject.SetActive(true);
        PlayerSets[playerSetIdx].Player2.gameObject.SetActive(false);
        PlayerSets[playerSetIdx].Player3.gameObject.SetActive(false);

        PlayerSets[playerSetIdx].CurrentColaCount = PlayerSets[playerSetIdx].InitialColaCount;
        PlayerSets[playerSetIdx].CurrentLifeCount = PlayerSets[playerSetIdx].InitialLifeCount;
    }

    /// <summary>
    /// For each set, shows the select button and hides the price if the set is owned; otherwise
    /// hides the button and shows the price. The loop starts at 1, so set 0 keeps its scene state.
    /// </summary>
    void CharselectOKBtn()
    {
        for (int iPlayerSet = 1, end = PlayerSets.Length; iPlayerSet < end; ++iPlayerSet)
        {
            PlayerSet set = PlayerSets[iPlayerSet];

            if (set.PlayerOKSelectBtn != null)
            {
                set.PlayerOKSelectBtn.gameObject.SetActive(false);
            }

            bool isPurchase = checkHasPlayerSet(iPlayerSet);

            if (isPurchase == true)
            {
                set.PlayerOKSelectBtn.gameObject.SetActive(true);
                set.Text_PooPrice.enabled = false;
            }
            else
            {
                set.PlayerOKSelectBtn.gameObject.SetActive(false);
                set.Text_PooPrice.enabled = true;
                set.Text_PooPrice.text = set.PooPrice.ToString();
            }
        }

    }

    /// <summary>
    /// An index past the end of the list plays nothing.
    /// </summary>
    void SoundPlay_Efx(int Num)
    {
        if (Num >= Sounds_Efx.Count)
        {
            return;
        }
        Sounds_Efx[Num].Play();
    }

    public void SoundPlay_BGM(params AudioClip[] clips)
    {
        // Picks one of the given clips uniformly at random.
        int idx = UnityEngine.Random.Range(0, clips.Length);
        Sound_BGM.clip = clips[idx];
        Sound_BGM.Play();
    }
    #endregion
    // Use this for initialization
    void Start()
    {
        foreach (var clip in Sound_Efx)
        {
            AudioSource src = gameObject.AddComponent<AudioSource>();
            src.playOnAwake = false;
            src.clip = clip;

            Sounds_Efx.Add(src);
        }

        // The index must be restored before init, which activates that set.
        playerSetIdx = MainManager.Instance.PlayerSetIndex;

        init();

        CharselectOKBtn();

        // The best score defaults to 0 when it has never been saved.
        BestScore = PlayerPrefs.GetInt(BEST_SCORE_KEY, 0);

        if (BestScore == 0)
        {
            _isBestScoreZeroCheck = true;
        }

        _BestScore_Renewal_SawOnce = false;

        Text_Best_Score.text = BestScore.ToString();
        Text_PooScore.text = MainManager.Instance.PooScore.ToString();
        Text_MyPoo.text = MainManager.Instance.PooScore.ToString();

        PlayerSets[playerSetIdx].PooEffet.SetActive(true);

        // Clears the animator flags that a previous death or fever ending may have left set.
        Player1.GetComponent<Animator>().SetBool("Death", false);
        Player2.GetComponent<Animator>().SetBool("Death", false);
        Player3.GetComponent<Animator>().SetBool("FeverEnding", false);

        // The cola button stays disabled for 0.1 seconds, until StartColaBtn enables it.
        ColaBtnImage.isEnabled = false;
        StartCoroutine(StartColaBtn());

        // Replay increments the counter, so an ad plays once it passes 7, that is on the 8th play,
        // and the count then starts again from 0.
        if (MainManager.Instance.GamePlayCounter > 7)
        {
            ShowAd();
            MainManager.Instance.GamePlayCounter = 0;
        }


        refreshMovieButtons();

        if (MainManager.Instance.MovieCooltimeLeft() > 0)
        {
            // Polling starts only while a cooldown is running.
            StartCoroutine(process_RefreshMovieButtons());
        }
    }

    /// <summary>
    /// Refreshes every half second. It never exits on its own and stops only when the component's
    /// coroutines stop, for example on a scene reload.
    /// </summary>
    IEnumerator process_RefreshMovieButtons()
    {
        while (true)
        {
            yield return new WaitForSeconds(0.5f);

            refreshMovieButtons();
        }
    }

    void refreshMovieButtons()
    {
        int left = MainManager.Instance.MovieCooltimeLeft();
        // Buttons are ready only when the value is negative. At exactly 0 they stay disabled and
        // the label shows " 0:00".
        bool ready = left < 0;

        foreach (var button in MovieButtons)
        {
            button.isEnabled = ready;
        }

        // Minutes, then seconds: 125 shows " 2:05".
        int min = left / 60;
        int sec = left % 60;

        foreach (var timeLabel in MovieTimers)
        {
            if (ready == true)
            {
                timeLabel.gameObject.SetActive(false);
            }
            else
            {
                timeLabel.gameObject.SetActive(true);
                // The text is written only when the label is actually visible in the hierarchy.
                if (timeLabel.gameObject.activeInHierarchy)
                {
                    timeLabel.text = string.Format("{0,2}:{1:D2}", min, sec);
                }
            }
        }

    }

    IEnumerator StartColaBtn()
    {
        yield return new WaitForSeconds(0.1f);

        ColaBtnImage.isEnabled = true;
    }

    // Update is called once per frame
    void Update()
    {
        // Quits while Escape is held down.
        if (Input.GetKey("escape"))
        {
            Application.Quit();
        }

        Text_MyPoo.text = MainManager.Instance.PooScore.ToString();
        Text_ColaCount.text = CurrPlayerSet.CurrentColaCount.ToString();

        // The angel image shows with two or more lives, except during fever or the respawn grace.
        if (CurrPlayerSet.CurrentLifeCount >= 2)
        {
            if (IsFever() == false && IsNewLife == false)
            {
                followingAngelImag.SetActive(true);
            }
        }
        else
        {
            followingAngelImag.SetActive(false);
        }
    }

    #region 캐릭터변경부
    /// <summary>
    /// Switches to the stick form at the position of whichever other form is active, preferring the
    /// fever form. It also restores normal speeds: blocks at 5.5 and backgrounds at 2.
    /// </summary>
    public void Change1()
    {
        Player1.transform.position = (Player3.activeSelf ? Player3 : Player2).transform.position;
        Player1.SetActive(true);
        Player2.SetActive(false);
        Player3.SetActive(false);

        PlayerManager.activePlayObj = Player1;

        // Invincibility is left on during the respawn grace so that a form swap can't end it
        // early.
        if (IsNewLife == false)
        {
            PlayerManager.Invincible = false;
        }

        Block_Manager.GetComponent<Block_Loop>().Speed = 5.5f;
        Fever_BG.SetActive(false);

        M_Bg1.GetComponent<middleBG_Move>().Speed = 2f;
        M_Bg2.GetComponent<middleBG_Move>().Speed = 2f;
        M_Bg3.GetComponent<middleBG_Move>().Speed = 2f;

    }

    /// <summary>
    /// Same as Change1 for the fat form, with sound effect 2 added.
    /// </summary>
    public void Change2()
    {
        SoundPlay_Efx(2);

        Player2.transform.position = (Player3.activeSelf ? Player3 : Player1).transform.position;
        Player2.SetActive(true);
        Player1.SetActive(false);
        Player3.SetActive(false);

        PlayerManager.activePlayObj = Player2;

        if (IsNewLife == false)
        {
            PlayerManager.Invincible = false;
        }

        Block_Manager.GetComponent<Block_Loop>().Speed = 5.5f;
        Fever_BG.SetActive(false);

        M_Bg1.GetComponent<middleBG_Move>().Speed = 2f;
        M_Bg2.GetComponent<middleBG_Move>().Speed = 2f;
        M_Bg3.GetComponent<middleBG_Move>().Speed = 2f;
    }

    /// <summary>
    /// Enters the fever form: invincible, blocks at 12 and backgrounds at 3.5. It schedules the
    /// ending animation at 5 seconds, and the music restore and form revert at 7 seconds.
    /// </summary>
    public void Change3()
    {

        Player3.transform.position = (Player2.activeSelf ? Player2 : Player1).transform.position;
        Player3.SetActive(true);
        Player1.SetActive(false);
        Player2.SetActive(false);

        PlayerManager.activePlayObj = Player3;
        PlayerManager.Invincible = true;

        StartCoroutine(process_Fever(7.0f));
        StartCoroutine(Fever_Sound_Exit(7f));

        Block_Manager.GetComponent<Block_Loop>().Speed = 12f;
        StartCoroutine(EndingTime(5.0f));

        // Hides the cola, angel, new-life and magnet visuals for the length of the fever.
        followingColaImag.SetActive(false);
        followingAngelImag.SetActive(false);

        NewLifeEffet.SetActive(false);
        Fever_BG.SetActive(true);

        M_Bg1.GetComponent<middleBG_Move>().Speed = 3.5f;
        M_Bg2.GetComponent<middleBG_Move>().Speed = 3.5f;
        M_Bg3.GetComponent<middleBG_Move>().Speed = 3.5f;

        MagnetGetEffect.SetActive(false);
    }

    /// <summary>
    /// Checks whether the fever form object is active. IsFeverMode checks instead which object
    /// Player_Ctrl holds.
    /// </summary>
    public bool IsFever()
    {
        return Player3.activeSelf;
    }

    /// <summary>
    /// Spends one cola. The button stays disabled until process_Fever enables it again, and only if
    /// colas remain.
    /// </summary>
    public void Fever()
    {
        SoundPlay_Efx(8);
        Sound_BGM.clip = BGM_fever;
        GetComponent<AudioSource>().Play();
        Change3();
        CurrPlayerSet.CurrentColaCount--;
        ColaBtnImage.isEnabled = false;

        // With no cola left, BlueBirdSpawn turns on. ColaItem_Get turns it off again.
        if (CurrPlayerSet.CurrentColaCount <= 0)
        {
            BlueBirdSpawn.SetActive(true);
        }
    }

    IEnumerator EndingTime(float duration)
    {
        yield return new WaitForSeconds(duration);
        Player3.GetComponent<Animator>().SetBool("FeverEnding", true);
    }

    IEnumerator Fever_End_Invincible_Time(float duration)
    {
        yield return new WaitForSeconds(duration);
        PlayerManager.Invincible = false;
    }

    IEnumerator Fever_Sound_Exit(float duration)
    {
        yield return new WaitForSeconds(duration);
        Sound_BGM.clip = BGM_ingame;
        GetComponent<AudioSource>().Play();
    }

    /// <summary>
    /// After the fever, restores the form by the same tens parity that HamburgerGet uses. For
    /// example, burgerCount 25 gives 2, which is even, so the stick form returns.
    /// </summary>
    IEnumerator process_Fever(float duration)
    {
        yield return new WaitForSeconds(duration);

        if (CurrPlayerSet.CurrentColaCount > 0)
        {
            ColaBtnImage.isEnabled = true;
            followingColaImag.SetActive(true);
        }

        if (burgerCount / 10 % 2 == 0)
        {
            Change1();
            // Set after the form change because Change1 and Change2 clear invincibility. This
            // gives a 2-second grace after the fever.
            PlayerManager.Invincible = true;
            StartCoroutine(Fever_End_Invincible_Time(2.0f));
        }
        else
        {
            Change2();
            PlayerManager.Invincible = true;
            StartCoroutine(Fever_End_Invincible_Time(2.0f));
        }
    }

    public bool IsStickMode()
    {
        return PlayerManager.activePlayObj == Player1;
    }

    public bool IsFatMode()
    {
        return PlayerManager.activePlayObj == Player2;
    }

    public bool IsFeverMode()
    {
        return PlayerManager.activePlayObj == Player3;
    }

    #endregion
    #region Cola Get
    /// <summary>
    /// Pickups are ignored once the game has ended.
    /// </summary>
    public void ColaItem_Get()
    {
        if (GS != GameState.End)
        {
            SoundPlay_Efx(4);
            CurrPlayerSet.CurrentColaCount++;
            ColaBtnImage.isEnabled = true;
            followingColaImag.SetActive(true);
            BlueBirdSpawn.SetActive(false);

            ColaGetEffet.SetActive(true);
            ColaGetEffet2.SetActive(true);
            StartCoroutine(ColaGet_Effect_Exit());
        }
    }

    /// <summary>
    /// Each pickup starts its own 2-second timer, so an earlier timer can hide the effect of a
    /// later pickup early.
    /// </summary>
    IEnumerator ColaGet_Effect_Exit()
    {
        yield return new WaitForSeconds(2.0f);
        ColaGetEffet.SetActive(false);
        ColaGetEffet2.SetActive(false);
    }
    #endregion

    #region Magnet Get
    public void MagnetItem_Get()
    {
        if (GS != GameState.End)
        {
            SoundPlay_Efx(4);

            // During fever the effect stays hidden, but the timer still restarts.
            if (IsFever() == false)
            {
                MagnetGetEffect.SetActive(true);
            }
            else
            {
                MagnetGetEffect.SetActive(false);
            }
            // A later pickup restarts the 10-second timer.
            if (magnetGetEffectExit != null)
            {
                StopCoroutine(magnetGetEffectExit);
            }
            magnetGetEffectExit = StartCoroutine(MagnetGet_Effect_Exit());
        }
    }

    IEnumerator MagnetGet_Effect_Exit()
    {
        yield return new WaitForSeconds(10.0f);
        MagnetGetEffect.SetActive(false);
    }

    #endregion

    /// <summary>
    /// Hides the currency effect after 0.75 seconds.
    /// </summary>
    IEnumerator PooGet_Effect_Exit(float duration)
    {
        yield return new WaitForSeconds(0.75f);
        PooGetEffet.SetActive(false);
    }

    #region HamburgerGet
    /// <summary>
    /// Each burger adds 1 to the score and 5 to the gauge. For example, scores 1..19 bring the
    /// gauge to 5..95; at score 20 it reaches 100, is reset to 0, and 1 currency is added.
    /// </summary>
    public void HamburgerGet()
    {
        if (IsFeverMode() == false)
        {
            SoundPlay_Efx(3);
        }
        Score++;
        Text_Score.text = Score.ToString();

        Poo_Gage += 5f;

        if (Score % 20 == 0)
        {
            Poo_Gage = 0f;
            SoundPlay_Efx(5);

            MainManager.Instance.PooScore += 1;
            Text_PooScore.text = MainManager.Instance.PooScore.ToString();


            PooGetEffet.SetActive(true);
            StartCoroutine(PooGet_Effect_Exit(2f));
        }

        // Saved right away on every new best, not only at game over.
        if (Score > BestScore)
        {
            BestScore = Score;
            Text_Best_Score.text = BestScore.ToString();
            PlayerPrefs.SetInt(BEST_SCORE_KEY, BestScore);

            // The leaderboard report and celebration happen only when the saved best was above 0
            // at Start.
            if (_isBestScoreZeroCheck == false)
            {
                GoogleManager.Instance.ReportScore(BestScore);

                firecracker.SetActive(true);
                if (IsFeverMode() == false)
                {
                    BestEffet.SetActive(true);
                }
                else
                {
                    BestEffet.SetActive(true);
                    // During fever, the best-score image moves at speed 10.
                    BestEffet.GetComponent<BestIMG>().Speed = 10f;
                }

                // The 10-point bonus for a new best is paid once per run.
                if (_BestScore_Renewal_SawOnce == false)
                {
                    MainManager.Instance.PooScore += 10;
                    SoundPlay_Efx(5);

                    PooGetEffet.SetActive(true);
                    Text_PooScore.text = MainManager.Instance.PooScore.ToString();

                    PooGetEffet.SetActive(true);
                    PooGetEffet.GetComponent<Animator>().speed = 3f;

                    StartCoroutine(PooGet_Effect_Exit(2f));
                }
                else
                {
                    PooGetEffet.GetComponent<Animator>().speed = 1f;
                }


                _BestScore_Renewal_SawOnce = true;
            }
        }

        burgerCount++;

        // Swaps forms every 10 burgers outside fever: 10 gives 1, which is odd, so the fat form;
        // 20 gives 2, even, so the stick form; 30 goes back to fat. Swaps skipped during fever are
        // applied by process_Fever.
        if (burgerCount % 10 == 0 && IsFeverMode() == false)
        {
            if (burgerCount / 10 % 2 == 0)
            {
                Change1();
            }
            else
            {
                Change2();
            }
        }
    }
    #endregion

    #region NewLife
    /// <summary>
    /// Waits two seconds, then ends the grace: clears invincibility, the effect and IsNewLife, and
    /// enables the cola button again.
    /// </summary>
    IEnumerator NewLife_Time(float duration)
    {
        yield return new WaitForSeconds(2.0f);
        PlayerManager.Invincible = false;
        NewLifeEffet.SetActive(false);
        IsNewLife = false;
        ColaBtnImage.isEnabled = true;
    }

    /// <summary>
    /// Starts the respawn grace: invincible, cola button disabled, and Ground switched on.
    /// </summary>
    public void NewLife()
    {
        IsNewLife = true;
        PlayerManager.Invincible = true;
        ColaBtnImage.isEnabled = false;

        if (IsFever() == false)
        {
            NewLifeEffet.SetActive(true);
        }

        Ground.SetActive(true);

        StartCoroutine(NewLife_Time(1.0f));
    }
    #endregion

    /// <summary>
    /// Each call spends one life. For example, with 2 lives the first call leaves 1 and respawns
    /// through NewLife, and the second leaves 0 and ends the run.
    /// </summary>
    public void GameOver()
    {
        CurrPlayerSet.CurrentLifeCount--;
        if (CurrPlayerSet.CurrentLifeCount <= 0)
        {
            SoundPlay_Efx(1);

            // The end state blocks item pickups. The final panel appears after 1 second, and
            // blocks, player control, the sky, spawns and background scrolling stop.
            GS = GameState.End;
            Final_Score.text = string.Format("{0}", Score);
            Final_Best_Score.text = string.Format("{0}", BestScore);
            Final_PooScore.text = string.Format("{0}", MainManager.Instance.PooScore);

            StartCoroutine(FinalUI_Show());
            Player1.GetComponent<Animator>().SetBool("Death", true);
            Player2.GetComponent<Animator>().SetBool("Death", true);

            Block_Manager.GetComponent<Block_Loop>().enabled = false;
            PlayerManager.enabled = false;

            Sky.GetComponent<Animator>().enabled = false;
            PlayerSets[playerSetIdx].PooEffet.SetActive(false);
            BirdSpawn.SetActive(false);
            MagnetItemSpawn.SetActive(false);
            MagnetGetEffect.SetActive(false);
            gameObject.GetComponent<AudioSource>().enabled = false;

            // Clears the per-run best-score flags.
            _isBestScoreZeroCheck = false;
            _BestScore_Renewal_SawOnce = false;

            ColaBtnImage.isEnabled = false;
            followingAngelImag.SetActive(false);

            M_Bg1.GetComponent<middleBG_Move>().Speed = 0f;
            M_Bg2.GetComponent<middleBG_Move>().Speed = 0f;
            M_Bg3.GetComponent<middleBG_Move>().Speed = 0f;
        }
        else
        {
            SoundPlay_Efx(6);
            NewLife();
        }
    }

    IEnumerator FinalUI_Show()
    {
        yield return new WaitForSeconds(1.0f);
        FinalUI.SetActive(true);
    }

    /// <summary>
    /// Reloads the Play scene and counts the play toward Start's ad interval.
    /// </summary>
    public void Replay()
    {
        Application.LoadLevel("Play");
        MainManager.Instance.GamePlayCounter++;
    }





    /// <summary>
    /// Plays the currency sound, shows the effect and updates the label.
    /// </summary>
    public void RefreshPooScore()
    {
        SoundPlay_Efx(5);
        PooGetEffet.SetActive(true);
        Text_PooScore.text = MainManager.Instance.PooScore.ToString();
    }

}
