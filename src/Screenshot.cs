using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Captures of the montage: saved to a file or sent by mail.
/// </summary>
public class Screenshot : MonoBehaviour
{
    public IEnumerator TakeScreenshotPC()
    {
        throw new NotImplementedException();
    }

    public IEnumerator MailShot(string subjectstring = null)
    {
        throw new NotImplementedException();
    }
}
