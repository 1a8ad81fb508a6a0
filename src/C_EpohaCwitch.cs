/*
 * Switches the visible era. Each era has a scene root, bear container, jar container, selector
 * button and music track, held in parallel lists that share the era index. f_SceneSwitch runs a
 * SceneLoader transition and may show the rating prompt, at most about once a minute. Inside the
 * transition, Change saves the old era's jar and bear positions, hides its scene by zero scale,
 * then shows and restores the new one and plays its music. Era buttons appear only for eras that
 * hold bears. After the hint hand leads one era forward, a coroutine marks matching bear pairs
 * with coloured arrows.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using DG.Tweening;
using PSV;
using PSV.Audio;

/// <summary>
/// _id is used as an index into the parallel era lists, _bound gives the bear types of the era, and
/// music is the track name passed to PlayMusic.
/// </summary>
[System.Serializable]
public class C_Epoha
{
    public int _id;
    public C_Bound _bound;
    public string music;
}

[System.Serializable]
public class C_Bound
{
    /// <summary>
    /// Both bounds are inclusive: MarkEpohaByBear matches bearID &gt;= firstItemNum and &lt;=
    /// lastItemNum, and the first era in list order that matches wins.
    /// </summary>
    public int firstItemNum;
    public int lastItemNum;
}

public class C_EpohaCwitch : MonoBehaviour
{
    public static C_EpohaCwitch Instance;
    /// <summary>
    /// Index of the era on screen. Change, f_EnableorDisableButtons and the Mark methods use it to
    /// index the lists below, so they must line up by era.
    /// </summary>
    public int m_CurentSceneCount;

    public List<GameObject> ml_EpochaBut = new List<GameObject>();
    public List<GameObject> ml_EpohaScenes = new List<GameObject>();
    public List<GameObject> ml_BearContainers = new List<GameObject>();
    public List<C_Epoha> ml_Epohas = new List<C_Epoha>();
    public List<GameObject> ml_JarContainer = new List<GameObject>();

    [SerializeField] private GameObject _hand;
    [SerializeField] private List<HintArrow> _hint_arrows = new List<HintArrow>();

    private int nextScene = -1;

    void Awake () 
    {
        Instance = this;
	}
    private void Start()
    {
        ScheduleNextRateMeShow();
        m_CurentSceneCount = 0;
        // Starting at 1 hides every scene except era 0, which stays at its editor scale as the
        // starting era.
        for (int i = 1; i < ml_EpohaScenes.Count; i++)
        {
            ml_EpohaScenes[i].transform.localScale = Vector3.zero;
        }

        AudioControllerBase.PlayMusic(ml_Epohas[0].music, loop: true);
	}

    private void OnEnable()
    {
        // The handler is removed again in OnDisable, so the plugin's static event keeps no
        // reference to a disabled or destroyed switcher.
        RateMePlugin.RateMeModule.OnCloseDialogue += RateMeModule_OnCloseDialogue;
    }

    private void OnDisable()
    {
        RateMePlugin.RateMeModule.OnCloseDialogue -= RateMeModule_OnCloseDialogue;
    }

    private void RateMeModule_OnCloseDialogue(bool obj)
    {
        DisableRateMe();
    }

    /// <summary>
    /// Hint arrows are reset even when the requested era is already shown. Only then does the early
    /// return happen. DOKill(true) completes and removes every button's pulse tween before the
    /// transition starts.
    /// </summary>
    public void f_SceneSwitch(int newScene)
    {
        foreach (HintArrow h in _hint_arrows)
        {
            h.ResetSettings();
        }

        if (m_CurentSceneCount == newScene)
        {
            return;
        }
        ml_EpochaBut.ForEach(toogle => toogle.transform.DOKill(true));
        c_SwitchScene(newScene);

        HideHint();
    }

    public void ShowHint(int epoha_num)
    {
        // Puts the hand 0.5 left and 0.5 up from the target era's button. The hint_transition flag
        // is later read by Change to start pair hints.
        _hand.transform.position = ml_EpochaBut[epoha_num].transform.position + new Vector3(-0.5f, 0.5f);
        _hand.SetActive(true);
        hint_transition = true;
    }

    public void HideHint()
    {
        _hand.SetActive(false);
        hint_transition = false;
    }

    /// <summary>
    /// If the current era has no bears left, this turns on the toggle of the first era that has
    /// any. For example, current era 2 is empty and era 0 has bears, so era 0's toggle is switched
    /// on. It then shows buttons for eras with bears and hides the rest. The first time an era
    /// above 0 gets bears, it stores a PlayerPrefs key (button name + "epoha") and pulses the
    /// button, so each button pulses once across sessions.
    /// </summary>
    public void f_EnableorDisableButtons()
    {
        if (ml_BearContainers[m_CurentSceneCount].transform.childCount == 0)
        {
            print(m_CurentSceneCount);
            for (int i = 0; i < ml_BearContainers.Count; i++)
            {
                if (ml_BearContainers[i].transform.childCount > 0)
                {
                    ml_EpochaBut[i].transform.DOKill(true);
                    ml_EpochaBut[i].transform.GetComponent<UnityEngine.UI.Toggle>().isOn = true;
                    break;
                }
            }
        }
        for (int i = 0; i < ml_BearContainers.Count; i++)
        {
            if (ml_BearContainers[i].transform.childCount > 0)
            {
                ml_EpochaBut[i].SetActive(true);
                if (i > 0 && PlayerPrefs.HasKey(ml_EpochaBut[i].name + "epoha") == false)
                {
                    PlayerPrefs.SetInt(ml_EpochaBut[i].name + "epoha", 1);
                    MarkEpoha(i);
                }
            }
            else
            {
                ml_EpochaBut[i].SetActive(false);
            }
        }
    }
    public void MarkEpoha(int epohaID)
    {
        if (m_CurentSceneCount == epohaID)
        {
            return;
        }
        ml_EpochaBut[epohaID].transform.DOKill(true);
        // Loops 999 one-second punches shrinking by 0.1, so the pulse keeps running until a
        // DOKill, such as the one in f_SceneSwitch.
        ml_EpochaBut[epohaID].transform.DOPunchScale(-new Vector2(0.1f, 0.1f), 1f, 2, 1).SetEase(Ease.Linear).SetLoops(999);
    }
    public void MarkEpohaByBear(int bearID)
    {
        // bearID must lie inside some era's bounds, because First throws when nothing matches.
        int epochaID = ml_Epohas.First(epoha => bearID >= epoha._bound.firstItemNum && bearID <= epoha._bound.lastItemNum)._id;
        if (m_CurentSceneCount == epochaID)
        {
            return;
        }
        ml_EpochaBut[epochaID].transform.DOKill(true);
        ml_EpochaBut[epochaID].transform.DOPunchScale(-new Vector2(0.1f, 0.1f), 1f, 2, 1).SetEase(Ease.Linear).SetLoops(999);
    }

    void c_SwitchScene(int newScene)
    {
        // The prompt is decided before the transition, while m_CurentSceneCount still holds the
        // old era. The inverse of that decision is passed to SimulateTransition.
        bool show_rateMe = CanShowRateMe(newScene);

        SceneLoader.SimulateTransition(() =>
        {
            if (show_rateMe)
            {
                m_RateMe.SetActive(true);
                ScheduleNextRateMeShow();
            }

            Change(newScene); 
        }, !show_rateMe);
    }
    private bool CanShowRateMe(int newScene)
    {
        // All three must hold: the scheduled time has passed, the era really changes, and the
        // plugin accepts an evaluation.
        return Time.time >= next_rateMe && newScene != m_CurentSceneCount 
            && RateMePlugin.RateMeModule.IsValidEvaluation();
    }

    private void ScheduleNextRateMeShow()
    {
        // For example, a call at Time.time 100 allows the next prompt from 160.
        next_rateMe = Time.time + rate_me_interval;
    }

    public GameObject m_RateMe;

    private bool hint_transition;
    /// <summary>
    /// showing_hints gates _HintTransition between bear-type groups. ShowHintForPair clears it
    /// after the last pair of a group, or _HintTransition when that pair left play.
    /// </summary>
    private bool showing_hints;
    private float next_rateMe;
    private const float rate_me_interval = 60f;

    void DisableRateMe()
    {
        m_RateMe.SetActive(false);
    }

    void Change(int newScene)
    {
        // 1) сохраняем позицию банок в текущей эпохе 
        for (int i = 0; i < ml_JarContainer[m_CurentSceneCount].transform.childCount; i++)
        {
            ml_JarContainer[m_CurentSceneCount].transform.GetChild(i).GetComponent<C_Jar>()._pos =
                ml_JarContainer[m_CurentSceneCount].transform.GetChild(i).localPosition;
        }
        // 2) сохраняем позицию текущих мишех
        foreach (C_Bear item in C_GameData.Instance.ml_Bear)
        {
            // Only bears whose type maps to the era being left are saved. DOKill(true) first
            // finishes any tween, so the saved position is the final one.
            if (m_CurentSceneCount == C_InitGame.Instance.f_GetToEpoha(item.m_data.m_BearType))
            {
                item.transform.DOKill(true);
                item.f_SavePosition();
            }
        }

        // 3) отключаем края текущей эпохи
        ml_EpohaScenes[m_CurentSceneCount].transform.localScale = Vector3.zero;
        // 4) включаем края новой эпохи
        ml_EpohaScenes[newScene].transform.localScale = Vector3.one;

        // 5) подгоняем масштаб банок новой эпохи
        for (int i = 0; i < ml_JarContainer[newScene].transform.childCount; i++)
        {
            // Jars of the new era are forced to half scale on every switch.
            ml_JarContainer[newScene].transform.GetChild(i).localScale = Vector3.one / 2;

        }
        // 6) получаем позицию миш
        for (int i = 0; i < ml_JarContainer[newScene].transform.childCount; i++)
        {
            ml_JarContainer[newScene].transform.GetChild(i).transform.localPosition = ml_JarContainer[newScene].transform.GetChild(i).GetComponent<C_Jar>()._pos;
            // A jar stored at exactly the local origin counts as never placed and gets a position
            // from f_SetPosBear.
            if (ml_JarContainer[newScene].transform.GetChild(i).localPosition == Vector3.zero)
            {
                ml_JarContainer[newScene].transform.GetChild(i).localPosition = C_InitGame.Instance.f_SetPosBear();
            }
        }
        // 7) обнуляем позиции в текущих мишах
        foreach (C_Bear item in C_GameData.Instance.ml_Bear)
        {
            item.transform.DOKill(true);
            item.f_SetNormPosition();
        }

        if (hint_transition)
        {
            // Pair hints start only for a step one era forward, such as 2 to 3. This must run
            // before m_CurentSceneCount is overwritten, because the difference uses the old era.
            if (newScene - m_CurentSceneCount == 1)
            {
                showing_hints = false;
                StartCoroutine(_HintTransition(newScene));
            }
        }

        m_CurentSceneCount = newScene;

        C_InitGame.Instance.f_SetLayer();

        AudioControllerBase.PlayMusic(ml_Epohas[newScene].music, loop: true);
    }

    /// <summary>
    /// Groups the new era's bears by type. Groups of fewer than two are skipped, and odd counts
    /// drop one bear. For example, five bears give count 4 and pairs (0,1) and (2,3), shown after
    /// waits of 1 s and 1.6 s. i only grows for groups of two or more and picks the pair colour.
    /// Pairs with a pooled bear get no hint; when that is a group's last pair, showing_hints is
    /// still cleared after one real second so later groups get theirs.
    /// </summary>
    IEnumerator _HintTransition(int newScene)
    {
        var bear_groups = C_GameData.Instance.ml_Bear.Where(bear => 
            C_GameData.Instance.IsBearFromHereEpoha(bear.m_data.m_BearType, newScene))
            .GroupBy(bear => bear.m_data.m_BearType);

        int i = 0;
        foreach (var group in bear_groups)
        {
            while (showing_hints)
            {
                yield return null;
            }

            if (group.Count() < 2)
            {
                continue;
            }

            int count = group.Count() % 2 == 0 ? group.Count() : group.Count() - 1;
            for (int j = 0; j < count; j += 2)
            {
                showing_hints = true;

                yield return new WaitForSeconds(1f + j * 0.3f);
                if (group.ToList().GetRange(j, 2).All(b => !b.inPool))
                {
                    ShowHintForPair(group.ToList().GetRange(j, 2), i, j + 2 >= count);
                }
                else if (j + 2 >= count)
                {
                    // A last pair that left play clears showing_hints as a shown one would.
                    DOVirtual.DelayedCall(1f, () => { showing_hints = false; }, true);
                }
            }
            i++;
        }
    }
    private void ShowHintForPair(List<C_Bear> bears, int group_num, bool last_pair)
    {
        List<Color> pair_colors = new List<Color>() { Color.yellow, Color.green, Color.blue, Color.red, Color.white };
        
        foreach (var bear in bears)
        {
            // Each bear takes the first free arrow and is coloured by group index.
            // DOVirtual.DelayedCall with true ignores time scale, so the arrow resets after one
            // real second. Only the group's last pair clears showing_hints, which lets the
            // coroutine move on to the next group.
            HintArrow hint = _hint_arrows.First(h => !h.isBusy);
            bear.hint = hint;
            hint.SetColor(pair_colors[group_num]);
            hint.SetParent(bear.transform);
            DOVirtual.DelayedCall(1f, () =>
            {
                hint.ResetSettings();
                showing_hints = !last_pair;
            }, true);
        }
    }
}
