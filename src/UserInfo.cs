using System;
using UnityEngine;

/// <summary>
/// The client the DP file is made for.
/// </summary>
public class UserInfo : MonoBehaviour
{
    public string GetClientName()
    {
        throw new NotImplementedException();
    }
}
