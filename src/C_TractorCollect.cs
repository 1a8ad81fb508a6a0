/*
 * The tractor: keeps the time the game was left, and on return, once the tractor skill is bought,
 * offers the ideas the bears made meanwhile, up to m_HoursPerLvl hours for each skill level.
 * Collecting adds them to the balance.
 */
using System;
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;

public class C_TractorCollect : MonoBehaviour
{
    public static C_TractorCollect instance;

    public GameObject m_Panel;
    public Text m_OfferText;
    public float m_HoursPerLvl = 1;
    public decimal m_Offer;

    void Awake()
    {
        instance = this;
    }

    public void f_SetLastDate()
    {
        PlayerPrefs.SetString("LastDate", DateTime.UtcNow.ToBinary().ToString(CultureInfo.InvariantCulture));
    }

    public void f_UseTracktor()
    {
        SkillsItemShopSerial data = C_SkillsPanelControl.instance.ButtomIdeaTrucktor.m_data;
        if (!data.m_IsBuy || !PlayerPrefs.HasKey("LastDate"))
            return;
        DateTime last = DateTime.FromBinary(long.Parse(PlayerPrefs.GetString("LastDate"), CultureInfo.InvariantCulture));
        double away = Math.Min((DateTime.UtcNow - last).TotalSeconds, data.m_lvlPUp * m_HoursPerLvl * 3600);
        // The time counted is used up, so a second return does not pay it again.
        f_SetLastDate();
        if (away < 1)
            return;
        m_Offer += decimal.Floor(C_GameData.m_BearIdeaPerSecond * (decimal)away);
        m_OfferText.text = "+ " + C_GameController.Instance.f_Format(m_Offer, "F0");
        m_Panel.SetActive(true);
    }

    public void f_Collect()
    {
        C_GameData.m_BearIdea += m_Offer;
        m_Offer = 0;
        m_Panel.SetActive(false);
    }
}
