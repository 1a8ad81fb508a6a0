/*
 * Shows one window at a time. ml_Windows is indexed by WindowType, so its inspector order must
 * follow the enum.
 */
using System.Collections.Generic;
using UnityEngine;

public enum WindowType
{
    MenuWindow, BearShopWindow, ItemShopWindow, CrystallShopWindow, SetingsWindow
}

public class C_WindowController : MonoBehaviour
{
    public static C_WindowController Instance;
    public List<GameObject> ml_Windows = new List<GameObject>();
    private GameObject m_ActiveWindow;

    void Awake()
    {
        Instance = this;
    }

    public void f_OpenWindow(WindowType type)
    {
        // The open window closes first, so only one is ever shown.
        fCloseActiveVindow();
        m_ActiveWindow = ml_Windows[(int)type];
        m_ActiveWindow.SetActive(true);
    }

    public void fCloseActiveVindow()
    {
        if (m_ActiveWindow)
            m_ActiveWindow.SetActive(false);
        m_ActiveWindow = null;
    }
}
