using UnityEngine;

/// <summary>
/// Marks a ledge as ice.
/// </summary>
public class Ice : Surface
{
}
