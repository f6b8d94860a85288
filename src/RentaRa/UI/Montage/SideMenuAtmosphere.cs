/*
 * Side menu for the montage's lighting. Four of its buttons each pick one light setting: time,
 * azimuth, luminosity or light power. Each of these handlers sets up the shared single-slider
 * ObjectManipulationPanel and records the choice in
 * rightMenuHolderMontage.rightMenuMontageActions. The fifth button cycles the day/night mode
 * instead. While the menu is open, LateUpdate reads that recorded action every frame, applies
 * input deltas and slider changes to PC.objLightConfiguration, and refreshes the slider label. The
 * day/night icon follows UsefullEvents.NightMode while the menu is enabled and is resynced in
 * Open. rightMenuHolderMontage is cached in Start, which Unity runs before the first LateUpdate
 * and before any click listener exists.
 */
using System;
using Zalnorel.Global;
using DG.Tweening;
using RentaRa.Managers;
using UnityEngine;
using UnityEngine.Localization;
using UnityEngine.Localization.Tables;
using UnityEngine.UI;

namespace RentaRa.UI.Montage
{
    public class SideMenuAtmosphere : SideMenu
    {
        /// <summary>
        /// Inspector references. Start dereferences all five buttons, so each must be assigned or
        /// Start throws before the remaining listeners are added.
        /// </summary>
        [SerializeField] [Space] private Button timeButton;
        [SerializeField] private Button orientationButton;
        [SerializeField] private Button luminostyButton;
        [SerializeField] private Button lightPowerButton;
        [SerializeField] private Button dayNightButton;
        
        private readonly LocalizedStringTable _stringTable =
            new LocalizedStringTable("Montage");

        /// <summary>
        /// The image whose sprite SetNightMode swaps, with one sprite for each mode it handles.
        /// </summary>
        [Header("Day night")] [SerializeField] private Image dayNightImage;
        [SerializeField] private Sprite dayIcon;
        [SerializeField] private Sprite nightIcon;
        [SerializeField] private Sprite dayNightIcon;

        /// <summary>
        /// Written by the button handlers and read by LateUpdate to choose which light value the
        /// input edits.
        /// </summary>
        private RightMenuHolderMontage rightMenuHolderMontage;

        /// <summary>
        /// All three are refilled every frame by the input call in LateUpdate; only deltaScale is
        /// read in this class.
        /// </summary>
        private float deltaRotation;
        private float deltaScale;
        private float deltaHeight;

        private void Start()
        {
            rightMenuHolderMontage = MontageManager.Instance.CanvasMontage.RightMenuHolderMontage;
            timeButton.onClick.AddListener(() => OnTimeButtonPressed());
            orientationButton.onClick.AddListener(() => OnOrientationButtonPressed());
            luminostyButton.onClick.AddListener(() => OnLuminostyButtonPressed());
            dayNightButton.onClick.AddListener(() => OnDayNightButtonPressed());
            lightPowerButton.onClick.AddListener(() => OnLightPowerButtonPressed());
        }

        private void OnEnable()
        {
            // Subscribed only while enabled and removed in OnDisable, so a disabled or destroyed
            // menu gets no icon updates; Open covers any changes missed meanwhile.
            UsefullEvents.NightMode += SetNightMode;
        }

        private void OnDisable()
        {
            UsefullEvents.NightMode -= SetNightMode;
        }

