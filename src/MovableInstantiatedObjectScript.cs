using UnityEngine;

/// <summary>
/// Lets the user move an object placed on a DP page.
/// </summary>
public class MovableInstantiatedObjectScript : MonoBehaviour
{
}
