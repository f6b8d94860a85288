using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using Zalnorel.Global;

/// <summary>
/// The montage: its state, import, save, export and the DP export.
/// </summary>
public class MontageController : MonoBehaviour
{
    public static MontageSM sm;

    [SerializeField] private RawImage background;

    public bool IsLoadingObjects { get; private set; }

    private void Awake()
    {
        PC.objMontage = this;
        sm = new MontageSM(background);
    }

    public MontageSM GetSM()
    {
        return sm;
    }

    public void ImportMontage()
    {
        throw new NotImplementedException();
    }

    public IEnumerator SaveAndExport()
    {
        throw new NotImplementedException();
    }

    public IEnumerator SaveAndSendEmail()
    {
        throw new NotImplementedException();
    }

    public void ExportDP()
    {
        throw new NotImplementedException();
    }
}
