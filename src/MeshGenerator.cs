/*
 * Builds a flat fan mesh from an ordered outline. The centroid becomes vertex 0, and every outline
 * point is joined to it and to its neighbour.
 */
using System.Collections.Generic;
using UnityEngine;

public class MeshGenerator
{
    public static Mesh GenerateMesh(List<Vector3> vertices)
    {
        Vector3 center = Vector3.zero;
        for (int i = 0; i < vertices.Count; i++)
        {
            center += vertices[i];
        }
        center /= vertices.Count;

        // 生成网格顶点
        // 中心顶点
        List<Vector3> meshVertices = new List<Vector3>();
        meshVertices.Add(center);
        meshVertices.AddRange(vertices);
        // 生成顶点连接的索引
        List<int> triangles = new List<int>();
        // For 4 outline points there are 5 vertices. The loop makes (0,1,2), (0,2,3) and (0,3,4),
        // and the closing triangle below adds (0,4,1).
        for (int i = 1; i < meshVertices.Count - 1; i++)
        {
            triangles.Add(0);
            triangles.Add(i);
            triangles.Add(i + 1);
        }
        // 闭合最后一个
        triangles.Add(0);
        triangles.Add(meshVertices.Count - 1);
        triangles.Add(1);

        // 构建网格
        Mesh mesh = new Mesh();
        mesh.vertices = meshVertices.ToArray();
        mesh.triangles = triangles.ToArray();
        return mesh;
    }
}
