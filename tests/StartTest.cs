/*
 * Plays the game through C_Start's text commands (press, drag, release, click, wait, focus, play,
 * escape) and checks state through C_Start.f_Print, the game's singletons, static counters and the
 * PlayerPrefs file. Every test gets a fresh save file from the constructor, and tests that need a
 * saved game write PlayerPrefs keys first and then load the scene again through LoadSaved. The
 * store path, static counters, singletons and Console.Out are shared process-wide, so test
 * parallelization is turned off.
 */
using System;
using System.IO;
using System.Linq;
using PSV;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Plays the game through the start's own scene and commands, with a fresh save file.</summary>
public class StartTest
{
    /// <summary>
    /// xUnit builds a new instance for each test, so this runs before every test with a new unique
    /// save path.
    /// </summary>
    public StartTest()
    {
        // The Guid makes the file name unique, so no file written by another test can be read
        // here.
        PlayerPrefs.path = Path.Combine(Path.GetTempPath(), "bears-test-" + Guid.NewGuid() + ".txt");
        // The path is set before Reload, so the reload reads this test's file rather than the
        // previous one.
        PlayerPrefs.Reload();
        // m_BearIdea is static and would otherwise carry the idea count over from the previous
        // test.
        C_GameData.m_BearIdea = 0;
        // No "Saved" key is written first, so this load starts a new game with the tutorial.
        C_Start.f_Load(Scenes.GameScene);
    }

    [Fact]
    public void NewGameShowsFirstBearOfEraZeroAndIdeasRise()
    {
        // The game scene is expected to run at 1.7 time scale; the exit test expects 1 in the main
        // menu.
        Assert.Equal(1.7f, Time.timeScale);
        var bear = Assert.Single(C_GameData.Instance.ml_Bear);
        Assert.Equal(0, bear.m_data.m_BearType);
        Assert.Equal(0, C_EpohaCwitch.Instance.m_CurentSceneCount);
        decimal before = C_GameData.m_BearIdea;

        C_Start.f_Command("wait 3");

        Assert.True(C_GameData.m_BearIdea >= before + 5);
        Assert.Contains("bear kind 0 era 0 at", C_Start.f_Print());
    }

    /// <summary>Loads a saved game, tutorial done, with bears of the given kinds on the bottom row.</summary>
    static void LoadSaved(params int[] kinds)
    {
        // Every key must be written before f_Load below, because the keys are only read when the
        // scene loads.
        PlayerPrefs.SetInt("Saved", 1);
        PlayerPrefs.SetInt("TutorialComplete", 1);
        PlayerPrefs.SetInt("BearCount", kinds.Length);
        for (int i = 0; i < kinds.Length; i++)
        {
            PlayerPrefs.SetInt("Bear" + i, kinds[i]);
            // Bears are spaced two units apart on row y = -2: kinds (0, 0, 1) go to x = -3, -1 and
            // 1.
            PlayerPrefs.SetFloat("BearX" + i, -3 + 2 * i);
            PlayerPrefs.SetFloat("BearY" + i, -2);
        }
        // Reset again because a test may call this after the constructor's load has already earned
        // ideas.
        C_GameData.m_BearIdea = 0;
        C_Start.f_Load(Scenes.GameScene);
    }

    static void Drag(C_Bear bear, Vector3 to)
    {
        Vector3 from = bear.transform.position;
        // Invariant formatting keeps '.' as the decimal separator whatever the culture, so -3.5 is
        // never written as "-3,5".
        C_Start.f_Command(FormattableString.Invariant($"press {from.x} {from.y}"));
        C_Start.f_Command(FormattableString.Invariant($"drag {to.x} {to.y}"));
        C_Start.f_Command(FormattableString.Invariant($"release {to.x} {to.y}"));
    }

    /// <summary>Saves the given skills (shop order) as bought at level 1.</summary>
    static void SaveBoughtSkills(params int[] skills)
    {
        // Both keys are set, so each listed skill loads as bought and at level 1.
        foreach (int skill in skills)
        {
            PlayerPrefs.SetInt("SkillBuy" + skill, 1);
            PlayerPrefs.SetInt("SkillLvl" + skill, 1);
        }
    }

