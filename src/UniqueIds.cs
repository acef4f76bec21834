/*
 * Holds an integer id on a GameObject, -1 until assigned.
 */
using UnityEngine;

public class UniqueIds : MonoBehaviour
{
    public int id = -1;
}
