/*
 * The first-game tutorial: the hand points at one target a step, and f_NextStep moves it to the
 * next one once the step is done: its button (or a part of it) was the one pressed, or, for a target
 * that is no button (the bears), no button was pressed since the play area was touched. Past the
 * last step the tutorial is done for good (kept in PlayerPrefs) and the items it held back can be
 * used again.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class C_TutorialController : MonoBehaviour
{
    public static C_TutorialController Instance;

    public GameObject m_Hand;
    /// <summary>Where the hand points at each step, in order.</summary>
    public List<Transform> ml_StepTargets = new List<Transform>();
    /// <summary>Items the tutorial holds back until it is done.</summary>
    public List<Selectable> ml_HeldItems = new List<Selectable>();
    public int m_Step = -1;

    void Awake()
    {
        Instance = this;
    }

    public static bool f_isComplete()
    {
        return PlayerPrefs.GetInt("TutorialComplete") == 1;
    }

    public void f_NextStep()
    {
        if (f_isComplete() || (m_Step >= 0 && !f_IsStepDone(ml_StepTargets[m_Step])))
            return;
        m_Step++;
        if (m_Step >= ml_StepTargets.Count)
        {
            PlayerPrefs.SetInt("TutorialComplete", 1);
            m_Hand.SetActive(false);
            f_ActiveInteracibleItems(true);
            return;
        }
        m_Hand.transform.position = ml_StepTargets[m_Step].position;
        m_Hand.SetActive(true);
    }

    bool f_IsStepDone(Transform _target)
    {
        GameObject pressed = EventSystem.current.currentSelectedGameObject;
        return _target.GetComponent<Selectable>() ? pressed && pressed.transform.IsChildOf(_target) : !pressed;
    }

    public void f_ActiveInteracibleItems(bool _active)
    {
        foreach (Selectable item in ml_HeldItems)
            item.interactable = _active;
    }
}
