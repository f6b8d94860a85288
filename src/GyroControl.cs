/*
 * Keeps the transform it sits on in step with the device gyroscope and a helper "GyroPivot"
 * object. Start and OnEnable call InitGyro, which, once gyroActive is set, remembers the current
 * parent, creates the pivot at the same position under that parent and enables Input.gyro. Unless
 * Cancelled is set, CalculateFromGyroData initialises again if needed, parents the transform to
 * the pivot and straight back, restores the yaw saved on enable and calls
 * PC.objSceneControl.setLIPH(true). ExitGyro turns the gyroscope off and destroys the pivot. The
 * two platform methods orient the pivot by screen orientation, so they need it to exist.
 */
using UnityEngine;
using Zalnorel.Global;

public class GyroControl : MonoBehaviour
{
    /// <summary>
    /// Set by the first instance to wake; later instances leave it unchanged.
    /// </summary>
    public static GyroControl instance;
    /// <summary>
    /// A one-shot skip: the next CalculateFromGyroData leaves the transform alone and then clears
    /// the flag.
    /// </summary>
    public bool Cancelled = false;
    bool gyroActive = false;
    /// <summary>
    /// Local yaw in degrees, 0 to 360, captured in OnEnable and written back by
    /// CalculateFromGyroData.
    /// </summary>
    float _oldPan = 0;
    /// <summary>
    /// Orientation correction set by InitGyroIPhone or InitGyroAndroid.
    /// </summary>
    Quaternion rotationFix;

    private Gyroscope gyro;
    private GameObject gyroPivot;
    private Transform originalParent;
    bool gyroIntialized = false;

    private void Awake()
    {
        if (instance == null)
            instance = this;
    }

    private void Start()
    {
        gyroActive = SystemInfo.supportsGyroscope;
        // Editors count as having a gyroscope, so the pivot path runs without the hardware.
        if (Application.platform == RuntimePlatform.OSXEditor || Application.platform == RuntimePlatform.WindowsEditor)
        {
            gyroActive = true;
        }

        InitGyro();

        if (!UnityEngine.SystemInfo.supportsGyroscope)
        {
            Debug.LogError("Gyro not supported on this platform.");
        }
    }

    void OnEnable()
    {
        _oldPan = transform.localRotation.eulerAngles.y;
        InitGyro();
    }

    void OnDestroy()
    {
        // Input.gyro is shared, so this turns the gyroscope off for every script that uses it.
        Input.gyro.enabled = false;
    }

    public void CalculateFromGyroData(Quaternion gyroAttitude)
    {
        if (!gyroIntialized)
        {
            InitGyro();
        }
        Debug.Log($"Calculating from gyro attitude { gyroAttitude.eulerAngles }");
        

        if (!Cancelled)
        {
            // Without a gyroscope no pivot was made, and the camera keeps its parent.
            if (gyroPivot)
                transform.parent = gyroPivot.transform;

            // From here on, InitGyro builds a pivot and enables Input.gyro even on a device that
            // reported no gyroscope.
            gyroActive = true;

            if (gyroActive)
            {
                if (gyroPivot)
                    transform.parent = originalParent;

                var rotation = transform.localRotation;
                var euler = rotation.eulerAngles;
                // Keeps x and z and replaces only the yaw: local angles (10, 200, 0) with _oldPan
                // at 30 become (10, 30, 0).
                euler.y = _oldPan;

                rotation.eulerAngles = euler;
                transform.localRotation = rotation;

                PC.objSceneControl.setLIPH(true);
            }
        }

        Cancelled = false;
    }
    public void InitGyro()
    {
        if (gyroActive)
        {
            // Unity's == null also matches a pivot destroyed by ExitGyro, so a new one is made
            // then. Only the position is copied, so the pivot starts with no world rotation.
            if (gyroPivot == null)
            {
                originalParent = transform.parent;
                gyroPivot = new GameObject("GyroPivot");
                gyroPivot.transform.position = transform.position;
                gyroPivot.transform.parent = originalParent;
            }

            gyro = Input.gyro;
            gyro.enabled = true;

            gyroIntialized = true;
        }

    }

    void OnApplicationFocus(bool hasFocus)
    {
        if (hasFocus)
        {
            // Runs on every regain of focus, so the gyroscope comes back on even after ExitGyro or
            // OnDestroy turned it off.
            Input.gyro.enabled = true;
        }
    }

    public void ExitGyro()
    {
        if (gyroActive)
        {
            // Input.gyro, as gyro is unset when CalculateFromGyroData ran without a gyroscope.
            Input.gyro.enabled = false;
            if (gyroPivot)
            {
                Destroy(gyroPivot);
            }
            // The next CalculateFromGyroData makes a new pivot.
            gyroIntialized = false;
        }
    }


    public void InitGyroIPhone()
    {
        // Both landscape orientations set the pivot to local angles (90, 90, 0), and portrait
        // leaves the pivot and rotationFix as they were. In landscape, gyroPivot must exist or
        // this throws.
        if (Screen.orientation == ScreenOrientation.LandscapeRight) {
            Quaternion rotQuat = new Quaternion(0f, 0f, 0f, 0f);
            rotQuat.eulerAngles = new Vector3(90f, 90f, 0f);
            gyroPivot.transform.localRotation = rotQuat;
        } else if (Screen.orientation == ScreenOrientation.LandscapeLeft) {
            Quaternion rotQuat = new Quaternion(0f, 0f, 0f, 0f);
            rotQuat.eulerAngles = new Vector3(90f, 90f, 0f);
            gyroPivot.transform.localRotation = rotQuat;
        }

        // LandscapeLeft gets a 180 degree turn about z, and LandscapeRight gets no turn.
        if (Screen.orientation == ScreenOrientation.LandscapeLeft) {
            var ROQFix = new Quaternion(0f, 0f, 0f, 0f);
            ROQFix.eulerAngles = new Vector3(0f, 0f, 180f);
            rotationFix = ROQFix;
        } else if (Screen.orientation == ScreenOrientation.LandscapeRight) {
            var LOQFix = new Quaternion(0f, 0f, 0f, 0f);
            LOQFix.eulerAngles = new Vector3(0f, 0f, 0f);
            rotationFix = LOQFix;
        }
    }
    public void InitGyroAndroid()
    {
        if (Screen.orientation == ScreenOrientation.LandscapeRight || Screen.orientation == ScreenOrientation.LandscapeLeft)
        {
            // Unlike InitGyroIPhone, this sets world angles rather than local ones.
            gyroPivot.transform.eulerAngles = new Vector3(90f, 90f, 90f);
        }

        if (Screen.orientation == ScreenOrientation.LandscapeRight || Screen.orientation == ScreenOrientation.LandscapeLeft)
        {
            var rotFix = new Vector3(0f, 0f, 180f);
            rotationFix = new Quaternion(0f, 0f, 0f, 0f);
            rotationFix.eulerAngles = rotFix;
        }
    }
}
