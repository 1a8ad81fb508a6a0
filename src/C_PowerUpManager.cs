/*
 * Power-ups. One comes each time its delay has passed; taking it doubles idea making for its time.
 * The PowerUpTime skill lengthens the time and the PowerUpDalay skill shortens the delay.
 */
using UnityEngine;

public class C_PowerUpManager : MonoBehaviour
{
    public static C_PowerUpManager Instance;

    public GameObject m_PowerUp;
    public float m_BaseTime = 10;
    public float m_BaseDalay = 60;
    public float m_TimePower;
    public float m_TimeDalay;

    private float m_NextTime = -1;
    private float m_ActiveUntil;

    void Awake()
    {
        Instance = this;
        m_TimePower = m_BaseTime;
        m_TimeDalay = m_BaseDalay;
    }

    public void f_CreatePowerUp()
    {
        if (m_NextTime < 0)
            m_NextTime = Time.time + m_TimeDalay;
        if (Time.time < m_NextTime)
            return;
        m_NextTime = Time.time + m_TimeDalay;
        m_PowerUp.SetActive(true);
    }

    public void f_TakePowerUp()
    {
        m_PowerUp.SetActive(false);
        m_ActiveUntil = Time.time + m_TimePower;
    }

    public float f_IdeaFactor()
    {
        return Time.time < m_ActiveUntil ? 2 : 1;
    }

    public void f_SetNewTimePower(int lvl)
    {
        m_TimePower = m_BaseTime + 5 * lvl;
    }

    public void f_SetNewTimeDalay(int lvl)
    {
        // Never below 10 seconds, however high the level.
        m_TimeDalay = Mathf.Max(10, m_BaseDalay - 10 * lvl);
    }
}
