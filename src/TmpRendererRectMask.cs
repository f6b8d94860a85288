/*
 * Adds to the screen-rect mask a way to switch a TextMeshPro text between a normal and a mask font
 * material. Both setters look up the TMP_Text on first use if it is unassigned. ForceMeshUpdate
 * then rebuilds the text mesh at once with the new material.
 */
using UnityEngine;
using TMPro;

public class TmpRendererRectMask : UIRendererRectMask
{
    [Space]
    [SerializeField] private TMP_Text text;
    [SerializeField] private Material normalMat;
    [SerializeField] private Material maskMat;
    
    public void SetMaskMaterial()
    {
        if (text == null) 
            text = GetComponent<TMP_Text>();
        
        text.fontSharedMaterial = maskMat;
        text.ForceMeshUpdate();
    }
    
    public void SetNormalMaterial()
    {
        if (text == null) 
            text = GetComponent<TMP_Text>();
        
        text.fontSharedMaterial = normalMat;
        text.ForceMeshUpdate();
    }
    
    protected override void Reset()
    {
        if (rendererElement == null)
        {
            rendererElement = GetComponent<UnityEngine.UI.Graphic>();
        }
        text = GetComponent<TMP_Text>();
    }
}
