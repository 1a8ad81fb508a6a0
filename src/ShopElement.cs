/*
 * A creature row of the bear shop. The row's panel stays hidden until the kind is reached.
 */
using UnityEngine;

public class ShopElement : MonoBehaviour
{
    public GameObject panel;

    public void f_OnEnebled()
    {
        panel.SetActive(true);
    }
}