        private void LateUpdate()
        {
            // Nothing is read or applied while the menu is closed, even if the panel is still
            // showing.
            if (!_menuOpened)
                return;
            PC.In.Zoom_n_drag2V_n_rotate2D(out this.deltaScale, out this.deltaHeight, out this.deltaRotation);
            var objectManipulationPanel = MontageManager.Instance.CanvasMontage.ObjectManipulationPanel;
            // Actions without a case here, such as None after the day/night button, change
            // nothing.
            switch (rightMenuHolderMontage.rightMenuMontageActions)
            {
                case RightMenuMontageActions.Time:
                {
                    // Input goes first as a relative change, and the slider is moved to the new
                    // value. The check below then copies any slider drag back into the
                    // configuration, so both input paths end in the same state.
                    if (!this.deltaScale.Equals(0.0f))
                    {
                        PC.objLightConfiguration.ChangeLightTimeRelative(this.deltaScale * 10f);
                        objectManipulationPanel.SliderController1.SetSliderFromRange(PC.objLightConfiguration.LightTime);
                    }
                    // Exact float equality, so any difference between slider and configuration
                    // triggers an absolute write.
                    if (!PC.objLightConfiguration.LightTime.Equals(objectManipulationPanel.SliderController1.GetRemappedValue()))
                        PC.objLightConfiguration.ChangeLightTimeAbsolute(objectManipulationPanel.SliderController1.GetRemappedValue());
                    // Maps LightTime to a clock hour using two slopes around noon: 0 gives 12 h
                    // 00. Positive values use twice the slope of negative ones, so the slider ends
                    // 78 and -78 land at about 21 and 7.5.
                    var clockHour = PC.objLightConfiguration.LightTime;
                    if (clockHour < 0f)
                        clockHour = clockHour * 0.05769231f + 12f;
                    else
                        clockHour = clockHour * 0.1153846f + 12f;
                    // Cuts digits below 1e-4 before splitting into hours and minutes; for example
                    // 13.49999 becomes 13.4999, giving 13 h 29.
                    var truncatedHour = Mathf.Floor(clockHour * 10000f) / 10000f;
                    var hours = Mathf.FloorToInt(truncatedHour);
                    var minutes = Mathf.FloorToInt((truncatedHour - hours) * 60f);
                    objectManipulationPanel.SliderController1.SetTextValue($"{hours} h {minutes:00}");
                    break;
                }
                case RightMenuMontageActions.Orientation:
                {
                    if (!this.deltaScale.Equals(0.0f))
                    {
                        // Same tenfold input scale as time. This case sets no label text, unlike
                        // the other three.
                        PC.objLightConfiguration.ChangeAzimutRelative(this.deltaScale * 10f);
                        objectManipulationPanel.SliderController1.SetSliderFromRange(PC.objLightConfiguration.LightAzimut);
                    }
                    if (!PC.objLightConfiguration.LightAzimut.Equals(objectManipulationPanel.SliderController1.GetRemappedValue()))
                        PC.objLightConfiguration.ChangeAzimutAbsolute(objectManipulationPanel.SliderController1.GetRemappedValue());
                    break;
                }
                case RightMenuMontageActions.Luminosty:
                {
                    if (!this.deltaScale.Equals(0.0f))
                    {
                        // Divided rather than multiplied by ten: luminosity moves a hundred times
                        // more finely than time or azimuth.
                        PC.objLightConfiguration.ChangeLightLuminosityRelative(this.deltaScale / 10f);
                        objectManipulationPanel.SliderController1.SetSliderFromRange(PC.objLightConfiguration.LightLuminosity);
                    }
                    if (!PC.objLightConfiguration.LightLuminosity.Equals(objectManipulationPanel.SliderController1.GetRemappedValue()))
                        PC.objLightConfiguration.ChangeLightLuminosityAbsolute(objectManipulationPanel.SliderController1.GetRemappedValue());
                    // The "0 %" format multiplies by 100, so 0.45 is shown as "45 %".
                    objectManipulationPanel.SliderController1.SetTextValue(PC.objLightConfiguration.LightLuminosity.ToString("0 %"));
                    break;
                }
                case RightMenuMontageActions.LightPower:
                {
                    if (!this.deltaScale.Equals(0.0f))
                    {
                        // Only an absolute setter is used for power, so the relative step is built
                        // by adding to the current value.
                        PC.objLightConfiguration.ChangeLightPower(PC.objLightConfiguration.LightPower + this.deltaScale / 10f);
                        objectManipulationPanel.SliderController1.SetSliderFromRange(PC.objLightConfiguration.LightPower);
                    }
                    if (!PC.objLightConfiguration.LightPower.Equals(objectManipulationPanel.SliderController1.GetRemappedValue()))
                        PC.objLightConfiguration.ChangeLightPower(objectManipulationPanel.SliderController1.GetRemappedValue());
                    // The int cast truncates, so 127.8 is shown as "127%".
                    objectManipulationPanel.SliderController1.SetTextValue((int) PC.objLightConfiguration.LightPower + "%");
                    break;
                }
            }
        }

        public override void Open()
        {
            base.Open();
            // Resyncs the icon with the stored mode after the base open, covering changes fired
            // while the menu was not subscribed.
            SetNightMode(PC.objMontage.GetSM().DayNightMode);
        }

        #region Getter
        
        public Button GetTimeButton()
        {
            return timeButton;
        }

        public Button GetLuminosityButton()
        {
            return luminostyButton;
        }
        public Button GetOrientationButton()
        {
            return orientationButton;
        }

        #endregion

