/*
 * The three mouse phases that C_GameController.f_Click reports to its debug hook.
 */
public enum TouchEvent
{
    GetMouseButtonDown,
    GetMouseButton,
    GetMouseButtonUp
}