    /// <summary>
    /// Sorting makes the comparison independent of list order, which changes as merges remove
    /// bears.
    /// </summary>
    static int[] Kinds() => C_GameData.Instance.ml_Bear.Select(b => b.m_data.m_BearType).OrderBy(k => k).ToArray();

    [Fact]
    public void DraggedBearMergesWithSameKindAndGoesBackFromOtherKindOrEmptySpot()
    {
        // bears[0] and bears[1] are kind 0 at x = -3 and -1; bears[2] is kind 1 at x = 1.
        LoadSaved(0, 0, 1);
        var bears = C_GameData.Instance.ml_Bear;
        C_Bear first = bears[0];
        Vector3 home = first.transform.position;

        // Dropping onto a bear of another kind, or onto empty space, must send the bear back to
        // its starting position and leave the kinds unchanged.
        Drag(first, bears[2].transform.position);
        Assert.Equal(home, first.transform.position);
        Drag(first, new Vector3(3, 2));
        Assert.Equal(home, first.transform.position);
        Assert.Equal(new[] { 0, 0, 1 }, Kinds());

        // Two kind-0 bears merge into one kind-1 bear, so kinds go from {0, 0, 1} to {1, 1}.
        Drag(first, bears[1].transform.position);
        Assert.Equal(new[] { 1, 1 }, Kinds());
        C_Start.f_Command("wait 1");
        Assert.Contains("float + 3.00", C_Start.f_Print());
        // Two kind-1 bears are expected to give 6 ideas per second, 3 each, matching the "+ 3.00"
        // float text.
        Assert.Equal(6m, C_GameData.m_BearIdeaPerSecond);
        Assert.StartsWith("6", C_GameController.Instance.m_IdeaCountPsText.text);
    }

    [Fact]
    public void MergingTheLastKindOfAnEraOpensTheNextEraButton()
    {
        // Two kind-3 bears merge into kind 4, the first kind expected to open the era-1 button.
        LoadSaved(3, 3);
        Assert.DoesNotContain("Era1Button", C_Start.f_Print());
        Drag(C_GameData.Instance.ml_Bear[0], C_GameData.Instance.ml_Bear[1].transform.position);
        Assert.Equal(new[] { 4 }, Kinds());
        Assert.Contains("Era1Button", C_Start.f_Print());
    }

    /// <summary>
    /// The expected strings keep three significant digits with a comma separator: 1234567 becomes
    /// "1,23M" and 345678901 becomes "345M"; 10^15 is shown as "∞".
    /// </summary>
    [Theory]
    [InlineData("999", 999)]
    [InlineData("1,23M", 1234567)]
    [InlineData("12,3M", 12345678)]
    [InlineData("345M", 345678901)]
    [InlineData("1,23Bil", 1234567890)]
    [InlineData("12,3Tril", 12345678901234)]
    [InlineData("∞", 1000000000000000)]
    public void CountersShortenLargeValues(string shown, long value)
    {
        Assert.Equal(shown, C_GameController.Instance.f_Format(value, "F0"));
    }

    [Fact]
    public void GameIsSavedEveryFiveGameSecondsAndOnFocusLost()
    {
        // With the 1.7 time scale, 2.5 and 3 waited seconds are 4.25 and 5.1 game seconds, which
        // bracket the five-second save.
        C_Start.f_Command("wait 2.5");
        Assert.False(File.Exists(PlayerPrefs.path));
        C_Start.f_Command("wait 0.5");
        Assert.Contains("Saved\t1", File.ReadAllText(PlayerPrefs.path));

        // The file is deleted so that the file found next can only come from the focus-lost save.
        File.Delete(PlayerPrefs.path);
        C_Start.f_Command("focus off");
        Assert.Contains("LastDate", File.ReadAllText(PlayerPrefs.path));
    }