        /// <summary>
        /// Any mode not listed leaves the current sprite unchanged.
        /// </summary>
        private void SetNightMode(DayNightModeEnum dayNightModeEnum)
        {
            switch (dayNightModeEnum)
            {
                case DayNightModeEnum.Day: dayNightImage.sprite = dayIcon; break;
                case DayNightModeEnum.ModelsNightOnly: dayNightImage.sprite = dayNightIcon; break;
                case DayNightModeEnum.Night: dayNightImage.sprite = nightIcon; break;
            }
        }

        private void OnDayNightButtonPressed()
        {
            // Clears the slider action so LateUpdate stops editing any light value.
            rightMenuHolderMontage.rightMenuMontageActions = RightMenuMontageActions.None;
            var values = (DayNightModeEnum[]) Enum.GetValues(typeof(DayNightModeEnum));
            // Steps to the next of the first three values in Enum.GetValues order, wrapping from
            // index 2 to index 0. If the current mode is not found, IndexOf gives -1 and the first
            // value is chosen.
            var nextMode = values[(Array.IndexOf(values, PC.objMontage.GetSM().DayNightMode) + 1) % 3];
            // Fires the event, then stores the mode, then sets the icon directly as well.
            UsefullEvents.FireNightMode(nextMode);
            PC.objMontage.GetSM().DayNightMode = nextMode;
            SetNightMode(PC.objMontage.GetSM().DayNightMode);
            // Like every handler here, turns off the avatar and grid while lighting is edited.
            if (MontageManager.Instance.DisplayAvatar)
                MontageManager.Instance.DisplayAvatar = false;
            MontageManager.Instance.gridControl.ChangeGridVisibility(false);
        }
        
        private void OnTimeButtonPressed()
        {
            ObjectManipulationPanel objectManipulationPanel = MontageManager.Instance.CanvasMontage
                .ObjectManipulationPanel;
            // The -78 to 78 range is what the clock mapping in LateUpdate expects. The slider is
            // set up before being filled from the current LightTime.
            objectManipulationPanel.SliderController1.SetUp(_stringTable.TryGetLocalizedValue(StaticStrings.Time),
                new Vector2(-78f, 78f), StaticStrings.Units.degreeUnit, 0.0f, "F2", -1f,
                1f, 1f);
            objectManipulationPanel.SliderController1.SetSliderFromRange(PC.objLightConfiguration.LightTime);
            objectManipulationPanel.SetTitleName(_stringTable.TryGetLocalizedValue(StaticStrings.Time));
            objectManipulationPanel.SlidersMode = MenuSlidersMode.One;
            objectManipulationPanel.Open();
            objectManipulationPanel.SetShowMainButtonsOnClose(true);
            EnableSlideres();
            // Time editing forces night mode off, through the bool overload of the event.
            if (MontageController.sm.NightMode)
            {
                UsefullEvents.FireNightMode(false);
                MontageController.sm.NightMode = false;
            }
            if (MontageManager.Instance.DisplayAvatar)
                MontageManager.Instance.DisplayAvatar = false;
            MontageManager.Instance.gridControl.ChangeGridVisibility(false);
            // The action is set after the panel is configured, so LateUpdate starts driving a
            // slider that is already set up.
            rightMenuHolderMontage.rightMenuMontageActions = RightMenuMontageActions.Time;
            MontageManager.Instance.CanvasMontage.HideButtonsHolder();
        }

        private void OnOrientationButtonPressed()
        {
            ObjectManipulationPanel objectManipulationPanel = MontageManager.Instance.CanvasMontage
                .ObjectManipulationPanel;
            objectManipulationPanel.SliderController1.SetUp(_stringTable.TryGetLocalizedValue(StaticStrings.Orientation),
                new Vector2(0.0f, 359), StaticStrings.Units.degreeUnit, 0.0f, "F0", -1f, 1f, 1f);
            objectManipulationPanel.SliderController1.SetSliderFromRange(PC.objLightConfiguration.LightAzimut);
            objectManipulationPanel.SetTitleName(_stringTable.TryGetLocalizedValue(StaticStrings.Orientation));
            objectManipulationPanel.SlidersMode = MenuSlidersMode.One;
            objectManipulationPanel.Open();
            objectManipulationPanel.SetShowMainButtonsOnClose(true);
            EnableSlideres();
            if (MontageController.sm.NightMode)
            {
                UsefullEvents.FireNightMode(false);
                MontageController.sm.NightMode = false;
            }
            // Azimuth editing also makes the orientation display visible.
            if (!PC.objLightConfiguration.IsOrientationShown())
            {
                PC.objLightConfiguration.ShowOrientation(true);
            }
            if (MontageManager.Instance.DisplayAvatar)
                MontageManager.Instance.DisplayAvatar = false;
            MontageManager.Instance.gridControl.ChangeGridVisibility(false);
            rightMenuHolderMontage.rightMenuMontageActions = RightMenuMontageActions.Orientation;
            MontageManager.Instance.CanvasMontage.HideButtonsHolder();
        }

