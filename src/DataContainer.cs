/*
 * Holds one saved montage as public fields that Newtonsoft's JsonConvert writes and reads whole.
 * MontageController.Save fills the photo, the objects and the light, hands the container to
 * saveLoadDP2.Save, then writes it to a JSON file; Load reads it back and rebuilds the objects in
 * array order. Vectors are kept as 12-byte arrays, which the JSON holds as base64 strings, so the
 * two static converters must keep the same layout.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A saved montage: its photo, objects and light, and the Mode 2D pages (DP2 site plan, DP3
/// texts). Vectors and colours are kept as bytes (see FormatVector3ToBytesStatic).
/// </summary>
public class DataContainer
{
    // PNG of the background photo, null without one.
    public byte[] background;
    /// <summary>
    /// Load pairs each entry with the catalogue object found from its indexes at the same position;
    /// if any entry's path no longer resolves, the whole load fails and the scene is left
    /// unchanged.
    /// </summary>
    public ObjectData[] objects;
    /// <summary>
    /// The four light values are restored through LightConfiguration's setters, so they are clamped
    /// on load: time -78 to 78, azimuth 0 to 359, luminosity 0 to 0.9, power 0 to 254.9.
    /// </summary>
    public float lightTime;
    public float lightAzimut;
    public float lightLuminosity;
    public float lightPower;
    public Dp2Data dp2;
    public Dp3Data dp3;

    [Serializable]
    public class ObjectData
    {
        // The library path of ObjData: SelTyp, SelFab1, SelFab2, SelObj.
        public int[] indexes;
        public byte[] position;
        /// <summary>
        /// Euler angles in degrees from transform.eulerAngles, written back the same way.
        /// </summary>
        public byte[] rotation;
        public byte[] scale;
        public bool locked;
        public List<int> choices;
    }

    [Serializable]
    public class Dp2Data
    {
        public StandardShapeData[] circles;
        public RectangleShapeData[] rectangles;
        public LineShapeData[] lines;
        public FreeFormShapeData[] freeForms;
        public FloatingTextData[] texts;
        public PointOfViewData[] pointsOfView;
        public MeasuringArrowData[] arrows;
        public CompassDp2Data compass;
        public string bottomText;
        public bool echelle;
        // PNG of the custom background, one zero byte without one (Tab_DP2.GetCustomImageBytes).
        public byte[] customImage;
        public bool customImageToggle;
        public byte[] poolPosition;
        public byte[] poolRotation;
        public bool poolShown;
    }

    [Serializable]
    public class Dp3Data
    {
        public string surface;
        public string tn1Front;
        public string tn2Front;
        public string tn1Side;
        public string tn2Side;
        public bool echelle;
    }

    [Serializable]
    public class TransformData
    {
        public byte[] position;
        public byte[] rotation;
        public byte[] sizeDelta;
    }

    [Serializable]
    public class FloatingTextData
    {
        public string text;
        public TransformData transformData;
    }

    [Serializable]
    public class StandardShapeData
    {
        public byte[] color;
        public TransformData transformData;
    }

    [Serializable]
    public class RectangleShapeData
    {
        public byte[] color;
        public bool showMeasurement;
        public TransformData transformData;
    }

    [Serializable]
    public class LineShapeData
    {
        public byte[] color;
        public byte[][] points;
        public float thickness;
        public TransformData transformData;
    }

    [Serializable]
    public class FreeFormShapeData
    {
        public byte[] color;
        public byte[][] points;
        public TransformData transformData;
    }

    [Serializable]
    public class PointOfViewData
    {
        public byte[] position;
        public string text;
    }

    [Serializable]
    public class MeasuringArrowData
    {
        public byte[] position;
        public byte[] leftArrowPosition;
        public byte[] rightArrowPosition;
        public bool isAutoSize;
        public float length;
    }

    [Serializable]
    public class CompassDp2Data
    {
        public bool isOn;
        public float sliderValue;
        public byte[] position;
    }

    /// <summary>
    /// x, y and z as three 4-byte floats in the machine's byte order (12 bytes).
    /// </summary>
    public static byte[] FormatVector3ToBytesStatic(Vector3 vector)
    {
        // Vector3(1, 2, 3) gives 1f in bytes 0-3, 2f in bytes 4-7 and 3f in bytes 8-11.
        byte[] bytes = new byte[12];
        BitConverter.GetBytes(vector.x).CopyTo(bytes, 0);
        BitConverter.GetBytes(vector.y).CopyTo(bytes, 4);
        BitConverter.GetBytes(vector.z).CopyTo(bytes, 8);
        return bytes;
    }

    /// <summary>
    /// Reads only the first 12 bytes; BitConverter throws on a null array or one shorter than 12.
    /// </summary>
    public static Vector3 FormatBytesToVector3Static(byte[] bytes)
    {
        return new Vector3(
            BitConverter.ToSingle(bytes, 0),
            BitConverter.ToSingle(bytes, 4),
            BitConverter.ToSingle(bytes, 8));
    }
}
