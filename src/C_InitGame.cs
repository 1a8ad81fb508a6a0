/*
 * Starts a game: from the save when there is one, otherwise a new game with one bear of the first
 * kind and ideas enough to buy its twin. Then it prices both shops and refreshes the era buttons.
 * It also creates bears in their era's container, finds free spots in the play area, maps a bear
 * kind to its era and orders the bears so that lower ones are drawn and picked in front.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class C_InitGame : MonoBehaviour
{
    public static C_InitGame Instance;

    /// <summary>The overlay that f_CloseHren shows or hides.</summary>
    public GameObject m_Hren;
    /// <summary>Ideas a new game starts with.</summary>
    public decimal m_StartIdea = 10;
    /// <summary>Spots of the play area, as local positions in an era's bear container.</summary>
    public List<Vector3> ml_Spots = new List<Vector3>();

    void Awake()
    {
        Instance = this;
    }

    public void f_Init()
    {
        if (!C_SaveData.instance.f_Load())
        {
            C_GameData.m_BearIdea = m_StartIdea;
            C_GameData.m_BearCry = 0;
            f_InitNewBear(0, f_SetPosBear(), null, false);
        }

        C_ShopControl.instance.Init();
        C_ShopControl.instance.f_Start();
        C_EpohaCwitch.Instance.f_EnableorDisableButtons();
        f_SetLayer();
        C_TractorCollect.instance.f_UseTracktor();
    }

    /// <summary>
    /// Makes a bear of a kind at a local position, in _parent or else in its era's container, and
    /// counts it. A kind reached for the first time unlocks its shop row. _fromSave marks a bear
    /// that comes back from the save rather than into the world.
    /// </summary>
    public C_Bear f_InitNewBear(int _type, Vector3 _pos, Transform _parent, bool _fromSave)
    {
        GameObject go = new GameObject("Bear" + _type);
        go.tag = "bear";
        Transform container = _parent ? _parent : C_EpohaCwitch.Instance.ml_BearContainers[f_GetToEpoha(_type)].transform;
        go.transform.SetParent(container, false);
        go.transform.localPosition = _pos;
        go.AddComponent<BoxCollider>();
        go.AddComponent<TextMesh>().text = "Bear " + _type;

        C_Bear bear = go.AddComponent<C_Bear>();
        bear.m_data.m_BearType = _type;
        bear.m_data.m_BearIPS = C_GameData.Instance.ml_IPSF[_type];
        C_GameData.Instance.ml_Bear.Add(bear);
        C_GameData.Instance.f_RecountIPS();

        if (!C_GameData.Instance.ml_ShopItem[_type].isActive)
        {
            C_GameData.Instance.ml_ShopItem[_type].isActive = true;
            C_ShopControl.instance.ml_ShopElement[_type].f_OnEnebled();
        }
        if (!_fromSave)
            f_SetLayer();
        return bear;
    }

    /// <summary>A random spot that no bear of the shown era stands on; any spot when all are taken.</summary>
    public Vector3 f_SetPosBear()
    {
        Transform container = C_EpohaCwitch.Instance.ml_BearContainers[C_EpohaCwitch.Instance.m_CurentSceneCount].transform;
        List<Vector3> free = ml_Spots.Where(spot => !container.Cast<Transform>()
            .Any(bear => Vector3.Distance(new Vector3(bear.localPosition.x, bear.localPosition.y), spot) < 0.5f)).ToList();
        if (free.Count == 0)
            free = ml_Spots;
        return free[Random.Range(0, free.Count)];
    }

    public int f_GetToEpoha(int _type)
    {
        return C_EpohaCwitch.Instance.ml_Epohas.First(epoha => C_GameData.Instance.IsBearFromHereEpoha(_type, epoha._id))._id;
    }

    /// <summary>
    /// Lower bears come nearer the camera (z follows y) and later among their siblings, so they
    /// are drawn over and picked before the bears behind them.
    /// </summary>
    public void f_SetLayer()
    {
        foreach (C_Bear bear in C_GameData.Instance.ml_Bear.OrderByDescending(b => b.transform.localPosition.y))
        {
            Vector3 p = bear.transform.localPosition;
            bear.transform.localPosition = new Vector3(p.x, p.y, p.y / 100);
            bear.transform.SetAsLastSibling();
        }
    }

    public void f_CloseHren(bool _show)
    {
        m_Hren.SetActive(_show);
    }
}
