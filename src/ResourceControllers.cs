using UnityEngine;

/// <summary>
/// Prefabs the scene supplies to the scripts that create objects at run time.
/// </summary>
public static class ResourceControllers
{
    public static GameObject prefabCardItem;
}
