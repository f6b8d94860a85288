/*
 * Relays a string and a flag to moduleAuth subscribers, and firing with none subscribed does
 * nothing.
 */
using System;
using UnityEngine;

public static class ModulesAuthorization
{
    public static event Action<string, bool> moduleAuth;

    public static void FireAuthorizeModule(string str, bool b)
    {
        if (moduleAuth != null)
        {
            moduleAuth(str, b);
        }
    }
}