        private void OnLightPowerButtonPressed()
        {
            ObjectManipulationPanel objectManipulationPanel = MontageManager.Instance.CanvasMontage
                .ObjectManipulationPanel;
            objectManipulationPanel.SliderController1.SetUp(_stringTable.TryGetLocalizedValue(StaticStrings.LightPower),
                new Vector2(0, 254.9f), StaticStrings.Units.percentageUnit, 0.0f, "F2", -1f, 1f, 1f);
            objectManipulationPanel.SliderController1.SetSliderFromRange(PC.objLightConfiguration.LightPower);
            objectManipulationPanel.SetTitleName(_stringTable.TryGetLocalizedValue(StaticStrings.LightPower));
            objectManipulationPanel.SlidersMode = MenuSlidersMode.One;
            objectManipulationPanel.Open();
            objectManipulationPanel.SetShowMainButtonsOnClose(true);
            EnableSlideres();
            // The opposite of the other three handlers: light power forces night mode on.
            if (!MontageController.sm.NightMode)
            {
                UsefullEvents.FireNightMode(true);
                MontageController.sm.NightMode = true;
            }
            if (MontageManager.Instance.DisplayAvatar)
            {
                MontageManager.Instance.DisplayAvatar = false;
            }
            
            MontageManager.Instance.gridControl.ChangeGridVisibility(false);
            // Called before the action is switched, so the light ranges are filled before
            // LateUpdate edits power.
            PC.objLightConfiguration.PopulateLightRangesList();
            rightMenuHolderMontage.rightMenuMontageActions = RightMenuMontageActions.LightPower;
            MontageManager.Instance.CanvasMontage.HideButtonsHolder();
        }

        private void OnLuminostyButtonPressed()
        {
            // Turns night mode off before the panel is set up, firing the DayNightModeEnum
            // overload with Day instead of the bool overload.
            if (MontageController.sm.NightMode)
            {
                UsefullEvents.FireNightMode(DayNightModeEnum.Day);
                MontageController.sm.NightMode = false;
            }
            ObjectManipulationPanel objectManipulationPanel = MontageManager.Instance.CanvasMontage
                .ObjectManipulationPanel;
            // Luminosity is a fraction from 0 to 0.9, which LateUpdate labels as a percentage.
            objectManipulationPanel.SliderController1.SetUp(_stringTable.TryGetLocalizedValue(StaticStrings.Luminosity),
                new Vector2(0.0f, 0.9f), StaticStrings.Units.percentageUnit, 0.0f, "F2", -1f, 1f, 1f);
            objectManipulationPanel.SliderController1.SetSliderFromRange(PC.objLightConfiguration.LightLuminosity);
            objectManipulationPanel.SetTitleName(_stringTable.TryGetLocalizedValue(StaticStrings.Luminosity));
            objectManipulationPanel.SlidersMode = MenuSlidersMode.One;
            objectManipulationPanel.Open();
            objectManipulationPanel.SetShowMainButtonsOnClose(true);
            EnableSlideres();
            if (MontageManager.Instance.DisplayAvatar)
                MontageManager.Instance.DisplayAvatar = false;
            MontageManager.Instance.gridControl.ChangeGridVisibility(false);
            rightMenuHolderMontage.rightMenuMontageActions = RightMenuMontageActions.Luminosty;
            MontageManager.Instance.CanvasMontage.HideButtonsHolder();
        }

        /// <summary>
        /// Activates all three slider controllers of the shared panel; each handler calls this
        /// after opening it.
        /// </summary>
        private void EnableSlideres()
        {
            ObjectManipulationPanel objectManipulationPanel = MontageManager.Instance.CanvasMontage
                .ObjectManipulationPanel;
            objectManipulationPanel.SliderController1.SetIsActive(true);
            objectManipulationPanel.SliderController2.SetIsActive(true);
            objectManipulationPanel.SliderController3.SetIsActive(true);
        }
    }
}
