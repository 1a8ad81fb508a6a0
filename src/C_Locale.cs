/*
 * Languages. Each localised text holds one value a language, in ml_Langs order. f_ChangeLang
 * switches to the next language, keeps the choice and rewrites the texts.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public class C_LocaleText
{
    public Text m_Text;
    public List<string> ml_Values = new List<string>();
}

public class C_Locale : MonoBehaviour
{
    public static C_Locale Instance;
    public List<string> ml_Langs = new List<string>();
    public List<C_LocaleText> ml_Texts = new List<C_LocaleText>();
    private int m_Lang;

    void Awake()
    {
        Instance = this;
    }

    void Start()
    {
        m_Lang = PlayerPrefs.GetInt("Lang") % ml_Langs.Count;
        f_Apply();
    }

    public void f_ChangeLang()
    {
        m_Lang = (m_Lang + 1) % ml_Langs.Count;
        PlayerPrefs.SetInt("Lang", m_Lang);
        f_Apply();
    }

    void f_Apply()
    {
        foreach (C_LocaleText t in ml_Texts)
            t.m_Text.text = t.ml_Values[m_Lang];
    }
}
