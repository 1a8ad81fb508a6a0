/*
 * The skills panel. Move slides it in and out. A bought skill shows its button. While switched on,
 * auto-create makes a bear of the grade's kind and auto-collide merges a pair of the shown era each
 * time their timer runs out (a higher level runs it sooner), and the Timer label counts down.
 * f_IdeaFast doubles idea making for a while. Skills at their top level can no longer be bought.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class C_SkillsPanelControl : MonoBehaviour
{
    public static C_SkillsPanelControl instance;

    public C_SkillButton ButtonCreate;
    public C_SkillButton ButtomIdeaFast;
    public C_SkillButton ButtonCollide;
    public C_SkillButton ButtomIdeaTrucktor;
    public C_SkillButton ButtonPowerUpTime;
    public C_SkillButton ButtonPowerUpTDalay;
    public C_SkillButton ButtonCreateGrade;

    public GameObject m_AllBearCollide;
    public GameObject m_CreateNewBear;

    public float m_ShownY;
    public float m_HiddenY = -3;
    public float m_CreateTime = 10;
    public float m_CollideTime = 10;
    public float m_IdeaFastTime = 10;

    private bool m_Shown;
    private int m_CreateGrade;
    private float m_IdeaFastUntil;

    void Awake()
    {
        instance = this;
    }

    void Update()
    {
        f_RunTimer(ButtonCreate, m_CreateTime, m_CreateNewBear, f_AutoCreate);
        f_RunTimer(ButtonCollide, m_CollideTime, m_AllBearCollide, f_AutoCollide);
    }

    /// <summary>The skills in the shop's arg order (0 Create ... 6 CreateGrade).</summary>
    C_SkillButton[] f_All()
    {
        return new[] { ButtonCreate, ButtomIdeaFast, ButtonCollide, ButtomIdeaTrucktor, ButtonPowerUpTime, ButtonPowerUpTDalay, ButtonCreateGrade };
    }

    void f_RunTimer(C_SkillButton button, float period, GameObject image, Action action)
    {
        SkillsItemShopSerial data = button.m_data;
        if (!data.m_IsBuy || !data.m_IsActive)
            return;
        image.GetComponent<Image>().color = Color.green;
        period /= Math.Max(1, data.m_lvlPUp);
        float left = data.m_TimeToRepeat + period - Time.time;
        if (left <= 0)
        {
            action();
            data.m_TimeToRepeat = Time.time;
            left = period;
        }
        button.Timer.text = Mathf.CeilToInt(left).ToString();
    }

    void f_AutoCreate()
    {
        int type = Mathf.Min(m_CreateGrade, C_GameData.Instance.ml_IPSF.Count - 1);
        if (!C_GameData.Instance.HaveFreePlace(type))
            return;
        C_InitGame.Instance.f_InitNewBear(type, C_InitGame.Instance.f_SetPosBear(), null, false);
        C_EpohaCwitch.Instance.f_EnableorDisableButtons();
    }

    void f_AutoCollide()
    {
        int epoha = C_EpohaCwitch.Instance.m_CurentSceneCount;
        var pair = C_GameData.Instance.ml_Bear
            .Where(b => !b.inPool && C_GameData.Instance.IsBearFromHereEpoha(b.m_data.m_BearType, epoha))
            .GroupBy(b => b.m_data.m_BearType).FirstOrDefault(g => g.Count() >= 2 && g.Key + 1 < C_GameData.Instance.ml_IPSF.Count);
        if (pair == null)
            return;
        C_Distance.instance.f_Merge(pair.ElementAt(0), pair.ElementAt(1));
        C_EpohaCwitch.Instance.f_EnableorDisableButtons();
    }

    public void Move()
    {
        m_Shown = !m_Shown;
        transform.DOKill(true);
        transform.DOLocalMoveY(m_Shown ? m_ShownY : m_HiddenY, 0.3f);
    }

    public void f_IdeaFast()
    {
        m_IdeaFastUntil = Time.time + m_IdeaFastTime * Math.Max(1, ButtomIdeaFast.m_data.m_lvlPUp);
    }

    public float f_IdeaFactor()
    {
        return Time.time < m_IdeaFastUntil ? 2 : 1;
    }

    public void CheckMaxLvlAll()
    {
        C_SkillButton[] all = f_All();
        C_ShopControl shop = C_ShopControl.instance;
        for (int i = 0; i < all.Length; i++)
        {
            if (all[i].m_data.m_lvlPUp < all[i].m_data.m_maxLvl)
                continue;
            foreach (Button button in new[] { shop.ml_skillsShopButtonsCoin[i], shop.ml_skillsShopButtonsCry[i] })
            {
                button.interactable = false;
                C_GameController.Search(button.transform, "Plus").GetComponent<Button>().interactable = false;
            }
        }
    }

    /// <summary>After a load: shows the bought skills' buttons and hands their levels on.</summary>
    public void f_OpenBought()
    {
        foreach (C_SkillButton button in f_All())
            button.gameObject.SetActive(button.m_data.m_IsBuy);
        C_PowerUpManager.Instance.f_SetNewTimePower(ButtonPowerUpTime.m_data.m_lvlPUp);
        C_PowerUpManager.Instance.f_SetNewTimeDalay(ButtonPowerUpTDalay.m_data.m_lvlPUp);
        f_SetNewGradeAutoCreate(ButtonCreateGrade.m_data.m_lvlPUp);
    }

    public void f_OpenBearAutoCreate(bool _open) { ButtonCreate.gameObject.SetActive(_open); }
    public void f_OpenIdeaFast(bool _open) { ButtomIdeaFast.gameObject.SetActive(_open); }
    public void f_OpenBearColllide(bool _open) { ButtonCollide.gameObject.SetActive(_open); }
    public void f_OpenTractorInShop(bool _open) { ButtomIdeaTrucktor.gameObject.SetActive(_open); }
    public void f_OpenTimePowernShop(bool _open) { ButtonPowerUpTime.gameObject.SetActive(_open); }
    public void f_OpenTimePowerDalayShop(bool _open) { ButtonPowerUpTDalay.gameObject.SetActive(_open); }
    public void f_OpenBearAutoCreateGrade(bool _open) { ButtonCreateGrade.gameObject.SetActive(_open); }

    public void f_SetNewGradeAutoCreate(int _grade)
    {
        m_CreateGrade = _grade;
    }
}
