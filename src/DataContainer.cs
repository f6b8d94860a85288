using System;
using UnityEngine;

/// <summary>
/// Saved data of the DP2 site plan. Vectors and colours are kept as bytes (see
/// FormatVector3ToBytesStatic).
/// </summary>
public class DataContainer
{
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
        byte[] bytes = new byte[12];
        BitConverter.GetBytes(vector.x).CopyTo(bytes, 0);
        BitConverter.GetBytes(vector.y).CopyTo(bytes, 4);
        BitConverter.GetBytes(vector.z).CopyTo(bytes, 8);
        return bytes;
    }

    public static Vector3 FormatBytesToVector3Static(byte[] bytes)
    {
        return new Vector3(
            BitConverter.ToSingle(bytes, 0),
            BitConverter.ToSingle(bytes, 4),
            BitConverter.ToSingle(bytes, 8));
    }
}
