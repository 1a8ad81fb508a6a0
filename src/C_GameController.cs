/*
 * Runs the play scene each frame. A mouse press raycasts for a bear, holding drags it, and release
 * hands it to C_Distance for merging and then refreshes era buttons. LateUpdate runs every bear's
 * idea production and rewrites the counters, which f_Format shortens to M, Bil or Tril. UI buttons
 * route through f_ButClick to windows, shops, skill toggles and settings. Progress is saved every
 * five game seconds, on focus loss and on exit. Game time runs at 1.7 until Exit restores 1.
 */
using System.Collections;
using System.Collections.Generic;
using PSV;
using PSV.Audio;
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class C_GameController : MonoBehaviour
{
    public static C_GameController Instance;

    public RectTransform ms_BearShop;
    public RectTransform ms_ItemShop;

    public AudioSource Dictor;
    public Text m_IdeaCountText;
    public TextMesh m_IPSWhatPlus;
    public Text m_IdeaCountPsText;
    public Text m_CryCountPsText;
    private C_Bear mc_Bear;
    /// <summary>
    /// Being static, current_time_scale outlives scene loads, so Exit resets it to 1 before
    /// returning to the menu.
    /// </summary>
    public static float current_time_scale = 1f;

    private bool autosavestop;

    /// <summary>
    /// Both timing fields start at 0, so the first bear grabbed after the tutorial plays its sound
    /// at once.
    /// </summary>
    private float lastPlaySoundTime;
    private float periodPlaySound;

    void Awake()
    {
        Instance = this;

        current_time_scale = 1.7f;
        // A time scale of 1.7 speeds up Time.time, Time.deltaTime and every tween that does not
        // ignore time scale.
        Time.timeScale = current_time_scale;
    }

    void Start()
    {
        // The game is initialised before autosave and the tutorial start, because both read game
        // state.
        C_InitGame.Instance.f_Init();
        StartCoroutine(c_AutoSave());

        StartTutorial();
    }

    void StartTutorial()
    {
        if (C_TutorialController.f_isComplete())
            return;

        // The tutorial switches on the camera's box collider. The eBack button switches it off
        // again.
        ActiveObjectsWithCollider(true);
        C_TutorialController.Instance.f_ActiveInteracibleItems(false);
        C_TutorialController.Instance.f_NextStep();
    }

    void Update()
    {
        f_Click();

        C_PowerUpManager.Instance.f_CreatePowerUp();
    }

    void LateUpdate()
    {
        // LateUpdate runs after all Update calls, so production and the counters reflect this
        // frame's drags and merges.
        for (int i = 0; i < C_GameData.Instance.ml_Bear.Count; i++)
        {
            C_GameData.Instance.ml_Bear[i].f_IdeaProcess();
        }
        f_UpdateCTextCounts();
    }

    /// <summary>
    /// Depth-first, pre-order search that checks the target itself first. Returns the first
    /// transform with that exact name, or null if none matches.
    /// </summary>
    public static Transform Search(Transform target, string name)
    {
        if (target.name == name) return target;
        for (int i = 0; i < target.childCount; ++i)
        {
            Transform result = Search(target.GetChild(i), name);
            if (result != null)
                return result;
        }
        return null;
    }

    void DebugLog(TouchEvent e)
    {
    }
    void f_Click()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            // Escape saves through Exit before loading the main menu.
            Exit();
            SceneLoader.SwitchToScene(Scenes.MainMenu);
        }

        if (Input.GetMouseButtonDown(0))
        {
            f_GetItem();
            DebugLog(TouchEvent.GetMouseButtonDown);
        }

        if (Input.GetMouseButton(0))
        {
            // Unity's bool check on mc_Bear is false for null or destroyed objects. While the
            // button is held, the grabbed bear moves and layers are re-sorted each frame.
            if (mc_Bear)
            {
                mc_Bear.f_Move();
                C_InitGame.Instance.f_SetLayer();
            }
            DebugLog(TouchEvent.GetMouseButton);
        }

        if (Input.GetMouseButtonUp(0))
        {
            DebugLog(TouchEvent.GetMouseButtonUp);
            if (mc_Bear)
            {
                // The merge check runs before the bear is released, and the reference is cleared
                // so the next press starts clean. Era buttons are refreshed after that, because a
                // merge can empty or fill an era.
                C_Distance.instance.f_Collide(mc_Bear);
                mc_Bear.f_UnPress();
                mc_Bear = null;
                C_EpohaCwitch.Instance.f_EnableorDisableButtons();
            }
        }
    }

    void f_GetItem()
    {
        Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
        RaycastHit hit;
        // The ray reaches 50 units and reacts only to colliders tagged "bear". f_GetBear may yield
        // nothing, which the following check handles.
        if (Physics.Raycast(ray, out hit, 50))
        {
            if (hit.collider.CompareTag("bear"))
            {
                mc_Bear = hit.collider.GetComponent<C_Bear>().f_GetBear();
                if (mc_Bear && IsSoundAvailable())
                {
                    lastPlaySoundTime = Time.time;
                    // After the first sound the gap becomes 60 scaled seconds. At time scale 1.7
                    // that is about 35 real seconds: a grab at Time.time 10 plays, and the next
                    // sound waits until after 70.
                    periodPlaySound = 60;

                    mc_Bear.f_PlaySound();
                }
            }
        }
    }

    bool IsSoundAvailable()
    {
        return C_TutorialController.f_isComplete() 
            && Time.time > lastPlaySoundTime + periodPlaySound;
    }

    void OnApplicationFocus(bool hasFocus)
    {
        // Regaining focus calls f_UseTracktor. Losing focus stores the last date and saves.
        if (hasFocus)
        {
            C_TractorCollect.instance.f_UseTracktor();
            return;
        }
        C_TractorCollect.instance.f_SetLastDate();
        C_SaveData.instance.SaveProperties();
    }

    public void Exit()
    {
        current_time_scale = 1f;
        Time.timeScale = 1;
        C_TractorCollect.instance.f_SetLastDate();
        C_SaveData.instance.SaveProperties();
        // The per-second idea rate is static and would keep its value across scene loads, so it is
        // zeroed here.
        C_GameData.m_BearIdeaPerSecond = 0;
    }

    /// <summary>
    /// This toggle does not check m_IsBuy, unlike the eBearCollide case in f_ButClick. Switching
    /// off writes "X" to the timer, paints the button opaque white and returns early. Switching on
    /// stamps m_TimeToRepeat with the current time.
    /// </summary>
    public void f_AutoButClick(ButtonType type)
    {
        switch (type)
        {
            case ButtonType.eBearCollide:
                C_SkillsPanelControl.instance.ButtonCollide.m_data.m_IsActive = !C_SkillsPanelControl.instance.ButtonCollide.m_data.m_IsActive;
                if (!C_SkillsPanelControl.instance.ButtonCollide.m_data.m_IsActive)
                {
                    C_SkillsPanelControl.instance.ButtonCollide.Timer.text = "X";
                    C_SkillsPanelControl.instance.m_AllBearCollide.GetComponent<Image>().color = new Color(1, 1, 1, 1);
                    return;
                }
                C_SkillsPanelControl.instance.ButtonCollide.m_data.m_TimeToRepeat = Time.time;
                break;
        case ButtonType.eBearIdeaFast:
                C_SkillsPanelControl.instance.f_IdeaFast();
                break;
        }

    }
    public void f_ButClick(C_ButtonType _ButtonType)
    {
        // Types without a case do nothing.
        switch (_ButtonType.me_ButtonType)
        {
            case ButtonType.eExit:
                Exit();
                SceneLoader.SwitchToScene(Scenes.MainMenu);
                break;

            case ButtonType.eMenu:
                C_WindowController.Instance.f_OpenWindow(WindowType.MenuWindow);
                break;

            case ButtonType.eBearShop:
                // The bear shop opens after C_InitGame.f_CloseHren(false). Its buttons and
                // rewarded state are then refreshed, and the tutorial advances each time the shop
                // opens.
                C_InitGame.Instance.f_CloseHren(false);
                C_WindowController.Instance.f_OpenWindow(WindowType.BearShopWindow);
                C_ShopControl.instance.f_SetEnabledButtonsInBearShop();
                C_ShopControl.instance.f_checkRewarded();
                C_TutorialController.Instance.f_NextStep();
                break;

            case ButtonType.eItemShop:
                C_WindowController.Instance.f_OpenWindow(WindowType.ItemShopWindow);
                C_ShopControl.instance.f_SetEnabledButtonsInSkillsShop();
                C_TutorialController.Instance.f_NextStep();
                break;

            case ButtonType.eCrystallShop:
                C_WindowController.Instance.f_OpenWindow(WindowType.CrystallShopWindow);
                break;

            case ButtonType.eBack:
                C_WindowController.Instance.fCloseActiveVindow();
                // Closing a window also turns off the camera's box collider that the tutorial
                // enabled.
                ActiveObjectsWithCollider(false);

                break;

            // меняет положение панели со скиллами
            case ButtonType.eSkilsPanel:
                C_SkillsPanelControl.instance.Move();
                break;
            case ButtonType.eBearIdeaFast:
                // The idea speed-up runs only if it was bought.
                if (C_SkillsPanelControl.instance.ButtomIdeaFast.m_data.m_IsBuy)
                    C_SkillsPanelControl.instance.f_IdeaFast();
                break;

            case ButtonType.eAutoCreateBear:
                if (C_SkillsPanelControl.instance.ButtonCreate.m_data.m_IsBuy)
                {
                    // Same toggle pattern as eBearCollide: off writes "X" and resets the colour,
                    // on stamps the start time. Nothing happens if the skill is not bought.
                    C_SkillsPanelControl.instance.ButtonCreate.m_data.m_IsActive = !C_SkillsPanelControl.instance.ButtonCreate.m_data.m_IsActive;
                    if (!C_SkillsPanelControl.instance.ButtonCreate.m_data.m_IsActive)
                    {
                        C_SkillsPanelControl.instance.ButtonCreate.Timer.text = "X";
                        C_SkillsPanelControl.instance.m_CreateNewBear.GetComponent<Image>().color = new Color(1, 1, 1, 1);
                        return;
                    }
                    C_SkillsPanelControl.instance.ButtonCreate.m_data.m_TimeToRepeat = Time.time;
                }
                break;

            case ButtonType.eBearCollide:
                if (C_SkillsPanelControl.instance.ButtonCollide.m_data.m_IsBuy)
                {
                    C_SkillsPanelControl.instance.ButtonCollide.m_data.m_IsActive = !C_SkillsPanelControl.instance.ButtonCollide.m_data.m_IsActive;
                    if (!C_SkillsPanelControl.instance.ButtonCollide.m_data.m_IsActive)
                    {
                        C_SkillsPanelControl.instance.ButtonCollide.Timer.text = "X";
                        C_SkillsPanelControl.instance.m_AllBearCollide.GetComponent<Image>().color = new Color(1, 1, 1, 1);
                        return;
                    }
                    C_SkillsPanelControl.instance.ButtonCollide.m_data.m_TimeToRepeat = Time.time;
                }
                break;
            //---------SETINGS------------//
            case ButtonType.eSettings:
                C_WindowController.Instance.f_OpenWindow(WindowType.SetingsWindow);
                break;
            case ButtonType.eLang:
                C_Locale.Instance.f_ChangeLang();
                break;
            case ButtonType.eSound:
                // Sound and music each flip their own setting.
                GameSettings.EnableSounds(!GameSettings.IsSoundsEnabled());
                break;
            case ButtonType.eMusic:
                    GameSettings.EnableMusic(!GameSettings.IsMusicEnabled());
                break;

            case ButtonType.eReset:
                C_GameData.Instance.f_Reset();
                break;
        }
    }

    public void f_ShowIpsWhatPlus(C_Bear bear)
    {
        // DOKill(true) completes the previous float, whose OnComplete blanks the text, so this
        // must run before the new text is set. The tween targets a local Y equal to the current
        // world Y plus 5, over 2 seconds.
        m_IPSWhatPlus.transform.DOKill(true);
        m_IPSWhatPlus.text = "+ " + f_Format(bear.m_data.m_BearIPS, "F");
        m_IPSWhatPlus.gameObject.transform.position = bear.transform.position;
        m_IPSWhatPlus.transform.DOLocalMoveY(m_IPSWhatPlus.transform.position.y + 5, 2).SetEase(Ease.Linear).OnComplete(() =>
        {
            m_IPSWhatPlus.text = string.Empty;
        });
    }
    public void ActiveObjectsWithCollider(bool enabled)
    {
        // Only the main camera's BoxCollider is toggled.
        Camera.main.GetComponent<BoxCollider>().enabled = enabled;
    }
    public void f_UpdateCTextCounts()
    {
        m_IdeaCountText.text = f_Format(C_GameData.m_BearIdea, "F0");

        m_IdeaCountPsText.text = f_Format(C_GameData.m_BearIdeaPerSecond, "F") + " IPS";
        m_CryCountPsText.text = C_GameData.m_BearCry + "";
    }
    /// <summary>
    /// Below one million, the value is printed with the given format, such as "F0" or "F". Above
    /// that, each higher threshold overwrites s, using the first three characters of the default
    /// ToString. For example, 12345678 gives "123", then "12,3M". 1234567890 gives "1,23Bil", and
    /// 345678901 gives "345M". From 10^15 on, only "∞" is shown.
    /// </summary>
    public string f_Format(decimal fl, string format)
    {
        string s = fl.ToString(format);

        if (fl >= 1000000)
        {
            string sFix = fl.ToString();//double-long
            sFix = sFix.Substring(0, 3);//хим может обрезать = включно - т.е для 3111 обрежтся до 311 и тд если значения будут менее вышеуказано
            s = sFix.Substring(0, 1) + "," + sFix.Substring(1, 2) + "M";
        }
        if (fl >= 10000000)
        {
            string sFix = fl.ToString();//double-long
            sFix = sFix.Substring(0, 3);//хим может обрезать = включно - т.е для 3111 обрежтся до 311 и тд если значения будут менее вышеуказано
            s = sFix.Substring(0, 2) + "," + sFix.Substring(2, 1) + "M";
        }
        if (fl >= 100000000)
        {
            string sFix = fl.ToString();//double-long
            sFix = sFix.Substring(0, 3);//хим может обрезать = включно - т.е для 3111 обрежтся до 311 и тд если значения будут менее вышеуказано
            s = sFix.Substring(0, 3) + "M";
        }
        if (fl >= 1000000000)
        {
            string sFix = fl.ToString();//double-long
            sFix = sFix.Substring(0, 3);//хим может обрезать = включно - т.е для 3111 обрежтся до 311 и тд если значения будут менее вышеуказано
            s = sFix.Substring(0, 1) + "," + sFix.Substring(1, 2) + "Bil";
        }
        if (fl >= 10000000000)
        {
            string sFix = fl.ToString();//double-long
            sFix = sFix.Substring(0, 3);//хим может обрезать = включно - т.е для 3111 обрежтся до 311 и тд если значения будут менее вышеуказано
            s = sFix.Substring(0, 2) + "," + sFix.Substring(2, 1) + "Bil";
        }
        if (fl >= 100000000000)
        {
            string sFix = fl.ToString();//double-long
            sFix = sFix.Substring(0, 3);//хим может обрезать = включно - т.е для 3111 обрежтся до 311 и тд если значения будут менее вышеуказано
            s = sFix.Substring(0, 3) + "Bil";
        }
        if (fl >= 1000000000000)
        {
            string sFix = fl.ToString();//double-long
            sFix = sFix.Substring(0, 3);//хим может обрезать = включно - т.е для 3111 обрежтся до 311 и тд если значения будут менее вышеуказано
            s = sFix.Substring(0, 1) + "," + sFix.Substring(1, 2) + "Tril";
        }
        if (fl >= 10000000000000)
        {
            string sFix = fl.ToString();//double-long
            sFix = sFix.Substring(0, 3);//хим может обрезать = включно - т.е для 3111 обрежтся до 311 и тд если значения будут менее вышеуказано
            s = sFix.Substring(0, 2) + "," + sFix.Substring(2, 1) + "Tril";
        }
        if (fl >= 100000000000000)
        {
            string sFix = fl.ToString();//double-long
            sFix = sFix.Substring(0, 3);//хим может обрезать = включно - т.е для 3111 обрежтся до 311 и тд если значения будут менее вышеуказано
            s = sFix.Substring(0, 3) + "Tril";
        }
        if (fl >= 1000000000000000)
        {
            s = "∞";
        }
        return s;
    }

#region AUTOPUNCH TEST
    /// <summary>
    /// Accumulates scaled deltaTime and saves once more than 5 seconds have passed, then restarts
    /// the count. At 1.7 time scale that is about 2.9 real seconds. It loops while autosavestop is
    /// false.
    /// </summary>
    IEnumerator c_AutoSave()
    {
        float timeAuto = 0;
        while (!autosavestop)
        {
            timeAuto += Time.deltaTime;
            if (timeAuto > 5)
            {
                timeAuto = 0;
                C_SaveData.instance.SaveProperties();
            }
            yield return null;
        }
    }
    #endregion
}
