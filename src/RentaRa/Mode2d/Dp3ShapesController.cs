/*
 * Drives the DP3 cross-section page by filling the pool length, width and depth fields and pushing
 * every edit to those fields into the top, front and side pool images. The sizes come from
 * ExportDPManager's pool data when it has any, and from the DP3 tab's measured bounds otherwise.
 * The top image sets the scale: after each dimension change, UpdateMeterLength reads its pixels
 * per meter and resizes both section images and the meter indicator to match. Two tabs switch
 * between the longitudinal (front) and transversal (side) cuts, and each cut has its own two level
 * fields in centimeters, capped by the depth. Saved pictures are loaded from the mode2d folder
 * under Application.persistentDataPath, and the level and surface texts can be read out or written
 * back after a delay.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using System.IO;
using System.Globalization;

namespace RentaRa.Mode2d
{
    public class Dp3ShapesController : MonoBehaviour
    {
        /// <summary>
        /// Source of the pool size in meters when ExportDPManager has no pool data.
        /// </summary>
        [Space]
        [SerializeField] private Tab_DP3 tabDP3;
        [SerializeField] private TMP_Text headerText;

        [Space]
        [SerializeField] private TopPoolImage topPoolImage;
        [SerializeField] private FrontPoolImage frontPoolImage;
        /// <summary>
        /// The side cut reuses the front image class, with the pool width in place of the length.
        /// </summary>
        [SerializeField] private FrontPoolImage sidePoolImage;

        /// <summary>
        /// Its width is set to one meter in pixels at the top image's scale.
        /// </summary>
        [SerializeField] private RectTransform meterSizeIndicatorRect;

        [Header("Tabs")]
        [SerializeField] private Button frontTab;
        [SerializeField] private TMP_Text frontText;
        [SerializeField] private Button sideTab;
        [SerializeField] private TMP_Text sideText;

        /// <summary>
        /// True while the front (longitudinal) tab is shown; SwitchCurrentTab reads it to pick the
        /// other tab.
        /// </summary>
        private bool _isFrontSideActive = true;

        private Color _activeTextColor = new Color(1f, 1f, 1f);
        /// <summary>
        /// Grey used for the label of the tab that isn't selected.
        /// </summary>
        private Color _passiveTextColor = new Color(129f / 255f, 137f / 255f, 150f / 255f);

        [Header("Pool inputs")] 
        [SerializeField] private TMP_InputField lengthIF;
        [SerializeField] private TMP_InputField widthIF;
        [SerializeField] private TMP_InputField depthIF;   
        /// <summary>
        /// Free text that is shown as the area label on the top image.
        /// </summary>
        [SerializeField] private TMP_InputField surfaceIF;

        [Header("Front")] 
        [SerializeField] private GameObject frontTerrainInputsHolder;
        [SerializeField] private GameObject frontPdfHolder;
        [SerializeField] private TMP_Text frontBottomText;

        /// <summary>
        /// Front cut levels, typed in centimeters and capped at the depth.
        /// </summary>
        [SerializeField] private TMP_InputField frontTn1IF;
        [SerializeField] private TMP_InputField frontTn2IF;

        [Header("Side")]
        [SerializeField] private GameObject sideTerrainInputsHolder;
        [SerializeField] private GameObject sidePdfHolder;
        [SerializeField] private TMP_Text sideBottomText;

        [SerializeField] private TMP_InputField sideTn1IF;
        [SerializeField] private TMP_InputField sideTn2IF;

        [Space]
        [SerializeField] private DP3_SectionTextInputHolder dP3_SectionTextInputHolder;
        [SerializeField] private Tab_DpAdditionalPage tab_DpAdditionalPage;

        /// <summary>
        /// Pool size in meters, set by Initialize and handed to each image as its picture loads.
        /// </summary>
        private float _length;
        private float _width;
        private float _depth;

        [Header("Size indicator")]
        [SerializeField] private Toggle echelleToggle;
        [SerializeField] private GameObject echelleSizeObject;

        private void Start()
        {
            // Input is read with a comma or a dot as the decimal mark; empty or partial text, such
            // as "-" while typing, reads as 0.
            lengthIF.onValueChanged.AddListener((string value) =>
            {
                float.TryParse(value.Replace(',', '.'), NumberStyles.Float, CultureInfo.InvariantCulture, out float updatedValue);
                // Length drives the top image's horizontal line and the front cut, whose
                // horizontal axis is the length.
                topPoolImage.UpdateFirstLineSize(updatedValue);
                frontPoolImage.UpdateFirstLineSize(updatedValue);
                // Runs last, so the front and side sizes taken from the top image's new scale
                // replace the fitted sizes that the calls above just set.
                UpdateMeterLength();
            });

            widthIF.onValueChanged.AddListener((string value) =>
            {
                float.TryParse(value.Replace(',', '.'), NumberStyles.Float, CultureInfo.InvariantCulture, out float updatedValue);
                topPoolImage.UpdateSecondLineSize(updatedValue);
                // The side cut's horizontal axis is the width, so the width goes on its top line.
                sidePoolImage.UpdateWidthTopLineSize(updatedValue);
                UpdateMeterLength();
            });

            depthIF.onValueChanged.AddListener((string value) =>
            {
                float.TryParse(value.Replace(',', '.'), NumberStyles.Float, CultureInfo.InvariantCulture, out float updatedValue);
                // Depth is the vertical axis of both cuts; the top image doesn't show it.
                frontPoolImage.UpdateDepthSize(updatedValue);
                sidePoolImage.UpdateDepthSize(updatedValue);
                UpdateMeterLength();
            });

            surfaceIF.onValueChanged.AddListener((string value) =>
            {
                if (string.IsNullOrEmpty(value))
                {
                    topPoolImage.SetAreaText(string.Empty);
                    return;
                }

                // The rich-text tag renders the unit as a superscript, so "32" shows as 32 m².
                topPoolImage.SetAreaText(value + " m<sup>2</sup>");
            });

            frontTn1IF.onValueChanged.AddListener((string value) =>
            {
                float.TryParse(value.Replace(',', '.'), NumberStyles.Float, CultureInfo.InvariantCulture, out float updatedValue);
                // The cap comes from the depth field's current text in meters, so an empty depth
                // reads as 0 and caps every positive level to 0.
                float.TryParse(depthIF.text.Replace(',', '.'), NumberStyles.Float, CultureInfo.InvariantCulture, out float maxValue);
                maxValue *= 100; // Convert to centimeters (100)
                // Worked case: depth "1,5" gives a cap of 150. Typing 200 sets 150, and the
                // re-entrant call sees 150, which isn't above the cap, so it stops there. Values
                // at or below the cap pass unchanged.
                if (updatedValue > maxValue)
                {
                    updatedValue = maxValue;
                    // Writing the capped text back fires this listener again with the capped
                    // value, printed with 7 significant digits as Unity prints a float.
                    frontTn1IF.text = updatedValue.ToString("G7");
                }
                // The image takes meters, so 150 cm goes in as 1.5.
                frontPoolImage.UpdateTn1Value(updatedValue / 100);
            });

            frontTn2IF.onValueChanged.AddListener((string value) =>
            {
                float.TryParse(value.Replace(',', '.'), NumberStyles.Float, CultureInfo.InvariantCulture, out float updatedValue);
                float.TryParse(depthIF.text.Replace(',', '.'), NumberStyles.Float, CultureInfo.InvariantCulture, out float maxValue);
                maxValue *= 100; // Convert to centimeters (100)

                if (updatedValue > maxValue)
                {
                    updatedValue = maxValue;
                    // Same capping and re-entrant write as the first front level.
                    frontTn2IF.text = updatedValue.ToString("G7");
                }
                frontPoolImage.UpdateTn2Value(updatedValue / 100);
            });

            sideTn1IF.onValueChanged.AddListener((string value) =>
            {
                float.TryParse(value.Replace(',', '.'), NumberStyles.Float, CultureInfo.InvariantCulture, out float updatedValue);                
                float.TryParse(depthIF.text.Replace(',', '.'), NumberStyles.Float, CultureInfo.InvariantCulture, out float maxValue);
                maxValue *= 100; // Convert to centimeters (100)
                if (updatedValue > maxValue)
                {
                    updatedValue = maxValue;
                    sideTn1IF.text = updatedValue.ToString("G7");
                }
                // Side levels move the markers on the side image only.
                sidePoolImage.UpdateTn1Value(updatedValue / 100);
            });

            sideTn2IF.onValueChanged.AddListener((string value) =>
            {
                float.TryParse(value.Replace(',', '.'), NumberStyles.Float, CultureInfo.InvariantCulture, out float updatedValue);
                
                float.TryParse(depthIF.text.Replace(',', '.'), NumberStyles.Float, CultureInfo.InvariantCulture, out float maxValue);
                maxValue *= 100; // Convert to centimeters (100)

                if (updatedValue > maxValue)
                {                
                    updatedValue = maxValue;
                    sideTn2IF.text = updatedValue.ToString("G7");
                }
                sidePoolImage.UpdateTn2Value(updatedValue / 100);
            });

            frontTab.onClick.AddListener(() =>
            {
                frontText.color = _activeTextColor;
                sideText.color = _passiveTextColor;
                // The top image shows its horizontal line for the longitudinal cut.
                topPoolImage.SetSide(true);

                frontTerrainInputsHolder.SetActive(true);
                frontPdfHolder.SetActive(true);

                sideTerrainInputsHolder.SetActive(false);
                sidePdfHolder.SetActive(false);

                frontBottomText.gameObject.SetActive(true);
                sideBottomText.gameObject.SetActive(false);

                frontPoolImage.gameObject.SetActive(true);
                sidePoolImage.gameObject.SetActive(false);

                headerText.text = "<b>DP3\r\nPLAN DE COUPE\r\nLONGITUDINALE</b>";

                _isFrontSideActive = true;

                // Both tabs end by refreshing the section text holder and returning the additional
                // pages to the first one.
                dP3_SectionTextInputHolder.UpdateBottomInputFiledText();
                tab_DpAdditionalPage.ViewFirstPage();
            });

            // Mirror of the front tab: the same objects with their active states swapped, the
            // transversal header and the flag cleared.
            sideTab.onClick.AddListener(() =>
            {
                sideText.color = _activeTextColor;
                frontText.color = _passiveTextColor;
                topPoolImage.SetSide(false);

                frontTerrainInputsHolder.SetActive(false);
                frontPdfHolder.SetActive(false);

                sideTerrainInputsHolder.SetActive(true);
                sidePdfHolder.SetActive(true);

                frontBottomText.gameObject.SetActive(false);
                sideBottomText.gameObject.SetActive(true);

                frontPoolImage.gameObject.SetActive(false);
                sidePoolImage.gameObject.SetActive(true);

                headerText.text = "<b>DP3\r\nPLAN DE COUPE\r\nTRANSVERSALE</b>";

                _isFrontSideActive = false;

                dP3_SectionTextInputHolder.UpdateBottomInputFiledText();
                tab_DpAdditionalPage.ViewFirstPage();
            });
            
            echelleToggle.onValueChanged.AddListener((bool isOn) =>
            {                
                echelleSizeObject.SetActive(isOn);
            });

            // Runs after every listener is attached, so the click sets the whole front-tab state
            // at start, including the tab colors and the header.
            frontTab?.onClick?.Invoke();
        }

        private void OnEnable()
        {
            // On the first enable, OnEnable runs before Start. Waiting a frame lets Start attach
            // the input listeners first, so the sizes that Initialize writes reach the images.
            // This also reruns on each later enable.
            StartCoroutine(WaitFrameToInitialize());
        }

        private IEnumerator WaitFrameToInitialize()
        {
            yield return null;
            Initialize();
        }
        /// <summary>
        /// Resets the section texts, the four levels and the surface, leaving the pool dimensions
        /// and images as they are. Each level write fires its listener, which moves the markers
        /// back to 0.
        /// </summary>
        public void Clear()
        {
            dP3_SectionTextInputHolder.ClearAllText();
            sideTn1IF.text = "0";
            sideTn2IF.text = "0";
            frontTn1IF.text = "0";
            frontTn2IF.text = "0";
            surfaceIF.text = "";
        }
        
        /// <summary>
        /// Invokes the other tab's click, so the switch goes through the same setup as a user
        /// click.
        /// </summary>
        public void SwitchCurrentTab()
        {
            if (_isFrontSideActive)
            {
                sideTab?.onClick?.Invoke();
            }
            else
            {
                frontTab?.onClick?.Invoke();
            }
        }
        public void Initialize()
        {
            // Exported pool data takes precedence over the measured bounds.
            if (ExportDPManager.Instance.GetPoolInfoData() != null)
            {
                var p = ExportDPManager.Instance.GetPoolInfoData();
                _length = p.Length;
                _depth= p.Depth;
                _width = p.Width;
            }
            else
            {
                // Bounds axes: x is the length, y the depth and z the width.
                Vector3 boundsInMeters = tabDP3.GetPoolBoundsInMeters();
                _length = boundsInMeters.x;
                _depth = boundsInMeters.y;
                _width = boundsInMeters.z;
            }
            
            // A changed text fires its listener, which pushes the size into the images before the
            // saved pictures load.
            lengthIF.text = _length.ToString("G7");
            depthIF.text = _depth.ToString("G7");
            widthIF.text = _width.ToString("G7");

            // Also runs here, so the scale is applied even when no text changed and no listener
            // fired.
            UpdateMeterLength();

            LoadExportedImages();
        }

        private void UpdateMeterLength()
        {
            float meterSize = topPoolImage.GetMeterSize();
            frontPoolImage.UpdateMeterSizeFromLength(meterSize);
            sidePoolImage.UpdateMeterSizeFromWidth(meterSize);
            meterSizeIndicatorRect.sizeDelta = new Vector2(meterSize, meterSizeIndicatorRect.sizeDelta.y);
        }

        /// <summary>
        /// A missing persistent path or mode2d folder is logged and nothing is loaded. A missing
        /// single PNG is caught inside its own loader, so the other pictures still load.
        /// </summary>
        private void LoadExportedImages()
        {
            string folderName = "mode2d";

            string persistentDataPath = Application.persistentDataPath;
            if (!Directory.Exists(persistentDataPath))
            {
                Debug.LogError("Exported mode2d images doesn't exist");
                return;
            }

            string folderPath = persistentDataPath + "/" + folderName;
            if (!Directory.Exists(folderPath))
            {
                Debug.LogError("Mode2d images folder is null");
                return;
            }

            string topImagePath = System.IO.Path.Combine(folderPath, "Top.png");
            string sideImagePath = System.IO.Path.Combine(folderPath, "Side.png");
            string frontImagePath = System.IO.Path.Combine(folderPath, "Front.png");

            // The top picture loads first because each loader ends with UpdateMeterLength, which
            // takes its scale from the top image.
            LoadTopImage(topImagePath);
            LoadSideImage(frontImagePath);
            LoadFrontImage(sideImagePath);
        }

        private void LoadTopImage(string imagePath)
        {
            try
            {
                byte[] fileData = System.IO.File.ReadAllBytes(imagePath);
                // The 2×2 size is a placeholder. LoadImage resizes the texture to the decoded
                // picture and returns false if the bytes aren't a supported format such as PNG or
                // JPG.
                Texture2D texture = new Texture2D(2, 2);

                if (texture.LoadImage(fileData))
                {
                    // Uses the full texture rectangle with a centered pivot.
                    Sprite sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));

                    topPoolImage.SetImage(sprite);
                    // Replaces the aspect-based size that SetImage just set with one taken from
                    // the pool's length and width, so the scale follows meters rather than the
                    // picture's pixels.
                    topPoolImage.UpdateTextSize(_length, _width);                    
                    UpdateMeterLength();
                }
                else
                {
                    Debug.LogError("Failed to load image data from path: " + imagePath);
                }
            }
            catch (System.Exception e)
            {
                // Missing files and read errors land here and are only logged; the image keeps its
                // previous sprite.
                Debug.LogError("Error loading image from path: " + imagePath + ". Exception: " + e.Message);
            }
        }        
        
        
        private void LoadFrontImage(string imagePath)
        {
            try
            {
                byte[] fileData = System.IO.File.ReadAllBytes(imagePath);
                Texture2D texture = new Texture2D(2, 2);

                if (texture.LoadImage(fileData))
                {
                    Sprite sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));

                    frontPoolImage.SetImage(sprite);
                    // The front cut is length by depth; the override stores the second value as
                    // the depth.
                    frontPoolImage.UpdateTextSize(_length, _depth);                    
                    UpdateMeterLength();
                }
                else
                {
                    Debug.LogError("Failed to load image data from path: " + imagePath);
                }
            }
            catch (System.Exception e)
            {
                Debug.LogError("Error loading image from path: " + imagePath + ". Exception: " + e.Message);
            }
        }        
        
        private void LoadSideImage(string imagePath)
        {
            try
            {
                byte[] fileData = System.IO.File.ReadAllBytes(imagePath);
                Texture2D texture = new Texture2D(2, 2);

                if (texture.LoadImage(fileData))
                {
                    Sprite sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));

                    sidePoolImage.SetImage(sprite);
                    // The base UpdateTextSize stores the second value, the depth, in _width, so
                    // UpdateWidthValue puts the pool width back for UpdateMeterSizeFromWidth.
                    sidePoolImage.UpdateTextSize(_width, _depth);
                    sidePoolImage.UpdateWidthValue(_width);
                    UpdateMeterLength();
                }
                else
                {
                    Debug.LogError("Failed to load image data from path: " + imagePath);
                }
            }
            catch (System.Exception e)
            {
                Debug.LogError("Error loading image from path: " + imagePath + ". Exception: " + e.Message);
            }
        } 

        /// <summary>
        /// Returns at once; the coroutine writes the fields one second later.
        /// </summary>
        public void SetInputFieldsTextDP3(string areaText, string tn1Front, string tn2Front, string tn1Side, string tn2Side)
        {
            StartCoroutine(WaitToSetInputFieldsText(areaText, tn1Front, tn2Front, tn1Side, tn2Side));
        }

        public void SetToggleEchelleValue(bool isOn)
        {
            // Toggle.isOn fires its listener only on a change, so the object is also set directly
            // to keep it matched when the value is unchanged.
            echelleToggle.isOn = isOn;
            echelleSizeObject.SetActive(isOn);
        }
        
        private IEnumerator WaitToSetInputFieldsText(string areaText, string tn1Front, string tn2Front, string tn1Side, string tn2Side)
        {            
            // Uses scaled time, so a lowered Time.timeScale stretches the wait. Disabling the
            // object in the meantime stops the coroutine, and nothing is written.
            yield return new WaitForSeconds(1);
            surfaceIF.text = areaText;
            // Each write runs its listener, so the levels are capped against whatever depthIF
            // holds at that moment.
            frontTn1IF.text = tn1Front;
            frontTn2IF.text = tn2Front ;
            sideTn1IF.text = tn1Side;
            sideTn2IF.text = tn2Side;            
        }

        /// <summary>
        /// Returns the raw field texts in the same order that SetInputFieldsTextDP3 takes them;
        /// levels are in centimeters, as typed.
        /// </summary>
        public (string surface, string tn1Front, string tn2Front, string tn1Side, string tn2Side) GetInputFieldsTextDP3()
        {
            return (surfaceIF.text, frontTn1IF.text, frontTn2IF.text, sideTn1IF.text, sideTn2IF.text);
        }

        public bool GetToggleEchelleValue()
        {
            return echelleToggle.isOn;
        }
    }  
}
