using System;
using RentaRa.Scriptables;
using UnityEngine;
using UnityEngine.UI;

namespace RentaRa.UI.Montage
{
    /// <summary>
    /// Base of the montage side menus: a panel that folds open under its button.
    /// </summary>
    public class SideMenu : MonoBehaviour
    {
        [SerializeField] protected CanvasGroup canvasGroup;
        [SerializeField] protected LayoutElement layoutElement;
        [SerializeField] protected UISettings settings;

        protected float _size;
        protected bool _menuOpened;

        public bool MenuOpened => _menuOpened;

        public float Size => _size;

        public virtual void Open()
        {
            throw new NotImplementedException();
        }

        public virtual void Close()
        {
            throw new NotImplementedException();
        }

        public virtual void RefreshSizes()
        {
            throw new NotImplementedException();
        }
    }
}