    [Fact]
    public void AfterQuitANewStartRestoresProgressWithoutTheTutorial()
    {
        // These keys go in before LoadSaved, so the first load reads them and f_Quit writes them
        // back.
        PlayerPrefs.SetInt("Cry", 7);
        PlayerPrefs.SetInt("ShopCount0", 1);
        PlayerPrefs.SetInt("SkillLvl0", 2);
        PlayerPrefs.SetInt("SkillBuy0", 1);
        LoadSaved(0, 0);
        Drag(C_GameData.Instance.ml_Bear[0], C_GameData.Instance.ml_Bear[1].transform.position);
        C_Start.f_Command("wait 1");
        decimal ideas = C_GameData.m_BearIdea;
        C_Start.f_Quit();

        // Statics are cleared after Reload, so the restored values can only come from the file
        // that f_Quit wrote.
        PlayerPrefs.Reload();
        C_GameData.m_BearIdea = 0;
        C_GameData.m_BearCry = 0;
        C_Start.f_Load(Scenes.GameScene);

        Assert.Equal(new[] { 1 }, Kinds());
        Assert.True(C_GameData.m_BearIdea >= ideas);
        Assert.Equal(7, C_GameData.m_BearCry);
        // One earlier bear-shop purchase is expected to raise kind 0's price from the 10 shown at
        // count 0 to 12.
        Assert.Contains("shop kind 0: 12 ideas", C_Start.f_Print());
        Assert.Equal(2, C_ShopControl.instance.ml_priceSkil[0].m_lvlPUp);
        Assert.True(C_ShopControl.instance.ml_priceSkil[0].m_IsBuy);
        Assert.DoesNotContain("TutorialHand", C_Start.f_Print());
    }

    [Fact]
    public void TractorOffersIdeasMadeWhileAwayUpToItsLevelAndCollectingAddsThem()
    {
        SaveBoughtSkills(3);
        // LastDate is stored as the string form of DateTime.ToBinary, here 30 minutes in the past.
        PlayerPrefs.SetString("LastDate", DateTime.UtcNow.AddMinutes(-30).ToBinary().ToString());
        LoadSaved(1);
        Assert.Contains("shown TractorPanel", C_Start.f_Print());
        // One kind-1 bear makes 3 ideas per second, so 1800 seconds give 5400; the upper bound
        // allows a few seconds of slack.
        Assert.InRange(C_TractorCollect.instance.m_Offer, 5400, 5403);
        decimal ideas = C_GameData.m_BearIdea;
        C_Start.f_Command("click TractorCollect");
        Assert.True(C_GameData.m_BearIdea >= ideas + 5400);
        Assert.DoesNotContain("TractorPanel", C_Start.f_Print());

        // Five hours would give 54000, but the offer is expected to stop at 10800 (3600 s × 3),
        // the limit of a level-1 tractor.
        PlayerPrefs.SetString("LastDate", DateTime.UtcNow.AddHours(-5).ToBinary().ToString());
        C_Start.f_Command("focus on");
        Assert.InRange(C_TractorCollect.instance.m_Offer, 10800, 10803);
    }

    /// <summary>Plays one command and returns what it printed.</summary>
    static string Played(string command)
    {
        var output = new StringWriter();
        TextWriter console = Console.Out;
        // Output is redirected only around the one command and then restored, so other commands
        // keep printing to the real console.
        Console.SetOut(output);
        C_Start.f_Command(command);
        Console.SetOut(console);
        return output.ToString();
    }

    /// <summary>
    /// SingleOrDefault throws if two windows are active at once, so every use also checks that a
    /// window opens alone.
    /// </summary>
    static string Window() => C_WindowController.Instance.ml_Windows.SingleOrDefault(g => g.activeSelf)?.name;

    [Fact]
    public void EachButtonOpensItsWindowAloneAndBackClosesIt()
    {
        LoadSaved(0);
        var windows = new[] { ("Menu", "MenuWindow"), ("BearShop", "BearShopWindow"), ("ItemShop", "ItemShopWindow"),
            ("CrystallShop", "CrystallShopWindow"), ("Settings", "SetingsWindow") };
        foreach (var (button, window) in windows)
        {
            C_Start.f_Command("click " + button);
            Assert.Equal(window, Window());
        }
        C_Start.f_Command("click Back");
        Assert.Null(Window());
    }

