using UnityEngine;

/// <summary>
/// Scene object that the developer console holds.
/// </summary>
public class StartObject : MonoBehaviour
{
}
