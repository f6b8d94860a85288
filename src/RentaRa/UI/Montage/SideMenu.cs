/*
 * A panel that folds open on Open, fading in and tweening its layout element's preferred height up
 * to the stored size, and folds shut on Close, fading out in half the settings' animation time
 * while the height tweens to zero over the full time. Open only reaches the size last computed by
 * RefreshSizes, so that has to run first.
 */
using DG.Tweening;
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
            _menuOpened = true;
            canvasGroup.DOFade(1, settings.AnimeTime);
            canvasGroup.interactable = true;
            DOTween.To(() => layoutElement.preferredHeight, x => layoutElement.preferredHeight = x, _size, settings.AnimeTime);
        }

        public virtual void Close()
        {
            _menuOpened = false;
            canvasGroup.DOFade(0, settings.AnimeTime / 2);
            canvasGroup.interactable = false;
            DOTween.To(() => layoutElement.preferredHeight, x => layoutElement.preferredHeight = x, 0, settings.AnimeTime);
        }

        // One row of SideButtonSize a shown button.
        public virtual void RefreshSizes()
        {
            // Counts active Buttons on this object and below: 3 of them with SideButtonSize 40
            // give a height of 120.
            _size = GetComponentsInChildren<Button>().Length * settings.SideButtonSize;
        }
    }
}
