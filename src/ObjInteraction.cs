using System.Collections.Generic;
using System.Linq;
using RentaRa.Managers;
using UnityEngine;
using UnityEngine.EventSystems;
using Zalnorel.Global;

/// <summary>
/// Selection and handling of the objects placed in the montage.
/// </summary>
public class ObjInteraction : MonoBehaviour
{
    public bool isSwappingLastState;

    // Off while another tool (the eraser) takes the clicks.
    public bool Active { get; set; } = true;

    public bool IsSwapping { get; set; }

    // On while the objects strip shows the colours, textures or materials of the selected object.
    public bool IsConfiguring { get; set; }

    public GameObject SelectedObject { get; private set; }

    public List<GameObject> ObjsSelection { get; } = new List<GameObject>();

    public Vector3 ReferenceObjectPos { get; private set; }

    private void Awake()
    {
        PC.objObjInteraction = this;
    }

    // A click in the view, outside the UI, ends configuring; on an object (its collider seen by
    // the montage camera) it selects it and opens the interaction menu, elsewhere it unselects.
    private void Update()
    {
        if (!Active || !PC.In.Click1Down() || EventSystem.current.IsPointerOverGameObject())
            return;
        EndConfiguring(true);
        if (!Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out RaycastHit hit))
        {
            RemoveSelectedObjects();
            return;
        }
        var obj = hit.collider.gameObject;
        SetSelected(obj, true);
        var menu = MontageManager.Instance.CanvasMontage.InteractionMenu;
        menu.SetIsMultiSelection(false);
        menu.SetCustomizability(obj.GetComponent<ObjData>().ObjectModel.GetModules().GetStandardModuleList().Count > 0);
        menu.SetVisibility(true, obj);
    }

    // isSelected: select obj, or clear the selection, end configuring and close the interaction menu;
    // either ends a multi-selection, which brings back the main buttons that Select all hid.
    public void SetSelected(GameObject obj, bool isSelected)
    {
        var canvas = MontageManager.Instance.CanvasMontage;
        if (!isSelected && canvas.InteractionMenu.IsOpened())
        {
            canvas.InteractionMenu.HideMenu();
        }
        if (ObjsSelection.Count > 0)
        {
            canvas.ShowButtonsHolder();
        }
        ObjsSelection.Clear();
        SelectedObject = isSelected ? obj : null;
        if (!isSelected)
        {
            EndConfiguring(false);
        }
    }

    // The interaction menu stays as it is: Select all opens it again for the multi-selection.
    public void SelectAll()
    {
        ObjsSelection.Clear();
        SelectedObject = null;
        EndConfiguring(false);
        ObjsSelection.AddRange(FindObjectsOfType<ObjData>().Select(d => d.gameObject));
    }

    public void RemoveSelectedObjects()
    {
        SetSelected(null, false);
    }

    // The object the menus act on next (new, replace).
    public void InitObjectFunctionsReferences(GameObject obj)
    {
        ReferenceObjectPos = obj.transform.position;
    }

    // A swap puts the new object where the selected one stands.
    public void SwappingMode(bool on)
    {
        IsSwapping = on;
        if (on)
        {
            ReferenceObjectPos = SelectedObject.transform.position;
        }
    }

    // Each selected object gets a copy on its right, with the same catalogue object and choices;
    // a single copy becomes the selection.
    public void copyObj()
    {
        GameObject copy = null;
        foreach (var obj in Selection())
        {
            copy = Instantiate(obj, obj.transform.parent);
            copy.transform.position += Vector3.right * obj.GetComponent<Collider>().bounds.size.x;
            copy.GetComponent<ObjData>().ObjectModel = obj.GetComponent<ObjData>().ObjectModel;
        }
        if (SelectedObject != null)
        {
            SelectedObject = copy;
        }
        PC.objObjInstanciation.OnNumberOfInstantiatedObjectChange?.Invoke(FindObjectsOfType<ObjData>().Length);
    }

    public void LockObject(bool isLocked)
    {
        foreach (var obj in Selection())
        {
            obj.GetComponent<ObjBehav>().Lock = isLocked;
        }
    }

    // Back to the catalogue object as placed: no colour, texture or material chosen.
    public void ReInitObject()
    {
        foreach (var obj in Selection())
        {
            obj.GetComponent<ObjData>().Choices.Clear();
        }
    }

    // keepConfigurationMenu: keep the configuration menu; the strip of choices closes.
    public void EndConfiguring(bool keepConfigurationMenu)
    {
        var canvas = MontageManager.Instance.CanvasMontage;
        if (IsConfiguring && canvas.ObjectsMenuMontage.IsOpened())
        {
            canvas.ObjectsMenuMontage.Close();
        }
        IsConfiguring = false;
        if (!keepConfigurationMenu)
        {
            canvas.ConfigurationMenu.SetVisibility(false);
        }
    }

    public void FireDeleteObject()
    {
        var deleted = Selection();
        deleted.ForEach(Destroy);
        RemoveSelectedObjects();
        // Destroyed objects go at the end of the frame.
        PC.objObjInstanciation.OnNumberOfInstantiatedObjectChange?.Invoke(FindObjectsOfType<ObjData>().Length - deleted.Count);
    }

    private List<GameObject> Selection()
    {
        return SelectedObject != null ? new List<GameObject> { SelectedObject } : new List<GameObject>(ObjsSelection);
    }
}
