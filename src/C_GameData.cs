/*
 * The game's state and rules. The two balances and the per-second sum are static, so they outlive a
 * scene load until C_InitGame.f_Init reads the save again. ml_IPSF, ml_BearPriceStart and
 * ml_BearPriceStartCry are indexed by bear kind; ml_ShopItem holds each kind's unlocked flag and how
 * many were bought, which raises that kind's prices.
 */
using System;
using System.Collections.Generic;
using PSV;
using UnityEngine;

[Serializable]
public class C_BearData
{
    public int m_BearType;
    public decimal m_BearIPS;
}

[Serializable]
public class C_ShopItem
{
    public bool isActive;
    public int m_CountBuy;
}

public class C_GameData : MonoBehaviour
{
    public static C_GameData Instance;

    public static decimal m_BearIdea;
    public static decimal m_BearIdeaPerSecond;
    public static int m_BearCry;

    public List<C_Bear> ml_Bear = new List<C_Bear>();
    public List<decimal> ml_IPSF = new List<decimal>();
    public List<decimal> ml_BearPriceStart = new List<decimal>();
    public List<decimal> ml_BearPriceStartCry = new List<decimal>();
    public List<C_ShopItem> ml_ShopItem = new List<C_ShopItem>();

    /// <summary>Most bears one era's container holds.</summary>
    public int m_MaxBearsInEpoha = 12;
    /// <summary>Each creature bought multiplies its next price by this.</summary>
    public decimal m_PriceGrowth = 1.15m;

    void Awake()
    {
        Instance = this;
    }

    /// <summary>The sum of every live bear's ideas a second.</summary>
    public void f_RecountIPS()
    {
        m_BearIdeaPerSecond = 0;
        foreach (C_Bear bear in ml_Bear)
            m_BearIdeaPerSecond += bear.m_data.m_BearIPS;
    }

    /// <summary>Coin price of kind i: its start price grown once for each one bought, whole ideas.</summary>
    public decimal f_CalculatePrice(int i)
    {
        return decimal.Round(ml_BearPriceStart[i] * f_Growth(i));
    }

    public int f_CalculatePriceForCry(int i)
    {
        return (int)decimal.Round(ml_BearPriceStartCry[i] * f_Growth(i));
    }

    decimal f_Growth(int i)
    {
        decimal k = 1;
        for (int n = 0; n < ml_ShopItem[i].m_CountBuy; n++)
            k *= m_PriceGrowth;
        return k;
    }

    public bool HaveFreePlace(int bearId)
    {
        int epoha = C_InitGame.Instance.f_GetToEpoha(bearId);
        return C_EpohaCwitch.Instance.ml_BearContainers[epoha].transform.childCount < m_MaxBearsInEpoha;
    }

    public bool IsBearFromHereEpoha(int bearType, int epoha)
    {
        C_Bound bound = C_EpohaCwitch.Instance.ml_Epohas[epoha]._bound;
        return bearType >= bound.firstItemNum && bearType <= bound.lastItemNum;
    }

    /// <summary>
    /// Forgets all progress, settings included, and loads the play scene again, so it starts as a
    /// new player finds it.
    /// </summary>
    public void f_Reset()
    {
        PlayerPrefs.DeleteAll();
        PlayerPrefs.Save();
        m_BearIdea = 0;
        m_BearCry = 0;
        m_BearIdeaPerSecond = 0;
        SceneLoader.SwitchToScene(Scenes.GameScene);
    }
}
