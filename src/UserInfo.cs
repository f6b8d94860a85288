using TMPro;
using UnityEngine;

/// <summary>
/// The client the DP file is made for.
/// </summary>
public class UserInfo : MonoBehaviour
{
    [SerializeField] private TMP_InputField clientNameInput;

    public string GetClientName()
    {
        return clientNameInput.text;
    }
}
