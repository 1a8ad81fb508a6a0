/*
 * Merging. A released bear that lies close enough to a bear of the same kind in its container
 * merges with it: both leave play and one bear of the next kind appears. When that kind lives in
 * another era, the bear goes there and that era's button is marked and pointed at.
 */
using System.Linq;
using UnityEngine;

public class C_Distance : MonoBehaviour
{
    public static C_Distance instance;
    public float m_Radius = 1f;

    void Awake()
    {
        instance = this;
    }

    public void f_Collide(C_Bear _bear)
    {
        Vector3 p = _bear.transform.localPosition;
        C_Bear other = C_GameData.Instance.ml_Bear.FirstOrDefault(b => b != _bear && !b.inPool
            && b.m_data.m_BearType == _bear.m_data.m_BearType && b.transform.parent == _bear.transform.parent
            && Vector3.Distance(new Vector3(b.transform.localPosition.x, b.transform.localPosition.y), new Vector3(p.x, p.y)) <= m_Radius);
        if (other)
            f_Merge(_bear, other);
    }

    /// <summary>Merges two bears of one kind into the next kind, at b's place when it stays in this era.</summary>
    public void f_Merge(C_Bear a, C_Bear b)
    {
        int type = a.m_data.m_BearType + 1;
        // The last kind has no next one and does not merge.
        if (type >= C_GameData.Instance.ml_IPSF.Count)
            return;
        Vector3 pos = b.transform.localPosition;
        foreach (C_Bear bear in new[] { a, b })
        {
            bear.inPool = true;
            if (bear.hint && bear.hint.transform.parent == bear.transform)
                bear.hint.ResetSettings();
            C_GameData.Instance.ml_Bear.Remove(bear);
            Destroy(bear.gameObject);
        }

        int epoha = C_InitGame.Instance.f_GetToEpoha(type);
        bool sameEpoha = epoha == C_InitGame.Instance.f_GetToEpoha(type - 1);
        C_InitGame.Instance.f_InitNewBear(type, sameEpoha ? pos : C_InitGame.Instance.f_SetPosBear(), null, false);
        if (epoha != C_EpohaCwitch.Instance.m_CurentSceneCount)
        {
            C_EpohaCwitch.Instance.MarkEpohaByBear(type);
            C_EpohaCwitch.Instance.ShowHint(epoha);
        }
        C_TutorialController.Instance.f_NextStep();
    }
}