    [Fact]
    public void SettingsAreKeptAfterARestartAndResetStartsANewGame()
    {
        LoadSaved(1, 1);
        C_Start.f_Command("click Settings");
        C_Start.f_Command("click Lang");
        C_Start.f_Command("click Sound");
        // Lang and Sound are toggled without output; only the music toggle is expected to print
        // its new state.
        Assert.Equal("music: off\n", Played("click Music").Replace("\r", ""));
        C_Start.f_Quit();
        PlayerPrefs.Reload();
        // Music stays off after the restart, so "play" is expected to print no music line.
        Assert.DoesNotContain("music:", Played("play"));

        Assert.Contains("texts Мишки Навыки Настройки Меню", C_Start.f_Print());
        Assert.False(GameSettings.IsSoundsEnabled());
        C_Start.f_Command("click Settings");
        // Reset is expected to restore the new-game state: one kind-0 bear, English texts, sound
        // and music on, and the tutorial.
        C_Start.f_Command("click Reset");
        Assert.Equal(new[] { 0 }, Kinds());
        Assert.Contains("texts Bears Skills Settings Menu", C_Start.f_Print());
        Assert.True(GameSettings.IsSoundsEnabled() && GameSettings.IsMusicEnabled());
        Assert.Contains("shown TutorialHand", C_Start.f_Print());
    }

    [Fact]
    public void ExitAndEscapeSaveAndGoToTheMainMenuAndPlayRestores()
    {
        LoadSaved(0, 0);
        Drag(C_GameData.Instance.ml_Bear[0], C_GameData.Instance.ml_Bear[1].transform.position);
        C_Start.f_Command("click Menu");
        C_Start.f_Command("click Exit");
        // Exit must save before leaving: after Reload, "play" restores the merged kind-1 bear.
        Assert.Equal(Scenes.MainMenu, C_Start.m_Scene);
        Assert.Equal(1, Time.timeScale);
        PlayerPrefs.Reload();
        C_Start.f_Command("play");
        Assert.Equal(new[] { 1 }, Kinds());

        C_Start.f_Command("escape");
        Assert.Equal(Scenes.MainMenu, C_Start.m_Scene);
    }

    [Fact]
    public void SwitchingToAnOpenedEraShowsItsBearsWithPairHintsAndAsksForARatingOnce()
    {
        // The bears are four of kind 3, one of kind 0 and two of kind 5; merging the kind-3 pairs
        // gives two kind-4 bears.
        LoadSaved(3, 3, 3, 3, 0, 5, 5);
        var bears = C_GameData.Instance.ml_Bear.ToList();
        Drag(bears[0], bears[1].transform.position);
        Drag(bears[2], bears[3].transform.position);
        Assert.Contains("era buttons: Era0Button Era1Button", C_Start.f_Print());
        Assert.Contains("shown EraHand", C_Start.f_Print());
        C_Start.f_Command("wait 36");

        Assert.Contains("music: era_music_1", Played("click Era1Button"));
        Assert.Equal(1, C_EpohaCwitch.Instance.m_CurentSceneCount);
        Assert.DoesNotContain("EraHand", C_Start.f_Print());
        Assert.Contains("shown RateMe", C_Start.f_Print());
        C_Start.f_Command("click RateMeClose");
        // After the kind-5 merge, the two kind-4 bears are expected to show pair hints attached to
        // themselves.
        Drag(bears[5], bears[6].transform.position);
        C_Start.f_Command("wait 2.5");
        var pair = C_GameData.Instance.ml_Bear.Where(b => b.m_data.m_BearType == 4).ToList();
        Assert.All(pair, b => Assert.True(b.hint.gameObject.activeInHierarchy && b.hint.transform.parent == b.transform));

        C_Start.f_Command("click Era0Button");
        Assert.Equal(0, C_EpohaCwitch.Instance.m_CurentSceneCount);
        // The rate prompt must not come back on the second era switch.
        Assert.DoesNotContain("RateMe", C_Start.f_Print());
    }

