/*
 * A menu tile that shows one library item's thumbnail and localized name and binds its button to
 * that item. The object overload copies a padded four-entry index list; on click it either swaps
 * the object currently being modified or adds a new one. The color, texture and material overloads
 * pass the tile's sibling index minus one to the configuration menu and to the objects menu, so
 * the applied entry and the highlighted entry stay the same. SetSelected only shows or hides the
 * frame.
 */
using System;
using System.Collections.Generic;
using RentaRa.Managers;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace RentaRa.UI.Montage
{
    public class ObjectHolder : MonoBehaviour
    {
        [SerializeField] 
        protected RawImage itemImage;
        [SerializeField] 
        protected TMP_Text nameText;
        [SerializeField]
        protected GameObject selectedFrame;
        
        [Space]
        
        [SerializeField] 
        protected Button button;

        [SerializeField] 
        protected RectTransform rectTransform;

        public RectTransform RectTransform => rectTransform;
        
        /// <summary>
        /// Filled only by SetupList. It is appended to, so after one object SetUp it holds exactly
        /// four values, and the click handler reads positions 0 to 3.
        /// </summary>
        protected List<int> _indexesList = new List<int>();

        protected OSLibObject _oSLibObject;
        protected OSLibColor _oSLibColor;
        protected OSLibTexture _oSLibTexture;
        protected OSLibMaterial _oSLibMaterial;

        protected bool _IsSelected;

        public void SetUp(OSLibObject oSLibObject, List<int> indexesList, string lang = "en")
        {
            // The values are copied here because the objects menu reuses one list for every tile
            // and overwrites its last entry before each SetUp; without the copy, every tile would
            // read the last item's index.
            SetupList(indexesList);
            
            _oSLibObject = oSLibObject;
            itemImage.texture = _oSLibObject.GetThumbnail().CheckTextureIsNull();
            nameText.text = _oSLibObject.GetText(lang);

            button.onClick.AddListener(() =>
            {
                // While swapping, the new library object replaces the selected scene object at the
                // reference position, using this tile's four indexes.
                if (Zalnorel.Global.PC.objObjInteraction.IsSwapping) //We're trying to swap an object (in modify mode)
                {
                    StartCoroutine(MontageManager.Instance.objInstanciation.SwapObject(
                        Zalnorel.Global.PC.objObjInteraction.ReferenceObjectPos, 
                        _oSLibObject, 
                        Zalnorel.Global.PC.objObjInteraction.SelectedObject,
                        _indexesList[0],
                        _indexesList[1],
                        _indexesList[2],
                        _indexesList[3],
                        false));
                    // The menu index is the sibling index minus one, so a holder at sibling index
                    // 3 highlights entry 2 of the objects menu list.
                    MontageManager.Instance.CanvasMontage.ObjectsMenuMontage.ChangeSelectedTo(transform.GetSiblingIndex() - 1);
                }
                else //We're trying to create an object
                {
                    // Outside a swap, the click spawns the object from the same four indexes and
                    // then hides the left menu instead of highlighting the tile.
                    MontageManager.Instance.objInstanciation.AddObject(_oSLibObject,_indexesList[0],_indexesList[1],_indexesList[2],_indexesList[3]);
                    MontageManager.Instance.CanvasMontage.HideLeftMenu();
                }
            });
        }
        
        public void SetUp(OSLibColor oSLibColor, string lang = "en")
        {
            _oSLibColor = oSLibColor;
            itemImage.texture = _oSLibColor.GetThumbnail().CheckTextureIsNull();
            nameText.text = _oSLibColor.GetText(lang);
            button.onClick.AddListener(() =>
            {
                //Apply Color
                MontageManager.Instance.CanvasMontage.ConfigurationMenu.ApplyNewMaterialSelectionIndex(transform.GetSiblingIndex()-1);
                // This uses the same index that was just applied, so the frame marks the entry
                // that is in use.
                MontageManager.Instance.CanvasMontage.ObjectsMenuMontage.ChangeSelectedTo(transform.GetSiblingIndex() - 1);
            });
        }
        
        public void SetUp(OSLibTexture oSLibTexture, string lang = "en")
        {
            _oSLibTexture = oSLibTexture;
            itemImage.texture = _oSLibTexture.GetThumbnail().CheckTextureIsNull();
            nameText.text = _oSLibTexture.GetText(lang);
            button.onClick.AddListener(() =>
            {
                //Apply Texture
                MontageManager.Instance.CanvasMontage.ConfigurationMenu.ApplyNewMaterialSelectionIndex(transform.GetSiblingIndex()-1);
                MontageManager.Instance.CanvasMontage.ObjectsMenuMontage.ChangeSelectedTo(transform.GetSiblingIndex() - 1);
            });
        }
        
        public void SetUp(OSLibMaterial oSLibMaterial, string lang = "en")
        {
            _oSLibMaterial = oSLibMaterial;
            itemImage.texture = _oSLibMaterial.GetThumbnail().CheckTextureIsNull();
            // Only material names have empty lines stripped; color and texture names are shown as
            // returned.
            nameText.text = _oSLibMaterial.GetText(lang).RemoveEmptyLinesFromString();
            button.onClick.AddListener(() =>
            {
                //Apply Material
                MontageManager.Instance.CanvasMontage.ConfigurationMenu.ApplyNewMaterialSelectionIndex(transform.GetSiblingIndex()-1);
                MontageManager.Instance.CanvasMontage.ObjectsMenuMontage.ChangeSelectedTo(transform.GetSiblingIndex() - 1);
            });
        }

        /// <summary>
        /// To select the current object in the menu by showing its selection frame
        /// </summary>
        /// <param name="isSelected"></param>
        public void SetSelected(bool isSelected)
        {
            _IsSelected = isSelected;
            // The frame's visibility always matches the stored flag.
            selectedFrame.SetActive(_IsSelected);
        }

        /// <summary>
        /// Since not all OSLibObject in the object menu contains up to 4 indexes (x, y, z, w), we'll make sure 
        /// that the indexes are not empty as they'll be used later in the application
        /// </summary>
        /// <param name="indexesList"></param>
        protected void SetupList(List<int> indexesList)
        {
            //Litle subsity pass to make sure that we have 4 element inside indexesList
            for (int i = 0; i < 4; i++)
            {
                // Short lists are padded with -1 and long ones are cut to four, so [5, 2] becomes
                // [5, 2, -1, -1] and [1, 2, 3, 4, 5] becomes [1, 2, 3, 4].
                if (i < indexesList.Count)
                    _indexesList.Add(indexesList[i]);
                else
                    _indexesList.Add(-1);
            }
        }
    }
}
