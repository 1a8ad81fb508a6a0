/*
 * One skill's data: bought and switched on, its level and the top level, the time its timer last
 * started, and its prices in gems (price) and in ideas (priceIdea).
 */
[System.Serializable]
public class SkillsItemShopSerial
{
    public bool m_IsActive;
    public bool m_IsBuy;
    public float m_TimeToRepeat;
    public int m_lvlPUp;
    public int m_maxLvl;
    public float price;
    public decimal priceIdea;
}