    [Fact]
    public void BearShopListsReachedKindsTopDownAndABuyPaysAddsTheBearAndRaisesThePrice()
    {
        // Ideas are saved as a string and gems as an int.
        PlayerPrefs.SetString("Idea", "60");
        PlayerPrefs.SetInt("Cry", 2);
        LoadSaved(0, 1);
        C_Start.f_Command("click BearShop");
        string shop = C_Start.f_Print();
        // The kind-1 line must come before the kind-0 line; IndexOf returns -1 if it is missing,
        // which fails the range.
        Assert.InRange(shop.IndexOf("shop kind 1: 50 ideas [buy], 2 gems [buy]"), 0, shop.IndexOf("shop kind 0:"));
        Assert.DoesNotContain("shop kind 2", shop);

        // The first buy spends 50 of the 60 ideas; 10 left is below the raised price, so the
        // second click is refused.
        C_Start.f_Command("click BuyCoin1");
        Assert.Contains("can't be clicked", Played("click BuyCoin1"));
        // The gem buy spends both gems, leaving (10, 0) and three kind-1 bears.
        C_Start.f_Command("click BuyGem1");
        Assert.Equal((10, 0), (C_GameData.m_BearIdea, C_GameData.m_BearCry));
        Assert.Equal(new[] { 0, 1, 1, 1 }, Kinds());
        Assert.Equal(4, C_EpohaCwitch.Instance.ml_BearContainers[0].transform.childCount);
        Assert.Contains("shop kind 1: 66 ideas, 3 gems", C_Start.f_Print());
    }

    [Fact]
    public void RewardedAdGivesTheOfferedBear()
    {
        LoadSaved(0);
        C_Start.f_Command("click BearShop");
        Assert.Contains("shop kind 0: 10 ideas, 1 gems, ad [free]", C_Start.f_Print());
        Assert.Contains("ad: rewarded video", Played("click Rewarded0"));
        Assert.Equal(new[] { 0, 0 }, Kinds());
    }

    [Fact]
    public void SkillsArePaidInIdeasOrGemsLevelUpAndStopAtTheTopLevel()
    {
        PlayerPrefs.SetString("Idea", "1000");
        PlayerPrefs.SetInt("Cry", 100);
        LoadSaved(0);
        C_Start.f_Command("click ItemShop");
        C_Start.f_Command("click SkillCoin0");
        // Level 1 costs about 100 ideas, leaving 900 of the 1000.
        Assert.InRange(C_GameData.m_BearIdea, 900, 901);
        for (int i = 0; i < 4; i++)
            C_Start.f_Command("click SkillGem0");
        // Four gem buys take the skill from level 1 to 5 and cost 20 of the 100 gems.
        Assert.Equal(80, C_GameData.m_BearCry);
        Assert.Contains("skill 0 level 5: 650 ideas, 5 gems\n", C_Start.f_Print().Replace("\r", ""));
        Assert.Contains("can't be clicked", Played("click SkillGem0"));
        Assert.Equal(5, C_ShopControl.instance.ml_priceSkil[0].m_lvlPUp);

        // The buy handlers themselves refuse a skill that costs more than the balance.
        (C_GameData.m_BearCry, C_GameData.m_BearIdea) = (3, 100);
        C_ShopControl.instance.f_BuyItem(1);
        C_ShopControl.instance.f_BuyItemIdea(1);
        Assert.Equal((3, 100m, 0), (C_GameData.m_BearCry, C_GameData.m_BearIdea, C_ShopControl.instance.ml_priceSkil[1].m_lvlPUp));
    }

    /// <summary>
    /// Returns the trimmed tutorial-hand line, or null when the hand is hidden.
    /// </summary>
    static string Hand() => C_Start.f_Print().Split('\n').FirstOrDefault(l => l.StartsWith("shown TutorialHand"))?.Trim();

