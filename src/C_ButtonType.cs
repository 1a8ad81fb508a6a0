/*
 * Marks a UI button with its kind; C_GameController.f_ButClick switches on me_ButtonType.
 */
using UnityEngine;

public enum ButtonType
{
    eExit, eMenu, eBearShop, eItemShop, eCrystallShop, eBack, eSkilsPanel,
    eBearIdeaFast, eAutoCreateBear, eBearCollide, eSettings, eLang, eSound, eMusic, eReset
}

public class C_ButtonType : MonoBehaviour
{
    public ButtonType me_ButtonType;
}
