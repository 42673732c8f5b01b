/*
 * Plays the GameS scene through the Play driver and checks what a player would see: the opening
 * shutter, customers arriving and losing patience, picking and serving fruit, coins, the end of
 * the day, pausing, the tutorial and the sounds played. Each test picks a level and stage through
 * GlobalVarS, loads the scene and then moves game time forward in fixed steps with Wait before it
 * asserts. The tests share static state (GlobalVarS, Time.timeScale, Debug.printed and a
 * PlayerPrefs file), so the assembly attribute runs them one at a time. The constructors put that
 * state back before each test.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>What the GameS scene does, played through the scene of play/ as a player would.</summary>
public class GameTests
{
    /// <summary>
    /// The timer length as it stood before any test ran, so a test that shortens
    /// GlobalVarS.timerMax does not leak its value into later tests.
    /// </summary>
    static readonly float timerMax;

    /// <summary>
    /// Runs once per test run. It deletes any saves left from a previous run, so saved new-fruit
    /// clicks start from nothing.
    /// </summary>
    static GameTests()
    {// saves go to a file of the tests' own
        PlayerPrefs.file = Path.Combine(Path.GetTempPath(), "GameS-tests-PlayerPrefs.txt");
        File.Delete(PlayerPrefs.file);
        timerMax = GlobalVarS.timerMax;
        GameScene.Register();
    }

    /// <summary>
    /// xUnit builds a new instance for each test, so this runs before every test. It undoes what
    /// earlier tests changed: saved fruit clicks, a shortened timer, a paused time scale and the
    /// recorded output that the sound assertions read.
    /// </summary>
    public GameTests()
    {
        Array.Clear(GlobalVarS.arrNewFruitClick);
        GlobalVarS.timerMax = timerMax;
        Time.timeScale = 1;
        Debug.printed.Clear();
    }

    /// <summary>
    /// GlobalVarS holds zero-based values, so Load(1, 0) is the day shown on screen as "Day 2 - 1".
    /// </summary>
    static GameS Load(int level = 0, int stage = 0)
    {
        GlobalVarS.LevelKeCurr = level;
        GlobalVarS.stageKeCurr = stage;
        SceneManager.LoadScene("GameS");
        return Play.gm;
    }

    /// <summary>
    /// The invariant culture keeps the decimal point, so 1.4f is sent as "1.4" and not "1,4" under
    /// a comma-decimal locale.
    /// </summary>
    static void Wait(float seconds) => Play.Do("wait " + seconds.ToString(CultureInfo.InvariantCulture));

    static void WaitUntil(Func<bool> done)
    {
        // Polls in 0.02 s steps and gives up after 10000 steps, which is 200 seconds of game time.
        // The final assertion then fails instead of the test hanging.
        for (int i = 0; i < 10000 && !done(); i++) Wait(.02f);
        Assert.True(done());
    }

    static UIS Ui(GameS g) => g.canvasUI.GetComponent<UIS>();
    static Transform Box(GameS g, int i) => g.fruitCont.transform.GetChild(i);
    static ParticleSystem Part(Transform t, int i) => t.GetChild(i).GetComponent<ParticleSystem>();
    /// <summary>
    /// Customers come from a fixed pool in arrCos, and only the active ones count as out in the
    /// shop.
    /// </summary>
    static CostumerS[] Out(GameS g) => g.costumerM.arrCos.Where(c => c.activeSelf).Select(c => c.GetComponent<CostumerS>()).ToArray();
    /// <summary>
    /// Play addresses a customer by its index in that pool, not by its order in Out.
    /// </summary>
    static void Click(GameS g, CostumerS c) => Play.Do("cos " + Array.IndexOf(g.costumerM.arrCos, c.gameObject));

    static CostumerS FirstReady(GameS g)
    {
        WaitUntil(() => Out(g).Length > 0);
        CostumerS c = Out(g)[0];
        WaitUntil(() => c.isSiap);
        return c;
    }

    [Fact]
    public void DayOpensWithItsMapFruitsTimerAndTarget()
    {
        GameS g = Load(1, 0);
        // The shutter is still rising at 1.4 s and has reached its open height by 1.6 s.
        Wait(1.4f);
        Assert.False(g.isGameStart);
        Wait(.2f);
        Assert.Equal(6.3f, g.rollingDoor.transform.localPosition.y, 3);
        Assert.Equal(1, Ui(g).timerI.fillAmount, 2);
        string screen = Play.Screen();
        Assert.Contains($"coins 0/{GlobalVarS.targetMax}  served 0", screen);
        Assert.Contains("popup: Day 2 - 1 open!", screen);
        Assert.Equal("Map 2", g.envi.transform.GetChild(0).gameObject.name);
        for (int i = 0; i < GameScene.fruits.Length; i++)
        {// level 2 stage 1 opens 8 boxes
            // The collider decides whether the box can be clicked, and the first child is its
            // visible content. The two must agree for every box.
            Assert.Equal(i < 8, Box(g, i).GetComponent<Collider>().enabled);
            Assert.Equal(i < 8, Box(g, i).GetChild(0).gameObject.activeSelf);
        }
    }

    [Fact]
    public void CustomersComeAskForAnOpenFruitAndLosePatience()
    {
        GameS g = Load();
        // No customer has arrived by 6.4 s, although the day started at about 1.6 s.
        Wait(6.4f);
        Assert.Empty(Out(g));
        CostumerS c = FirstReady(g);
        Assert.InRange(c.fruitSelectKe, 0, 4);
        Assert.Same(g.fruitIc[c.fruitSelectKe], c.fruitReqImg.sprite);
        Image bg = c.barPat.transform.parent.GetComponent<Image>();
        // A green-leaning background shows full patience, and after the wait it must turn
        // red-leaning.
        Assert.True(bg.color.g > bg.color.r);
        ParticleSystem angry = Part(g.arrPosServ.transform.GetChild(4), 1);
        // The angry effect on spot 4 must start between 13.8 s and 14.2 s after the customer is
        // ready.
        Wait(13.8f);
        Assert.False(angry.isPlaying);
        Wait(.4f);
        Assert.True(angry.isPlaying);
        Assert.Equal(.29f, c.barPat.fillAmount, 1);
        Assert.True(bg.color.r > bg.color.g);
    }

    [Fact]
    public void TakeAFruitAndPutItBack()
    {
        GameS g = Load();
        Image hand = Ui(g).slotInHandFruit;
        Play.Do("fruit 2");// the shutter is still closed
        Assert.Null(hand.sprite);
        Wait(1.6f);
        Play.Do("fruit 2");
        Assert.Equal("Banana", hand.sprite.name);
        Play.Do("fruit 3");
        Assert.Equal("Banana", hand.sprite.name);
        Play.Do("fruit 2");
        Assert.Null(hand.sprite);
        Play.Do("fruit 3");
        Play.Do("trash");
        Assert.Null(hand.sprite);
        Play.Do("fruit 7");// closed on day 1-1
        Assert.Null(hand.sprite);
    }

    [Fact]
    public void NewFruitsSparkleUntilFirstClickedAndTheClickIsSaved()
    {
        GameS g = Load(1, 0);
        Wait(1.6f);
        // On level 2 stage 1, boxes 5 to 7 are the newly opened fruits. Box 4 was already open and
        // box 8 is closed, so neither sparkles.
        Assert.Equal(new[] { false, true, true, true, false }, new[] { 4, 5, 6, 7, 8 }.Select(i => Part(Box(g, i), 1).isPlaying));
        Play.Do("fruit 5");
        Assert.False(Part(Box(g, 5), 1).isPlaying);
        // Only index 5 is set, which shows the click is saved per fruit and is written at once.
        Assert.Equal("0,0,0,0,0,1,0,0,0,0", PlayerPrefs.GetString("arrNewFruitClick", ""));
        g = Load(1, 0);
        Wait(.1f);
        Assert.False(Part(Box(g, 5), 1).isPlaying);
        Assert.True(Part(Box(g, 6), 1).isPlaying);
    }

    [Theory]
    [InlineData(0, 40)]
    [InlineData(1, 30)]
    [InlineData(2, 20)]
    [InlineData(3, 10)]
    public void ServedCustomerPaysByPatienceLeftAndEachWrongFruitCostsFiveSeconds(int wrong, int coins)
    {
        GameS g = Load();
        CostumerS c = FirstReady(g);
        for (int i = 0; i < wrong; i++)
        {
            // (k + 1) % 5 is always another of the five fruits a customer can ask for. For
            // example, a request for 4 gets fruit 0.
            Play.Do("fruit " + (c.fruitSelectKe + 1) % 5);
            Click(g, c);
        }
        Wait(.02f);
        // Each wrong fruit takes a quarter off the patience bar. Three wrong fruits leave 0.25 of
        // the bar.
        Assert.Equal(1 - wrong * .25f, c.barPat.fillAmount, .01f);
        Play.Do("fruit " + c.fruitSelectKe);
        Click(g, c);
        Assert.Equal("Satisfied", c.transform.GetChild(0).GetComponent<Animator>().lastTrigger);
        // The coins and the served count update between 1.9 s and 2.1 s after the serve, not at
        // the click.
        Wait(1.9f);
        Assert.Equal("0", Ui(g).cosT.text);
        Wait(.2f);
        // Pay drops by 10 coins for each wrong fruit: 0 wrong pays 40 and 3 wrong pays 10.
        Assert.Equal(coins + "/" + GlobalVarS.targetMax, Ui(g).targetT.text);
        Assert.Equal("1", Ui(g).cosT.text);
        Assert.Contains("sound " + (c.jenisKel == 0 ? "Hm_YM" : "Hm_YF"), Debug.printed);
        Assert.Contains("sound Coin", Debug.printed);
        Assert.Equal(wrong > 0, Debug.printed.Contains("sound " + (c.jenisKel == 0 ? "Hm_NM" : "Hm_NF")));
        WaitUntil(() => !c.gameObject.activeSelf);
        Assert.DoesNotContain(c.gameObject, g.arrCosServ);
    }

    [Fact]
    public void CustomersStandOnFreeSpotsAndOneOutOfPatienceLeavesUnpaidFreeingItsSpot()
    {
        GameS g = Load();
        CostumerS first = FirstReady(g);
        Transform spot = g.arrPosServ.transform.GetChild(4);
        Assert.Equal(spot.position, first.transform.position);
        bool twoAtOnce = false;
        WaitUntil(() =>
        {
            CostumerS[] standing = Out(g).Where(c => c.isSiap && !c.isKelar).ToArray();
            // Checked on every poll: no two standing customers ever share a position, and the
            // served list never holds more than five.
            Assert.Equal(standing.Length, standing.Select(c => c.transform.position).Distinct().Count());
            Assert.InRange(g.arrCosServ.Count, 0, 5);
            twoAtOnce |= standing.Length > 1;
            return first.isKelar;
        });
        Assert.True(twoAtOnce);
        Assert.False(spot.GetComponent<cosToServ>().isIsi);
        Assert.Equal("0", Ui(g).cosT.text);
        WaitUntil(() => !first.gameObject.activeSelf);
        Assert.DoesNotContain(first.gameObject, g.arrCosServ);
        Assert.Equal("0/" + GlobalVarS.targetMax, Ui(g).targetT.text);
        // The freed spot must later be taken by another customer.
        WaitUntil(() => Out(g).Any(c => c.isSiap && c.transform.position.Equals(spot.position)));
    }

    [Fact]
    public void DayEndsOnceTimeIsUpAndTheLastCustomerHasLeft()
    {
        GlobalVarS.timerMax = 3;// up before the first customer comes
        GameS g = Load();
        Wait(4.6f);
        Assert.True(g.isGamekelar);
        Wait(1.6f);
        // By 6.2 s after loading, the shutter has closed back down to this height and the play UI
        // is hidden.
        Assert.Equal(2.192613f, g.rollingDoor.transform.localPosition.y, 3);
        Assert.False(g.canvasUI.activeSelf);
        Assert.Contains("RESULT coins 0/" + GlobalVarS.targetMax + ": Target not reached..", Play.Screen());

        GlobalVarS.timerMax = 6;// up while the first customer is out
        g = Load();
        Wait(7.6f);
        // At 7.6 s exactly one customer is out. With a 6 s timer, the day must not end until that
        // customer has left.
        CostumerS c = Assert.Single(Out(g));
        Assert.False(g.isGamekelar);
        WaitUntil(() => !c.gameObject.activeSelf);
        Assert.True(g.isGamekelar);
    }

    [Fact]
    public void EscapePausesTheDayAndGoesOn()
    {
        GameS g = Load();
        Wait(3);
        Play.Do("esc");
        Assert.True(g.canvasPause.activeSelf);
        Assert.False(g.canvasUI.activeSelf);
        Assert.Equal(0, Time.timeScale);
        float fill = Ui(g).timerI.fillAmount;
        // With the time scale at 0, ten seconds of waiting move neither the timer nor customer
        // arrivals.
        Wait(10);
        Assert.Equal(fill, Ui(g).timerI.fillAmount);
        Assert.Empty(Out(g));
        Play.Do("esc");
        Assert.False(g.canvasPause.activeSelf);
        Assert.True(g.canvasUI.activeSelf);
        Assert.Equal(1, Time.timeScale);
        Wait(4);
        // Three seconds before the pause plus four after it passes the arrival time, so one
        // customer is out now.
        Assert.Single(Out(g));
    }

    [Fact]
    public void TutorialShowsFourStepsInOrderOnDayOneOneOnly()
    {
        GameS g = Load();
        Wait(1.6f);
        Text t = g.tutM.tutC.transform.GetChild(0).GetComponent<Text>();
        Assert.StartsWith("Costumer will come", t.text);
        // Picking and trashing a fruit before a customer is ready must not move the tutorial to
        // its next step.
        Play.Do("fruit 0");// step 2 is not due yet
        Play.Do("trash");
        Assert.StartsWith("Costumer will come", t.text);
        CostumerS c = FirstReady(g);
        Assert.StartsWith("Dont make", t.text);
        Play.Do("fruit " + c.fruitSelectKe);
        Assert.StartsWith("Click that fruit again", t.text);
        Click(g, c);
        Assert.StartsWith("Keep up", t.text);
        Wait(2.6f);
        Assert.False(g.tutM.tutC.activeSelf);

        // Stage 2 of day 1 shows no tutorial, even after a fruit is picked.
        g = Load(0, 1);
        Wait(1.6f);
        Play.Do("fruit 0");
        Assert.False(g.tutM.tutC.activeSelf);
    }

    [Fact]
    public void HomeAndRestartLoadTheirSceneWithTimeRunning()
    {
        GameS g = Load();
        Wait(2);
        Play.Do("pause");
        Assert.Equal(0, Time.timeScale);
        Play.Do("restart");
        // Restart and home both set the time scale back to 1, even though they were pressed while
        // paused.
        Assert.Equal(1, Time.timeScale);
        Assert.Equal("GameS", SceneManager.GetActiveScene().name);
        Assert.NotSame(g, Play.gm);
        Wait(2);
        Play.Do("pause");
        Play.Do("home");
        Assert.Equal(1, Time.timeScale);
        Assert.Equal("MenuS", SceneManager.GetActiveScene().name);
        Assert.Null(Play.gm);
    }

    [Fact]
    public void EffectsArePlayedByName()
    {
        Load();
        Wait(1.6f);
        Play.Do("fruit 0");
        Play.Do("trash");
        // The exact order is checked: the shutter sound, then picking up the fruit, then putting
        // it in the trash.
        Assert.Equal(new[] { "sound Garage", "sound Pick", "sound Put" }, Debug.printed);
    }
}
