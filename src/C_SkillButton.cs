/*
 * A skill's button on the skills panel: its data (the same object as the shop's entry) and the
 * label that shows its countdown.
 */
using UnityEngine;
using UnityEngine.UI;

public class C_SkillButton : MonoBehaviour
{
    public SkillsItemShopSerial m_data;
    public Text Timer;
}
