/*
 * The start (the host's part): loads the play scene, runs frames at 30 a second and plays typed
 * commands, one a line, from standard input. See README for the commands.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Text;
using PSV;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Runs the game without a window: one typed line becomes input, some frames and, on request, a
/// printed report.
/// </summary>
public static class C_Start
{
    public const float FRAME = 1f / 30;
    /// <summary>
    /// Set when a scene switch is asked for during a frame. f_Frames loads that scene only after
    /// the step ends, so the scene is never rebuilt mid-frame.
    /// </summary>
    static Scenes? m_Pending;
    public static Scenes m_Scene;

    public static void Main()
    {
        f_Load(Scenes.GameScene);
        string line;
        // ReadLine returns null at end of input, which ends the game the same way "quit" does.
        while ((line = Console.ReadLine()) != null && f_Command(line)) { }
        f_Quit();
    }

    public static void f_Load(Scenes scene)
    {
        // The hook is set again on every load, and it only records the requested scene.
        SceneLoader.onSwitch = s => m_Pending = s;
        Host.Clear();
        m_Scene = scene;
        if (scene == Scenes.GameScene)
            C_SceneBuilder.f_Build();
        else
            Console.WriteLine("main menu (type 'play')");
        // One frame is stepped straight away, so the new scene runs before the next command reads
        // it.
        f_Frames(1);
    }

    public static void f_Frames(int count)
    {
        // The load inside the loop steps a frame of its own that isn't counted, and the remaining
        // frames then run in the new scene.
        for (int i = 0; i < count; i++)
        {
            Host.Step(FRAME);
            if (m_Pending is Scenes s)
            {
                m_Pending = null;
                f_Load(s);
            }
        }
    }

    static void f_Mouse(string[] w, bool down, bool held, bool up)
    {
        // Invariant culture makes "1.5" parse the same in any locale. Missing words throw
        // IndexOutOfRangeException, which f_Command catches.
        Input.mousePosition = new Vector3(float.Parse(w[1], CultureInfo.InvariantCulture), float.Parse(w[2], CultureInfo.InvariantCulture));
        Input.mouseDown = down;
        Input.mouseHeld = held;
        Input.mouseUp = up;
        f_Frames(1);
    }

    /// <summary>Plays one typed command; false once the player quits.</summary>
    public static bool f_Command(string line)
    {
        string[] w = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (w.Length == 0)
            return true;
        try
        {
            switch (w[0])
            {
                // Seconds become whole frames: "wait 2" steps 60 and "wait 0.1" steps 3.
                case "wait": f_Frames((int)Math.Round(float.Parse(w[1], CultureInfo.InvariantCulture) / FRAME)); break;
                case "press": f_Mouse(w, true, true, false); break;
                case "drag": f_Mouse(w, false, true, false); break;
                case "release": f_Mouse(w, false, false, true); break;
                case "click":
                    // A null from Host.Find counts as no such object. A target without a
                    // Selectable, or one whose Click returns false, reports that it can't be
                    // clicked. A frame is stepped in every case.
                    var target = Host.Find(w[1]);
                    if (target == null)
                        Console.WriteLine("error: nothing shown is named " + w[1]);
                    else if (!(target.GetComponent<Selectable>()?.Click() ?? false))
                        Console.WriteLine("error: " + w[1] + " can't be clicked now");
                    f_Frames(1);
                    break;
                case "escape": Input.escape = true; f_Frames(1); break;
                // Any word other than "on" takes focus away.
                case "focus": Host.Focus(w[1] == "on"); f_Frames(1); break;
                // Printing steps no frame, so it shows the state after the last command.
                case "print": Console.Write(f_Print()); break;
                // This reloads the play scene even when it is already shown, and drops any switch
                // still pending.
                case "play": m_Pending = null; f_Load(Scenes.GameScene); break;
                case "quit": return false;
                default: Console.WriteLine("error: unknown command " + w[0]); break;
            }
        }
        catch (Exception e) when (e is IndexOutOfRangeException || e is FormatException)
        {
            Console.WriteLine("error: bad arguments in '" + line + "'");
        }
        return true;
    }

    /// <summary>Closing the game: the window loses focus, then what is kept is written.</summary>
    public static void f_Quit()
    {
        Host.Focus(false);
        PlayerPrefs.Save();
    }

    public static string f_Print()
    {
        var sb = new StringBuilder();
        sb.AppendLine(string.Format(CultureInfo.InvariantCulture, "time {0:0.0} scale {1}", Time.time, Time.timeScale));
        if (m_Scene != Scenes.GameScene)
            return sb.AppendLine("main menu").ToString();
        var gc = C_GameController.Instance;
        sb.AppendLine("ideas " + gc.m_IdeaCountText.text + " | " + gc.m_IdeaCountPsText.text + " | gems " + gc.m_CryCountPsText.text);
        var epoha = C_EpohaCwitch.Instance;
        sb.AppendLine("era " + epoha.m_CurentSceneCount + " | era buttons: " + string.Join(" ", epoha.ml_EpochaBut.Where(b => b.activeSelf).Select(b => b.name)));
        foreach (var bear in C_GameData.Instance.ml_Bear)
            sb.AppendLine("bear kind " + bear.m_data.m_BearType + " era " + C_InitGame.Instance.f_GetToEpoha(bear.m_data.m_BearType) + " at " + bear.transform.localPosition);
        // The first shown window in WindowType order, or "none".
        string window = C_WindowController.Instance.ml_Windows.FirstOrDefault(g => g.activeSelf)?.name ?? "none";
        sb.AppendLine("window " + window + " | texts " + string.Join(" ", C_Locale.Instance.ml_Texts.Select(t => t.m_Text.text)));
        var shop = C_ShopControl.instance;
        // Rows are listed in their order among siblings, not by kind, and hidden rows are skipped.
        // bearId gives the kind used to index the price lists.
        foreach (var coin in shop.ml_bearShopButtonsCoin.OrderBy(b => b.transform.parent.GetSiblingIndex()))
        {
            var price = coin.GetComponent<C_Price>();
            int i = price.bearId;
            if (!shop.ml_ShopElement[i].panel.activeSelf)
                continue;
            sb.AppendLine("shop kind " + i + ": " + shop.ml_PriceText[i].text + " ideas" + (coin.interactable ? " [buy]" : "")
                + ", " + shop.ml_PriceCryText[i].text + " gems" + (shop.ml_bearShopButtonsCry[i].interactable ? " [buy]" : "")
                + (price._rewardedButton.activeSelf ? ", ad [free]" : ""));
        }
        // Skill lines appear only while the skills shop is open, because that is when Host.Find
        // can reach the level labels.
        if (window == "ItemShopWindow")
            for (int i = 0; i < shop.ml_priceSkil.Count; i++)
                sb.AppendLine("skill " + i + " level " + Host.Find("SkillLvl" + i).GetComponent<Text>().text + ": " + shop.ml_SkilsPriseText[i].text + " ideas"
                    + (shop.ml_skillsShopButtonsCoin[i].interactable ? " [buy]" : "") + ", " + shop.ml_SkilsCryPriseText[i].text + " gems"
                    + (shop.ml_skillsShopButtonsCry[i].interactable ? " [buy]" : ""));
        // Only the objects Host.Find returns are listed. The tutorial hand is reported by the name
        // of its current step's target instead of a position.
        foreach (var shown in new[] { "TutorialHand", "EraHand", "RateMe", "TractorPanel", "PowerUp", "Hren", "HintArrow0", "HintArrow1", "HintArrow2", "HintArrow3" }.Select(Host.Find).Where(g => g != null))
            sb.AppendLine("shown " + shown.name + " at " + (shown.name == "TutorialHand" ? C_TutorialController.Instance.ml_StepTargets[C_TutorialController.Instance.m_Step].name : shown.transform.position.ToString()));
        var panel = C_SkillsPanelControl.instance.transform;
        sb.AppendLine(string.Format(CultureInfo.InvariantCulture, "skills panel at y {0:0.0}:", panel.localPosition.y) + string.Concat(panel.Cast<Transform>()
            .Where(t => t.gameObject.activeSelf).Select(t => " " + t.name + " " + t.GetComponent<C_SkillButton>().Timer.text)));
        // The floating "+ IPS" text is listed only while it shows something.
        if (gc.m_IPSWhatPlus.text != "")
            sb.AppendLine("float " + gc.m_IPSWhatPlus.text + " at " + gc.m_IPSWhatPlus.transform.position);
        return sb.ToString();
    }
}
