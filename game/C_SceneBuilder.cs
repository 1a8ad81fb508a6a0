/*
 * The host's part: builds the play scene in code as the scene file would hold it, and fills what the
 * inspector would (eras, counters, windows, both shops, the skills panel, hints, tutorial, rate-me)
 * and wires the buttons. Art is missing: every object is a blank placeholder.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PSV;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Builds the whole play scene in one call. The per-kind tables hold KINDS entries each and the
/// skill tables hold one entry for each name in SKILLS, in the same order, because the loops below
/// index them side by side.
/// </summary>
public static class C_SceneBuilder
{
    /// <summary>
    /// Each of IPS, PRICE and PRICE_CRY has twelve entries. The three eras cover kinds 4i to 4i+3,
    /// which is 0 to 11, so every kind maps to exactly one era.
    /// </summary>
    public const int KINDS = 12;
    public const int EPOHAS = 3;
    /// <summary>
    /// The order here fixes which C_SkillButton and which level label each skill gets: index 0 is
    /// the create button, index 6 is the grade button.
    /// </summary>
    public static readonly string[] SKILLS = { "Create", "IdeaFast", "Collide", "Tractor", "PowerUpTime", "PowerUpDalay", "CreateGrade" };

    /// <summary>
    /// Ideas a bear of each kind earns each game second. f_Merge stops when the next kind reaches
    /// ml_IPSF.Count, so the length of this table sets the last kind.
    /// </summary>
    static readonly decimal[] IPS = { 1, 3, 8, 20, 50, 120, 300, 750, 2000, 5000, 12000, 30000 };
    /// <summary>
    /// Starting idea prices. f_CalculatePrice multiplies an entry by 1.15 once for each purchase
    /// and rounds it: kind 1 bought twice costs 50 × 1.3225 = 66.125, shown as 66.
    /// </summary>
    static readonly decimal[] PRICE = { 10, 50, 250, 1200, 6000, 30000, 150000, 750000, 4000000, 20000000, 100000000, 500000000 };
    /// <summary>
    /// Starting gem prices, grown in the same way: kind 3 bought once costs 5 × 1.15 = 5.75,
    /// rounded to 6.
    /// </summary>
    static readonly decimal[] PRICE_CRY = { 1, 2, 3, 5, 8, 12, 18, 27, 40, 60, 90, 135 };
    /// <summary>
    /// Gem prices of the skills. They are kept as float, so they are cast to int for the price
    /// label and to decimal for C_Price._value.
    /// </summary>
    static readonly float[] SKILL_PRICE = { 5, 5, 10, 10, 5, 5, 15 };
    static readonly decimal[] SKILL_PRICE_IDEA = { 100, 200, 500, 1000, 300, 300, 2000 };
    /// <summary>
    /// Every skill tops out at level 5 except the last one, whose cap is KINDS - 1 = 11.
    /// </summary>
    static readonly int[] SKILL_MAX = { 5, 5, 5, 5, 5, 5, KINDS - 1 };

    /// <summary>
    /// The object is parented before its position is set, so x and y are relative to the parent (or
    /// to the world when parent is null), and z stays 0.
    /// </summary>
    static GameObject Make(string name, Transform parent, float x = 0, float y = 0, bool active = true)
    {
        var go = new GameObject(name);
        go.transform.SetParent(parent, false);
        go.transform.localPosition = new Vector3(x, y);
        go.SetActive(active);
        return go;
    }

    static Text Label(string name, Transform parent, string text)
    {
        var t = Make(name, parent).AddComponent<Text>();
        t.text = text;
        return t;
    }

    /// <summary>
    /// onClick takes a UnityAction, so the plain Action is wrapped in a lambda.
    /// </summary>
    static Button Btn(string name, Transform parent, Action onClick, float x = 0, float y = 0, bool active = true)
    {
        var b = Make(name, parent, x, y, active).AddComponent<Button>();
        b.onClick.AddListener(() => onClick());
        return b;
    }

    /// <summary>
    /// The listener reads C_GameController.Instance only when clicked, so the controller doesn't
    /// have to exist yet while the button is built.
    /// </summary>
    static Button Typed(string name, Transform parent, ButtonType type, bool active = true)
    {
        var go = Make(name, parent, 0, 0, active);
        var bt = go.AddComponent<C_ButtonType>();
        bt.me_ButtonType = type;
        go.AddComponent<Image>();
        var b = go.AddComponent<Button>();
        b.onClick.AddListener(() => C_GameController.Instance.f_ButClick(bt));
        return b;
    }

    /// <summary>A shop buy button: price label as child 0 and a Plus child that buys too.</summary>
    static Button Buy(string name, Transform parent, string priceName, string price, Action onClick, out Text label)
    {
        var b = Btn(name, parent, onClick);
        label = Label(priceName, b.transform, price);
        // Plus gets the same handler as its parent, so a click on either one buys once.
        Btn("Plus", b.transform, onClick);
        return b;
    }

    public static void f_Build()
    {
        // The MainCamera tag is what lets Camera.main, used by C_Bear.f_Move, find this camera. At
        // z -10 it looks toward the bears, which sit near z 0.
        var cam = Make("Main Camera", null, 0, 0);
        cam.transform.localPosition = new Vector3(0, 0, -10);
        cam.tag = "MainCamera";
        cam.AddComponent<Camera>();
        var wall = cam.AddComponent<BoxCollider>();
        wall.center = new Vector3(0, 0, 5);
        wall.size = new Vector3(100, 100, 1);
        wall.enabled = false;
        Make("EventSystem", null).AddComponent<UnityEngine.EventSystems.EventSystem>();

        // Start order: the era switcher shows era 0 first, then C_GameController's f_Init may switch
        // eras and prices the creature shop before C_ShopControl.Start reverses the coin list.
        var epoha = Make("Epohas", null).AddComponent<C_EpohaCwitch>();
        // All the managers share one object. C_GameData, C_InitGame and C_Distance set their
        // static Instance in Awake, and other components reach them through it.
        var game = Make("Game", null);
        var gc = game.AddComponent<C_GameController>();
        var data = game.AddComponent<C_GameData>();
        var init = game.AddComponent<C_InitGame>();
        var shop = game.AddComponent<C_ShopControl>();
        game.AddComponent<C_Distance>();
        game.AddComponent<C_SaveData>();
        var tractor = game.AddComponent<C_TractorCollect>();
        var power = game.AddComponent<C_PowerUpManager>();
        var tutorial = game.AddComponent<C_TutorialController>();
        var windows = game.AddComponent<C_WindowController>();
        var locale = game.AddComponent<C_Locale>();

        // ToList gives the game its own lists, so changes at runtime leave the static tables
        // alone. Each kind starts with a fresh C_ShopItem: locked, with no purchases.
        // f_InitNewBear unlocks a kind the first time one of its bears appears.
        data.ml_IPSF = IPS.ToList();
        data.ml_BearPriceStart = PRICE.ToList();
        data.ml_BearPriceStartCry = PRICE_CRY.ToList();
        data.ml_ShopItem = Enumerable.Range(0, KINDS).Select(i => new C_ShopItem()).ToList();
        // A 4 × 3 grid with x from -3 to 3 and y from -2 to 2 gives twelve spots, as many as
        // m_MaxBearsInEpoha lets a container hold. f_SetPosBear treats a spot as taken when a bear
        // stands within 0.5 of it.
        foreach (float x in new[] { -3f, -1f, 1f, 3f })
            foreach (float y in new[] { -2f, 0f, 2f })
                init.ml_Spots.Add(new Vector3(x, y));

        var canvas = Make("Canvas", null).transform;
        // Starts hidden. C_InitGame.f_CloseHren shows or hides it.
        init.m_Hren = Make("Hren", canvas, 0, 0, false);
        gc.m_IdeaCountText = Label("IdeaCount", canvas, "0");
        gc.m_IdeaCountPsText = Label("IdeaPerSecond", canvas, "0");
        gc.m_CryCountPsText = Label("GemCount", canvas, "0");
        // This sits at the scene root rather than on the canvas. f_Print reports it only while its
        // text is not empty.
        gc.m_IPSWhatPlus = Make("IpsPlus", null).AddComponent<TextMesh>();
        gc.Dictor = game.AddComponent<AudioSource>();

        // Eras: scene root, bear container, jar container with a jar, selector toggle, music.
        var hints = Make("Hints", canvas);
        // Four arrows, hidden at first. They reach the era switcher's private _hint_arrows through
        // Set, and f_Print looks them up by the names HintArrow0 to HintArrow3.
        var arrows = new List<HintArrow>();
        for (int i = 0; i < 4; i++)
        {
            var a = Make("HintArrow" + i, hints.transform, 0, 0, false);
            a.AddComponent<Image>();
            arrows.Add(a.AddComponent<HintArrow>());
        }
        var toggles = new List<Toggle>();
        for (int i = 0; i < EPOHAS; i++)
        {
            // The copy is needed because the lambda would otherwise capture the loop variable
            // itself, and every button would switch to era 3 after the loop ends.
            int n = i;
            var scene = Make("Era" + i, null);
            epoha.ml_EpohaScenes.Add(scene);
            epoha.ml_BearContainers.Add(Make("Bears" + i, scene.transform));
            var jars = Make("Jars" + i, scene.transform);
            epoha.ml_JarContainer.Add(jars);
            var jar = Make("Jar" + i, jars.transform, 4, -3).AddComponent<C_Jar>();
            jar._pos = jar.transform.localPosition;
            // Era i holds kinds 4i to 4i+3. f_GetToEpoha takes the first era whose bound contains
            // a kind, so kind 9 maps to era 2.
            epoha.ml_Epohas.Add(new C_Epoha { _id = i, _bound = new C_Bound { firstItemNum = 4 * i, lastItemNum = 4 * i + 3 }, music = "era_music_" + i });

            // The three buttons sit at x -4, -2 and 0. Only era 0 starts on, matching the era
            // shown first.
            var toggle = Make("Era" + i + "Button", canvas, -4 + 2 * i, 4).AddComponent<Toggle>();
            toggle.isOn = i == 0;
            toggle.onValueChanged.AddListener(on =>
            {
                // Works as a toggle group that can't be switched off: one era is always on.
                if (on)
                {
                    // Turning the others off runs their listeners with on false. This toggle is
                    // already on at that point, so the All check fails and nothing flips back.
                    toggles.Where(t => t != toggle).ToList().ForEach(t => t.isOn = false);
                    C_EpohaCwitch.Instance.f_SceneSwitch(n);
                }
                else if (toggles.All(t => !t.isOn))
                    toggle.isOn = true;
            });
            // A toggle is added after its listener is attached. The listener reads toggles only
            // when clicked, so by then the list holds all three.
            toggles.Add(toggle);
            epoha.ml_EpochaBut.Add(toggle.gameObject);
        }
        // These fields are private, so reflection fills them.
        Set(epoha, "_hand", Make("EraHand", canvas, 0, 0, false));
        Set(epoha, "_hint_arrows", arrows);
        epoha.m_RateMe = Make("RateMe", canvas, 0, 0, false);
        Btn("RateMeClose", epoha.m_RateMe.transform, () => RateMePlugin.RateMeModule.CloseDialogue(false));

        // Top bar and windows.
        var menuBtn = Typed("Menu", canvas, ButtonType.eMenu);
        var bearShopBtn = Typed("BearShop", canvas, ButtonType.eBearShop);
        var itemShopBtn = Typed("ItemShop", canvas, ButtonType.eItemShop);
        var crystallBtn = Typed("CrystallShop", canvas, ButtonType.eCrystallShop);
        var panelBtn = Typed("SkillsPanelButton", canvas, ButtonType.eSkilsPanel);
        var settingsBtn = Typed("Settings", canvas, ButtonType.eSettings);
        // ml_Windows fills in the order Enum.GetValues gives. The lookups below index it with
        // (int)WindowType, so each value must equal its position. Every window starts hidden and
        // has its own Back button.
        foreach (WindowType w in Enum.GetValues(typeof(WindowType)))
        {
            var window = Make(w.ToString(), canvas, 0, 0, false);
            Typed("Back", window.transform, ButtonType.eBack);
            windows.ml_Windows.Add(window);
        }
        Typed("Exit", windows.ml_Windows[(int)WindowType.MenuWindow].transform, ButtonType.eExit);
        var settings = windows.ml_Windows[(int)WindowType.SetingsWindow].transform;
        Typed("Lang", settings, ButtonType.eLang);
        Typed("Sound", settings, ButtonType.eSound);
        Typed("Music", settings, ButtonType.eMusic);
        Typed("Reset", settings, ButtonType.eReset);

        // Each C_LocaleText lists its values in ml_Langs order, English then Russian. Its label
        // starts in English.
        locale.ml_Langs = new List<string> { "en", "ru" };
        foreach (var (button, en, ru) in new[] { (bearShopBtn, "Bears", "Мишки"), (itemShopBtn, "Skills", "Навыки"), (settingsBtn, "Settings", "Настройки"), (menuBtn, "Menu", "Меню") })
            locale.ml_Texts.Add(new C_LocaleText { m_Text = Label(button.name + "Label", button.transform, en), ml_Values = { en, ru } });

        // Creature shop: a row a kind, hidden until the kind is reached.
        var bearShop = windows.ml_Windows[(int)WindowType.BearShopWindow].transform;
        // Make gives a plain Transform, which `as RectTransform` would turn into null. Creating
        // the object with typeof(RectTransform) gives it a real one.
        gc.ms_BearShop = new GameObject("BearShopRect", typeof(RectTransform)).transform as RectTransform;
        gc.ms_BearShop.SetParent(bearShop, false);
        shop._scrollContent = Make("BearShopScroll", bearShop).AddComponent<Scrollbar>();
        var content = Make("BearShopContent", bearShop).transform;
        for (int i = 0; i < KINDS; i++)
        {
            int n = i;
            // A row stays hidden until f_InitNewBear calls f_OnEnebled on its element, the first
            // time that kind appears.
            var row = Make("Row" + i, content, 0, 0, false);
            var element = row.AddComponent<ShopElement>();
            element.panel = row;
            shop.ml_ShopElement.Add(element);

            // The buy listeners need C_Price components that are added only after Buy returns. The
            // lambdas read coin and gem at click time, and each row has its own pair.
            C_Price coin = null, gem = null;
            var coinBtn = Buy("BuyCoin" + i, row.transform, "PriceCoin" + i, "0", () => coin.f_BuyBear(), out var coinText);
            coin = coinBtn.gameObject.AddComponent<C_Price>();
            coin.bearId = i;
            // The ad button starts hidden. f_Print reports "ad [free]" while it is shown.
            coin._rewardedButton = Btn("Rewarded" + i, row.transform, () => shop.ShowRewardedAdAmob(n), 0, 0, false).gameObject;
            var gemBtn = Buy("BuyGem" + i, row.transform, "PriceGem" + i, "0", () => gem.f_BuyBear(), out var gemText);
            gem = gemBtn.gameObject.AddComponent<C_Price>();
            gem.bearId = i;
            gem.m_ForCry = true;
            // These four lists are indexed by kind. f_Print reads ml_PriceText[i] and
            // ml_bearShopButtonsCry[i] using a button's bearId, so the lists must stay in kind
            // order.
            shop.ml_bearShopButtonsCoin.Add(coinBtn);
            shop.ml_bearShopButtonsCry.Add(gemBtn);
            shop.ml_PriceText.Add(coinText);
            shop.ml_PriceCryText.Add(gemText);
        }

        // Skills shop and skills panel share each skill's data object.
        var itemShop = windows.ml_Windows[(int)WindowType.ItemShopWindow].transform;
        gc.ms_ItemShop = new GameObject("ItemShopRect", typeof(RectTransform)).transform as RectTransform;
        gc.ms_ItemShop.SetParent(itemShop, false);
        // The panel starts at y -3, the same value as m_HiddenY below.
        var panel = Make("SkillsPanel", canvas, 0, -3);
        var skillsPanel = panel.AddComponent<C_SkillsPanelControl>();
        var lvlTexts = new List<Text>();
        var images = new List<Image>();
        var skillButtons = new List<C_SkillButton>();
        for (int i = 0; i < SKILLS.Length; i++)
        {
            int n = i;
            var skill = new SkillsItemShopSerial { price = SKILL_PRICE[i], priceIdea = SKILL_PRICE_IDEA[i], m_maxLvl = SKILL_MAX[i] };
            shop.ml_priceSkil.Add(skill);
            var row = Make("SkillRow" + i, itemShop);
            // The row image goes to the shop image field for that skill, in SKILLS order.
            images.Add(row.AddComponent<Image>());
            lvlTexts.Add(Label("SkillLvl" + i, row.transform, "0"));
            // The idea button calls f_BuyItemIdea and its label starts at "0". The gem button
            // calls f_BuyItem and its label shows the whole gem price: 15f becomes "15".
            shop.ml_skillsShopButtonsCoin.Add(Buy("SkillCoin" + i, row.transform, "SkillPriceCoin" + i, "0", () => shop.f_BuyItemIdea(n), out var coinText));
            shop.ml_SkilsPriseText.Add(coinText);
            shop.ml_skillsShopButtonsCry.Add(Buy("SkillGem" + i, row.transform, "SkillPriceGem" + i, ((int)skill.price).ToString(), () => shop.f_BuyItem(n), out var gemText));
            // Only the gem C_Price gets a value, 15f becoming 15m. The idea one keeps its default.
            shop.ml_skillsShopButtonsCoin[i].gameObject.AddComponent<C_Price>();
            shop.ml_skillsShopButtonsCry[i].gameObject.AddComponent<C_Price>()._value = (decimal)skill.price;
            shop.ml_SkilsCryPriseText.Add(gemText);

            // Only indexes 0 to 2 use the type picked here. For n above 2, the eBearCollide left
            // over goes unused.
            var type = n == 0 ? ButtonType.eAutoCreateBear : n == 1 ? ButtonType.eBearIdeaFast : ButtonType.eBearCollide;
            // The first three skills become typed buttons that route through f_ButClick. The rest
            // get a bare object, plus the Image that Typed would otherwise add. All of them start
            // hidden.
            var go = n <= 2 ? Typed("Skill" + SKILLS[i], panel.transform, type, false).gameObject : Make("Skill" + SKILLS[i], panel.transform, 0, 0, false);
            if (n > 2)
                go.AddComponent<Image>();
            var sb = go.AddComponent<C_SkillButton>();
            sb.m_data = skill;
            // f_Print reads Timer.text on every shown child of the panel, so each child must carry
            // a C_SkillButton.
            sb.Timer = Label("Timer" + i, go.transform, "X");
            skillButtons.Add(sb);
        }
        // The indexes follow SKILLS: 0 Create, 1 IdeaFast, 2 Collide, 3 Tractor, 4 PowerUpTime, 5
        // PowerUpDalay, 6 CreateGrade.
        skillsPanel.ButtonCreate = skillButtons[0];
        skillsPanel.ButtomIdeaFast = skillButtons[1];
        skillsPanel.ButtonCollide = skillButtons[2];
        skillsPanel.ButtomIdeaTrucktor = skillButtons[3];
        skillsPanel.ButtonPowerUpTime = skillButtons[4];
        skillsPanel.ButtonPowerUpTDalay = skillButtons[5];
        skillsPanel.ButtonCreateGrade = skillButtons[6];
        skillsPanel.m_CreateNewBear = skillButtons[0].gameObject;
        skillsPanel.m_AllBearCollide = skillButtons[2].gameObject;
        skillsPanel.m_HiddenY = -3;
        skillsPanel.m_ShownY = -2;
        // The level labels follow the same SKILLS order. f_Print also finds each one by its name,
        // "SkillLvl" + i.
        shop.m_BearAutoCreate = lvlTexts[0];
        shop.m_IdeaFastLvlText = lvlTexts[1];
        shop.m_BearCollide = lvlTexts[2];
        shop.m_tractorCollectText = lvlTexts[3];
        shop.PowerUpTimeText = lvlTexts[4];
        shop.PowerUpDalayText = lvlTexts[5];
        shop.m_BearAutoGrade = lvlTexts[6];
        shop.NewBear = images[0];
        shop.IdeaFast = images[1];
        shop.BearCollide = images[2];
        shop.TractorCollect = images[3];
        shop.PowerUpTime = images[4];
        shop.PowerUpDalay = images[5];
        shop.m_BearAutoGradeImage = images[6];

        // Tractor offer, power-up, tutorial.
        tractor.m_Panel = Make("TractorPanel", canvas, 0, 0, false);
        tractor.m_OfferText = Label("TractorOffer", tractor.m_Panel.transform, "");
        Btn("TractorCollect", tractor.m_Panel.transform, () => tractor.f_Collect());
        power.m_PowerUp = Btn("PowerUp", canvas, () => power.f_TakePowerUp(), 0, 0, false).gameObject;
        tutorial.m_Hand = Make("TutorialHand", canvas, 0, 0, false);
        // The tutorial steps in order: open the creature shop, buy kind 0 with ideas, work in era
        // 0's bear container, open the skills shop, buy skill 0 with ideas. f_Print shows the name
        // of the current target.
        tutorial.ml_StepTargets = new List<Transform> { bearShopBtn.transform, shop.ml_bearShopButtonsCoin[0].transform,
            epoha.ml_BearContainers[0].transform, itemShopBtn.transform, shop.ml_skillsShopButtonsCoin[0].transform };
        tutorial.ml_HeldItems = new List<Selectable> { menuBtn, crystallBtn, panelBtn, settingsBtn };
    }

    /// <summary>Fills a private [SerializeField] as the inspector does.</summary>
    static void Set(object target, string field, object value)
    {
        // A wrong name gives null from GetField, and SetValue then throws NullReferenceException.
        // Private fields declared on a base class are not found.
        target.GetType().GetField(field, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).SetValue(target, value);
    }
}
