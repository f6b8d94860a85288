using System;
using UnityEngine;

/// <summary>
/// Text inputs of the DP2 page: the floating text of a text shape and the bottom text.
/// </summary>
public class DP2_TextInputHolder : MonoBehaviour
{
    public void SetInputFieldValue(string value)
    {
        throw new NotImplementedException();
    }

    public void ClearFloatingTextInput()
    {
        throw new NotImplementedException();
    }

    public string GetBottomText()
    {
        throw new NotImplementedException();
    }

    public void SetBottomInputFieldValue(string value)
    {
        throw new NotImplementedException();
    }
}