    [Fact]
    public void TutorialGoesOnOnlyByEachStepsOwnActionAndIsNotShownAfterARestart()
    {
        C_Bear bear = C_GameData.Instance.ml_Bear[0];
        Vector3 home = bear.transform.position;
        // The new game from the constructor is in the tutorial: the drag must not move the bear,
        // and clicks outside the current step must not move it on.
        C_Start.f_Command(FormattableString.Invariant($"press {home.x} {home.y}"));
        C_Start.f_Command("drag 3 3");
        Assert.Equal(home, bear.transform.position);
        C_Start.f_Command("release 3 3");
        foreach (string command in new[] { "click ItemShop", "click Back", "click BearShop", "click Back", "click BearShop" })
            C_Start.f_Command(command);
        Assert.Equal("shown TutorialHand at BuyCoin0", Hand());
        C_Start.f_Command("click BuyCoin0");
        Assert.Equal("shown TutorialHand at Bears0", Hand());
        C_Start.f_Command("click Back");
        C_Start.f_Command("click ItemShop");
        C_Start.f_Command("click Back");
        var bears = C_GameData.Instance.ml_Bear;
        Drag(bears[0], bears[1].transform.position);
        Assert.Equal("shown TutorialHand at ItemShop", Hand());
        C_Start.f_Command("click ItemShop");
        // 100 ideas are enough for the SkillCoin0 step that the hand points at next.
        C_GameData.m_BearIdea = 100;
        C_Start.f_Command("click Back");
        C_Start.f_Command("click ItemShop");
        Assert.Equal("shown TutorialHand at SkillCoin0", Hand());
        // While that step is pending, other buttons are refused; once it is done, Menu clicks
        // without output.
        Assert.Contains("can't be clicked", Played("click Menu"));
        C_Start.f_Command("click SkillCoin0");
        Assert.Null(Hand());
        Assert.Equal("", Played("click Menu"));

        C_Start.f_Quit();
        PlayerPrefs.Reload();
        C_Start.f_Load(Scenes.GameScene);
        Assert.Null(Hand());
    }

    [Fact]
    public void SkillsPanelSlidesAndBoughtSkillsCreateMergeAndSpeedUpIdeas()
    {
        // Skills 0, 1, 2 and 6 are saved as bought, which makes the four panel buttons usable.
        SaveBoughtSkills(0, 1, 2, 6);
        LoadSaved(0, 0, 0, 0);
        C_Start.f_Command("click SkillsPanelButton");
        C_Start.f_Command("click SkillCreate");
        C_Start.f_Command("click SkillCollide");
        C_Start.f_Command("wait 1");
        Assert.Contains("skills panel at y -2.0: SkillCreate 9 SkillIdeaFast X SkillCollide 9 SkillCreateGrade X", C_Start.f_Print());
        C_Start.f_Command("wait 5");
        // Within five seconds the create and merge skills are expected to turn four kind-0 bears
        // into {0, 0, 1, 1}.
        Assert.Equal(new[] { 0, 0, 1, 1 }, Kinds());

        C_Start.f_Command("click SkillCreate");
        C_Start.f_Command("click SkillCollide");
        decimal ideas = C_GameData.m_BearIdea;
        C_Start.f_Command("wait 3");
        // Ideas gained in 3 seconds with both skills off become the baseline; the fast-ideas skill
        // must beat it by more than half.
        decimal normal = C_GameData.m_BearIdea - ideas;
        C_Start.f_Command("click SkillIdeaFast");
        ideas = C_GameData.m_BearIdea;
        C_Start.f_Command("wait 3");
        Assert.True(C_GameData.m_BearIdea - ideas > normal * 1.5m);
        Assert.Equal(new[] { 0, 0, 1, 1 }, Kinds());

        C_Start.f_Command("click SkillsPanelButton");
        C_Start.f_Command("wait 1");
        // Clicking the panel button again slides the panel from y -2.0 down to -3.0.
        Assert.Contains("skills panel at y -3.0: SkillCreate X", C_Start.f_Print());
    }

    [Fact]
    public void PowerUpComesAfterTheDelayOfItsSkillLevelAndDoublesIdeasForItsTime()
    {
        SaveBoughtSkills(4, 5);
        LoadSaved(0);
        // The power-up must appear between 29 and 30 waited seconds.
        C_Start.f_Command("wait 29");
        Assert.DoesNotContain("shown PowerUp", C_Start.f_Print());
        C_Start.f_Command("wait 1");
        Assert.Contains("shown PowerUp", C_Start.f_Print());

        C_Start.f_Command("click PowerUp");
        Assert.DoesNotContain("shown PowerUp", C_Start.f_Print());
        decimal ideas = C_GameData.m_BearIdea;
        C_Start.f_Command("wait 8.5");
        // During the power-up, 8.5 seconds must give at least 27 ideas; the next 3 seconds, after
        // it ends, give at most 7.
        Assert.True(C_GameData.m_BearIdea - ideas >= 27);
        ideas = C_GameData.m_BearIdea;
        C_Start.f_Command("wait 3");
        Assert.True(C_GameData.m_BearIdea - ideas <= 7);
    }
}
