/*
 * An arrow that marks a bear in a pair's colour. It sits over the bear while busy and goes back,
 * hidden, to its home parent on ResetSettings.
 */
using UnityEngine;
using UnityEngine.UI;

public class HintArrow : MonoBehaviour
{
    public bool isBusy;
    private Transform m_Home;

    void Awake()
    {
        m_Home = transform.parent;
    }

    public void ResetSettings()
    {
        isBusy = false;
        transform.SetParent(m_Home);
        gameObject.SetActive(false);
    }

    public void SetColor(Color color)
    {
        GetComponent<Image>().color = color;
    }

    public void SetParent(Transform bear)
    {
        // Marked busy first, so the next bear of the pair takes another arrow.
        isBusy = true;
        transform.SetParent(bear, false);
        transform.localPosition = new Vector3(0, 1, 0);
        gameObject.SetActive(true);
    }
}
