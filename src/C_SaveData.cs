/*
 * Keeps progress in PlayerPrefs: balances, bears (kind and local position), skills, and each
 * creature's purchase count and unlocked row. f_Load, used by C_InitGame.f_Init, reads it back and
 * answers false when nothing was saved yet.
 */
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;

public class C_SaveData : MonoBehaviour
{
    public static C_SaveData instance;

    void Awake()
    {
        instance = this;
    }

    public void SaveProperties()
    {
        PlayerPrefs.SetString("Idea", C_GameData.m_BearIdea.ToString(CultureInfo.InvariantCulture));
        PlayerPrefs.SetInt("Cry", C_GameData.m_BearCry);

        var bears = C_GameData.Instance.ml_Bear;
        PlayerPrefs.SetInt("BearCount", bears.Count);
        for (int i = 0; i < bears.Count; i++)
        {
            PlayerPrefs.SetInt("Bear" + i, bears[i].m_data.m_BearType);
            PlayerPrefs.SetFloat("BearX" + i, bears[i].transform.localPosition.x);
            PlayerPrefs.SetFloat("BearY" + i, bears[i].transform.localPosition.y);
        }

        var skills = C_ShopControl.instance.ml_priceSkil;
        for (int i = 0; i < skills.Count; i++)
        {
            PlayerPrefs.SetInt("SkillLvl" + i, skills[i].m_lvlPUp);
            PlayerPrefs.SetInt("SkillBuy" + i, skills[i].m_IsBuy ? 1 : 0);
            PlayerPrefs.SetInt("SkillActive" + i, skills[i].m_IsActive ? 1 : 0);
            PlayerPrefs.SetFloat("SkillPrice" + i, skills[i].price);
            PlayerPrefs.SetString("SkillPriceIdea" + i, skills[i].priceIdea.ToString(CultureInfo.InvariantCulture));
        }

        var items = C_GameData.Instance.ml_ShopItem;
        for (int i = 0; i < items.Count; i++)
        {
            PlayerPrefs.SetInt("ShopActive" + i, items[i].isActive ? 1 : 0);
            PlayerPrefs.SetInt("ShopCount" + i, items[i].m_CountBuy);
        }
        PlayerPrefs.SetInt("Saved", 1);
        PlayerPrefs.Save();
    }

    public bool f_Load()
    {
        if (!PlayerPrefs.HasKey("Saved"))
            return false;

        C_GameData.m_BearIdea = decimal.Parse(PlayerPrefs.GetString("Idea", "0"), CultureInfo.InvariantCulture);
        C_GameData.m_BearCry = PlayerPrefs.GetInt("Cry");

        var items = C_GameData.Instance.ml_ShopItem;
        for (int i = 0; i < items.Count; i++)
        {
            items[i].m_CountBuy = PlayerPrefs.GetInt("ShopCount" + i);
            if (PlayerPrefs.GetInt("ShopActive" + i) == 1 && !items[i].isActive)
            {
                items[i].isActive = true;
                C_ShopControl.instance.ml_ShopElement[i].f_OnEnebled();
            }
        }

        int count = PlayerPrefs.GetInt("BearCount");
        for (int i = 0; i < count; i++)
        {
            Vector3 pos = new Vector3(PlayerPrefs.GetFloat("BearX" + i), PlayerPrefs.GetFloat("BearY" + i));
            C_InitGame.Instance.f_InitNewBear(PlayerPrefs.GetInt("Bear" + i), pos, null, true);
        }

        var shop = C_ShopControl.instance;
        var skills = shop.ml_priceSkil;
        // Level labels in the skills shop, in arg order.
        Text[] lvlTexts = { shop.m_BearAutoCreate, shop.m_IdeaFastLvlText, shop.m_BearCollide, shop.m_tractorCollectText,
            shop.PowerUpTimeText, shop.PowerUpDalayText, shop.m_BearAutoGrade };
        for (int i = 0; i < skills.Count; i++)
        {
            skills[i].m_lvlPUp = PlayerPrefs.GetInt("SkillLvl" + i);
            skills[i].m_IsBuy = PlayerPrefs.GetInt("SkillBuy" + i) == 1;
            skills[i].m_IsActive = PlayerPrefs.GetInt("SkillActive" + i) == 1;
            skills[i].price = PlayerPrefs.GetFloat("SkillPrice" + i, skills[i].price);
            skills[i].priceIdea = decimal.Parse(PlayerPrefs.GetString("SkillPriceIdea" + i,
                skills[i].priceIdea.ToString(CultureInfo.InvariantCulture)), CultureInfo.InvariantCulture);
            lvlTexts[i].text = skills[i].m_lvlPUp.ToString();
        }
        C_SkillsPanelControl.instance.f_OpenBought();
        return true;
    }
}
