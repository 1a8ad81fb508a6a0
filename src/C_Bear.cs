/*
 * A bear on screen, tagged "bear" with a collider. f_GetBear grabs it (nothing while it is pooled),
 * f_Move makes it follow the pointer and f_UnPress puts it back where it was grabbed when it was not
 * merged. f_IdeaProcess adds its ideas to the balance once a game second and floats "+ IPS" over it.
 * f_SavePosition and f_SetNormPosition keep its place while its era is hidden.
 */
using UnityEngine;

public class C_Bear : MonoBehaviour
{
    public C_BearData m_data = new C_BearData();
    /// <summary>True once the bear has left play (merged); it can no longer be grabbed.</summary>
    public bool inPool;
    public HintArrow hint;

    private Vector3 m_PressPosition;
    private Vector3 m_SavedPosition;
    private float m_IdeaTimer;

    public C_Bear f_GetBear()
    {
        if (inPool)
            return null;
        m_PressPosition = transform.localPosition;
        return this;
    }

    public void f_Move()
    {
        Vector3 p = Camera.main.ScreenToWorldPoint(Input.mousePosition);
        transform.position = new Vector3(p.x, p.y, transform.position.z);
    }

    public void f_UnPress()
    {
        if (inPool)
            return;
        transform.localPosition = m_PressPosition;
    }

    public void f_PlaySound()
    {
        PSV.AudioController.PlaySound("bear_" + m_data.m_BearType, PSV.StreamGroup.FX, 1);
    }

    public void f_IdeaProcess()
    {
        if (inPool)
            return;
        // Speed-ups shorten the second, so a faster bear pays the same sum more often.
        m_IdeaTimer += Time.deltaTime * C_SkillsPanelControl.instance.f_IdeaFactor() * C_PowerUpManager.Instance.f_IdeaFactor();
        if (m_IdeaTimer < 1)
            return;
        m_IdeaTimer -= 1;
        C_GameData.m_BearIdea += m_data.m_BearIPS;
        C_GameController.Instance.f_ShowIpsWhatPlus(this);
    }

    public void f_SavePosition()
    {
        m_SavedPosition = transform.localPosition;
    }

    public void f_SetNormPosition()
    {
        // A bear whose era was never left has no saved place and stays where it is.
        if (m_SavedPosition != Vector3.zero)
            transform.localPosition = m_SavedPosition;
    }
}
