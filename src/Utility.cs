using UnityEngine;

public class Utility
{
    /// <summary>
    /// Sums the cross product magnitudes of the scaled triangle edges, which is twice the surface.
    /// </summary>
    public static float ComputeMeshArea(Mesh mesh, Vector3 scale)
    {
        var vertices = mesh.vertices;
        var triangles = mesh.triangles;
        float area = 0f;
        for (int i = 0; i + 2 < triangles.Length; i += 3)
        {
            var a = Vector3.Scale(vertices[triangles[i]], scale);
            var b = Vector3.Scale(vertices[triangles[i + 1]], scale);
            var c = Vector3.Scale(vertices[triangles[i + 2]], scale);
            area += Vector3.Cross(b - a, c - a).magnitude;
        }
        return area;
    }
}
