/*
 * A jar in an era. _pos keeps its local position while its era is hidden; C_EpohaCwitch writes it
 * when the era is left and puts the jar back there when the era is shown.
 */
using UnityEngine;

public class C_Jar : MonoBehaviour
{
    public Vector3 _pos;
}
