/*
 * A shop button's price data. On a creature button it is also the buy handler: it pays the price in
 * ideas, or in gems when m_ForCry, makes the bear in its era and reprices the row.
 */
using UnityEngine;

public class C_Price : MonoBehaviour
{
    public int IPS;
    public decimal _value;
    public int bearId;
    public GameObject _rewardedButton;
    public decimal _priceRealwithIPS;
    public bool m_ForCry;

    public void f_BuyBear()
    {
        if (!C_GameData.Instance.HaveFreePlace(bearId))
            return;
        if (m_ForCry)
        {
            if (C_GameData.m_BearCry < _value)
                return;
            C_GameData.m_BearCry -= (int)_value;
        }
        else
        {
            if (C_GameData.m_BearIdea < _value)
                return;
            C_GameData.m_BearIdea -= _value;
        }
        C_GameData.Instance.ml_ShopItem[bearId].m_CountBuy++;
        C_InitGame.Instance.f_InitNewBear(bearId, C_InitGame.Instance.f_SetPosBear(), null, false);
        C_ShopControl.instance.f_SetNewPrice(bearId);
        C_ShopControl.instance.f_SetNewCryPrice(bearId);
        C_EpohaCwitch.Instance.f_EnableorDisableButtons();
        C_TutorialController.Instance.f_NextStep();
    }
}
