/*
 * Warning logging gated by the debug constant; with debug false, both overloads do nothing.
 */
using System;
using UnityEngine;

public class LogUtils
{
    public const bool debug = false;
    public static void w(Exception e)
    {
        if (debug)
        {
            Debug.LogWarning(e);
        }
    }

    public static void w(string s)
    {
        if (debug)
        {
            Debug.LogWarning(s);
        }
    }
}
