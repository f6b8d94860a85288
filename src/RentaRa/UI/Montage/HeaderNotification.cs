/*
 * Shows a text banner by fading it in and sliding it to 16 units below its anchor, and hides it by
 * fading it out and moving it up by its own height. X is kept in both cases, and both tweens run
 * over uISettings.AnimeTime. IsOpened reports a flag that changes as soon as ShowText or Hide is
 * called, not when the tweens finish.
 */
using DG.Tweening;
using RentaRa.Scriptables;
using TMPro;
using UnityEngine;

namespace RentaRa.UI.Montage
{
    public class HeaderNotification : MonoBehaviour
    {
        [SerializeField] private UISettings uISettings;
        [SerializeField] private RectTransform rectTransform;
        [SerializeField] private CanvasGroup canvasGroup;
        [SerializeField] private TMP_Text text;

        private readonly float _topOffset = 16;

        private bool _isOpened;

        public void ShowText(string value)
        {
            _isOpened = true;
            text.text = value;
            canvasGroup.DOFade(1, uISettings.AnimeTime);
            rectTransform.DOAnchorPos(new Vector2(rectTransform.anchoredPosition.x, -_topOffset), uISettings.AnimeTime);
        }

        public void Hide()
        {
            _isOpened = false;
            canvasGroup.DOFade(0, uISettings.AnimeTime);
            rectTransform.DOAnchorPos(new Vector2(rectTransform.anchoredPosition.x, rectTransform.sizeDelta.y), uISettings.AnimeTime);
        }

        public bool IsOpened()
        {
            return _isOpened;
        }
    }
}
