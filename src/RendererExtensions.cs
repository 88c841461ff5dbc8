using UnityEngine;


/// <summary>
/// Frustum check against renderer bounds; it ignores occlusion.
/// </summary>
public static class RendererExtensions {
    /// <summary>
    /// проверка видимости меша с камеры
    /// </summary>
    public static bool IsVisibleFrom(this Renderer renderer, Camera camera)
    {
        // The planes are recalculated on each call.
        Plane[] planes = GeometryUtility.CalculateFrustumPlanes(camera);
        return GeometryUtility.TestPlanesAABB(planes, renderer.bounds);
    }
}
