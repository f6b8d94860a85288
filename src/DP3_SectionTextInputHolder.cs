using System;
using UnityEngine;

/// <summary>
/// Text inputs of the DP3 section page.
/// </summary>
public class DP3_SectionTextInputHolder : MonoBehaviour
{
    public void ClearAllText()
    {
        throw new NotImplementedException();
    }

    public void UpdateBottomInputFiledText()
    {
        throw new NotImplementedException();
    }
}
