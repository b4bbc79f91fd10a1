/*
 * Besides app hooks, this manager holds static geometry for reshaping territories, which a
 * Character keeps as a ring of Vector3 vertices tested in the x-z plane. On Start it attaches two
 * download components, it saves the data store when the app pauses, and a vibrate event triggers
 * device vibration. DeformCharacterArea splices a drawn path into a character's own ring.
 * DeformEnemyArea finds the stretches of a path lying inside an enemy's area and hands each one to
 * ClearEnemyArea to cut. IsPointInPolygon makes every inside test.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class GameManager : Manager<GameManager>, IEvent
{
    public override void Awake()
    {
        base.Awake();
        AddLinsters();
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        RemoveLinsters();
    }

    private void Start()
    {
        gameObject.AddComponent<DownloadGameSettingConfig>();
        gameObject.AddComponent<DownloadRecommedGameConfig>();
    }

    private void Update()
    {

    }

    /// <summary>
    /// Scans the path once to record runs of consecutive points inside the enemy's current 2D
    /// polygon, then cuts each run out through ClearEnemyArea and calls UpdateArea once after all
    /// cuts.
    /// </summary>
    public static void DeformEnemyArea(Character enemy, List<Vector3> newAreaVertices)
    {
        // Parallel lists: entry k holds the first and last path index of the k-th run.
        var inVertStarts = new List<int>();
        var inVertEnds = new List<int>();
        var oldVertices2d = enemy.AreaVertices2d;

        // -1 means nothing is recorded yet. A run opens at the first inside point and closes at
        // the next outside point.
        var hasRecordIn = -1;
        var hasRecordOut = -1;

        for (int i = 0; i < newAreaVertices.Count; i++)
        {
            var v = new Vector2(newAreaVertices[i].x, newAreaVertices[i].z);

            if (hasRecordIn == -1)
            {
                if (IsPointInPolygon(v, oldVertices2d))
                {
                    hasRecordIn = i;
                }
            }
            else
            {
                if (hasRecordOut == -1)
                {
                    // The closing index is the first point back outside, so each run keeps one
                    // outside point at its end. Example: points 2 and 3 inside and point 4 outside
                    // record the run (2, 4), and the inclusive copy below takes points 2, 3 and 4.
                    if (!IsPointInPolygon(v, oldVertices2d))
                    {
                        hasRecordOut = i;
                        inVertStarts.Add(hasRecordIn);
                        inVertEnds.Add(hasRecordOut);

                        hasRecordIn = -1;
                        hasRecordOut = -1;
                        continue;
                    }
                }
            }
        }

        // A path that ends while still inside closes its open run at its last point.
        if (hasRecordIn != -1 && hasRecordOut == -1)
        {
            inVertStarts.Add(hasRecordIn);
            inVertEnds.Add(newAreaVertices.Count - 1);
        }

        // No point fell inside, so the enemy is left as it was and UpdateArea is not called.
        if (inVertStarts.Count <= 0)
        {
            return;
        }

        var vertices = new List<Vector3>();
        for (int i = 0; i < inVertStarts.Count; i++)
        {
            var vert = new Vector2(newAreaVertices[inVertStarts[i]].x, newAreaVertices[inVertStarts[i]].z);
            // Re-read for each run because ClearEnemyArea may already have replaced the enemy's
            // vertices. A run whose first point is no longer inside is skipped.
            oldVertices2d = enemy.AreaVertices2d;
            if (IsPointInPolygon(vert, oldVertices2d))
            {
                vertices.Clear();
                for (int j = inVertStarts[i]; j <= inVertEnds[i]; j++)
                {
                    vertices.Add(newAreaVertices[j]);
                }
                ClearEnemyArea(enemy, vertices);
            }
        }
        enemy.UpdateArea();
    }

    /// <summary>
    /// Splices one run into the enemy's ring between the ring vertices closest to the run's first
    /// and last points. It builds two candidates: forward drops the arc walked by rising indices,
    /// backward drops the arc walked by falling indices, and both arcs include their start and end
    /// vertices. With NewAreaVertices present, the side to keep follows where its first point lies
    /// on the ring. Otherwise it follows whether the enemy stands inside the forward candidate. An
    /// empty run changes nothing.
    /// </summary>
    private static void ClearEnemyArea(Character enemy, List<Vector3> newAreaVertices)
    {
        var newVertJonCount = newAreaVertices.Count;
        if (enemy.NewAreaVertices.Count > 0)
        {
            if (newVertJonCount > 0)
            {
                var vertHasRecordInIndex = enemy.GetClosestAreaVertice(enemy.NewAreaVertices[0]);
                // Stays true, keeping the forward candidate, unless the forward walk meets the
                // anchor vertex and the backward walk does not. Both walks begin on the start
                // index, so an anchor there keeps forward, and neither walk visits the end index.
                var isRecordInForward = true;
                var areaVertices = enemy.AreaVertices;
                var vertJonStartIndex = enemy.GetClosestAreaVertice(newAreaVertices[0]);
                var vertJonEndIndex = enemy.GetClosestAreaVertice(newAreaVertices[newVertJonCount - 1]);

                var vertsNotInForward = new List<Vector3>();
                // Walk with wrap-around. Example: with 6 vertices, start 4 and end 1, it visits 4,
                // 5 and 0, then stops. The line after the loop adds vertex 1. When the end is 0,
                // the walk breaks at the wrap instead.
                for (int i = vertJonStartIndex; i != vertJonEndIndex; i++)
                {
                    if (i == areaVertices.Count)
                    {
                        if (vertJonEndIndex == 0)
                        {
                            break;
                        }
                        i = 0;
                    }
                    if (i == vertHasRecordInIndex)
                    {
                        isRecordInForward = false;
                    }
                    vertsNotInForward.Add(areaVertices[i]);
                }
                vertsNotInForward.Add(areaVertices[vertJonEndIndex]);
                // Inserting at i + start keeps the run in order in front of the old start vertex,
                // and Except then removes the walked arc. Example: ring A B C D E F with start 1,
                // end 3 and run p q becomes A p q B C D E F, and removing B C D leaves A p q E F.
                // Except is a set difference, so it also drops repeated positions.
                var areaVerticesForward = new List<Vector3>(areaVertices);
                for (int i = 0; i < newVertJonCount; i++)
                {
                    areaVerticesForward.Insert(i + vertJonStartIndex, newAreaVertices[i]);
                }
                areaVerticesForward = areaVerticesForward.Except(vertsNotInForward).ToList();

                vertsNotInForward.Clear();
                // Backward walk on the same example: it visits 1, 0, wraps to 5, then 4, and
                // vertex 3 is added after the loop, so B A F E D are removed. When the end is the
                // last index, the walk breaks at -1 rather than wrapping.
                for (int i = vertJonStartIndex; i != vertJonEndIndex; i--)
                {
                    if (i == -1)
                    {
                        if (vertJonEndIndex == areaVertices.Count - 1)
                        {
                            break;
                        }
                        i = areaVertices.Count - 1;
                    }
                    if (i == vertHasRecordInIndex)
                    {
                        isRecordInForward = true;
                    }
                    vertsNotInForward.Add(areaVertices[i]);
                }
                vertsNotInForward.Add(areaVertices[vertJonEndIndex]);
                var areaVerticesBackward = new List<Vector3>(areaVertices);
                for (int i = 0; i < newVertJonCount; i++)
                {
                    // Inserting every point at one index reverses the run. On the same example, A
                    // q p B C D E F minus B A F E D leaves q p C.
                    areaVerticesBackward.Insert(vertJonStartIndex, newAreaVertices[i]);
                }
                areaVerticesBackward = areaVerticesBackward.Except(vertsNotInForward).ToList();

                enemy.AreaVertices = isRecordInForward ? areaVerticesForward : areaVerticesBackward;
                enemy.RecreateVertices2d();
            }
        }
        else
        {
            if (newVertJonCount > 0)
            {
                var areaVertices = enemy.AreaVertices;
                var vertJonStartIndex = enemy.GetClosestAreaVertice(newAreaVertices[0]);
                var vertJonEndIndex = enemy.GetClosestAreaVertice(newAreaVertices[newVertJonCount - 1]);

                var vertsNotInForward = new List<Vector3>();
                for (int i = vertJonStartIndex; i != vertJonEndIndex; i++)
                {
                    if (i == areaVertices.Count)
                    {
                        if (vertJonEndIndex == 0)
                        {
                            break;
                        }
                        i = 0;
                    }
                    vertsNotInForward.Add(areaVertices[i]);
                }
                vertsNotInForward.Add(areaVertices[vertJonEndIndex]);
                var areaVerticesForward = new List<Vector3>(areaVertices);
                for (int i = 0; i < newVertJonCount; i++)
                {
                    areaVerticesForward.Insert(i + vertJonStartIndex, newAreaVertices[i]);
                }
                areaVerticesForward = areaVerticesForward.Except(vertsNotInForward).ToList();

                vertsNotInForward.Clear();
                for (int i = vertJonStartIndex; i != vertJonEndIndex; i--)
                {
                    if (i == -1)
                    {
                        if (vertJonEndIndex == areaVertices.Count - 1)
                        {
                            break;
                        }
                        i = areaVertices.Count - 1;
                    }
                    vertsNotInForward.Add(areaVertices[i]);
                }
                vertsNotInForward.Add(areaVertices[vertJonEndIndex]);
                var areaVerticesBackward = new List<Vector3>(areaVertices);
                for (int i = 0; i < newVertJonCount; i++)
                {
                    areaVerticesBackward.Insert(vertJonStartIndex, newAreaVertices[i]);
                }
                areaVerticesBackward = areaVerticesBackward.Except(vertsNotInForward).ToList();
                // Without NewAreaVertices, the forward candidate is kept when it contains the
                // enemy's own x-z position, otherwise the backward one is kept.
                var playerInForwardPolygon = IsPointInPolygon(new Vector2(enemy.transform.position.x, enemy.transform.position.z), Vertices2D(areaVerticesForward));
                enemy.AreaVertices = playerInForwardPolygon ? areaVerticesForward : areaVerticesBackward;
                enemy.RecreateVertices2d();
            }
        }
    }
    /// <summary>
    /// Snaps both ends of the path to their closest ring vertices and collects both arcs between
    /// them. It then tests one vertex of the longer arc against the path closed into a polygon. If
    /// that vertex is inside, its arc is replaced by the path; otherwise the other arc is.
    /// </summary>
    public static void DeformCharacterArea(Character character, List<Vector3> newAreaVertices)
    {
        var newVertJonCount = newAreaVertices.Count;

        // 只变形一个点，一般来说，新画的area多于两个点，如果是1个点，则是回退之前的按钮了。
        if (newVertJonCount > 1)
        {
            var areaVertices = character.AreaVertices;
            var vertJonStartIndex = character.GetClosestAreaVertice(newAreaVertices[0]);
            var vertJonEndIndex = character.GetClosestAreaVertice(newAreaVertices[newVertJonCount - 1]);

            // Both ends snap to the same vertex, so there is no arc to replace. This return also
            // skips UpdateArea.
            if (vertJonStartIndex == vertJonEndIndex)
            {
                return;
            }

            var vertsNotInForward = new List<Vector3>();
            for (int i = vertJonStartIndex; i != vertJonEndIndex; i++)
            {
                if (i == areaVertices.Count)
                {
                    if (vertJonEndIndex == 0)
                    {
                        break;
                    }
                    i = 0;
                }
                vertsNotInForward.Add(areaVertices[i]);
            }
            vertsNotInForward.Add(areaVertices[vertJonEndIndex]);

            // Both arc lists hold the start and end vertices, so each has at least two entries and
            // index 1 below exists.
            var vertsNotInBackward = new List<Vector3>();

            for (int i = vertJonStartIndex; i != vertJonEndIndex; i--)
            {
                if (i == -1)
                {
                    if (vertJonEndIndex == areaVertices.Count - 1)
                    {
                        break;
                    }
                    i = areaVertices.Count - 1;
                }
                vertsNotInBackward.Add(areaVertices[i]);
            }
            vertsNotInBackward.Add(areaVertices[vertJonEndIndex]);

            // Index 1 is the vertex just after the start along the longer arc. Example: with a
            // forward arc of 5 vertices and a backward arc of 3, forward[1] is tested. Equal
            // counts take the else branch and test the backward arc.
            if (vertsNotInForward.Count > vertsNotInBackward.Count)
            {
                var pointInForwardPolygon = vertsNotInForward[1];

                var newVertices2D = Vertices2D(newAreaVertices);
                var pointInForwardPolygonIn2d = IsPointInPolygon(new Vector2(pointInForwardPolygon.x, pointInForwardPolygon.z), newVertices2D);

                if (pointInForwardPolygonIn2d)
                {
                    var areaVerticesForward = new List<Vector3>(areaVertices);
                    for (int i = 0; i < newVertJonCount; i++)
                    {
                        areaVerticesForward.Insert(i + vertJonStartIndex, newAreaVertices[i]);
                    }
                    areaVerticesForward = areaVerticesForward.Except(vertsNotInForward).ToList();
                    character.AreaVertices = areaVerticesForward;
                    character.RecreateVertices2d();
                }
                else
                {
                    var areaVerticesBackward = new List<Vector3>(areaVertices);
                    for (int i = 0; i < newVertJonCount; i++)
                    {
                        areaVerticesBackward.Insert(vertJonStartIndex, newAreaVertices[i]);
                    }
                    areaVerticesBackward = areaVerticesBackward.Except(vertsNotInBackward).ToList();
                    character.AreaVertices = areaVerticesBackward;
                    character.RecreateVertices2d();
                }
            }
            else
            {
                var pointInBackwardPolygon = vertsNotInBackward[1];
                var newVertices2D = Vertices2D(newAreaVertices);
                var pointInBackwardPolygonIn2d = IsPointInPolygon(new Vector2(pointInBackwardPolygon.x, pointInBackwardPolygon.z), newVertices2D);

                if (pointInBackwardPolygonIn2d)
                {
                    var areaVerticesBackward = new List<Vector3>(areaVertices);
                    for (int i = 0; i < newVertJonCount; i++)
                    {
                        areaVerticesBackward.Insert(vertJonStartIndex, newAreaVertices[i]);
                    }
                    areaVerticesBackward = areaVerticesBackward.Except(vertsNotInBackward).ToList();
                    character.AreaVertices = areaVerticesBackward;
                    character.RecreateVertices2d();
                }
                else
                {
                    var areaVerticesForward = new List<Vector3>(areaVertices);
                    for (int i = 0; i < newVertJonCount; i++)
                    {
                        areaVerticesForward.Insert(vertJonStartIndex + i, newAreaVertices[i]);
                    }
                    areaVerticesForward = areaVerticesForward.Except(vertsNotInForward).ToList();
                    character.AreaVertices = areaVerticesForward;
                    character.RecreateVertices2d();
                }
            }
        }

        // Also runs when the path has one point or none, leaving the vertices unchanged.
        character.UpdateArea();
    }

    /// <summary>
    /// Drops the height: (3, 7, 5) becomes (3, 5).
    /// </summary>
    public static Vector2[] Vertices2D(List<Vector3> vertices)
    {
        return vertices.Select(n => new Vector2(n.x, n.z)).ToArray();
    }

    /// <summary>
    /// 判断点是否在多边形内  
    /// ----------原理----------
    /// 注意到如果从P作水平向左的射线的话，如果P在多边形内部，那么这条射线与多边形的交点必为奇数，　
    /// 如果P在多边形外部，则交点个数必为偶数(0也在内）。
    /// </summary>
    /// <param name="point">检测点</param>
    /// <param name="polygon">多边形的顶点</param>
    /// <returns></returns>
    public static bool IsPointInPolygon(Vector2 point, Vector2[] polygon)
    {
        // An empty array makes polygon[polygonLength - 1] below throw IndexOutOfRangeException.
        int polygonLength = polygon.Length, i = 0;
        bool inside = false;
        // x, y for tested point.
        float pointX = point.x, pointY = point.y;
        // start / end point for the current polygon segment.
        float startX, startY, endX, endY;
        // Starting from the last vertex makes the first edge the closing edge from last to first,
        // so no repeated closing vertex is needed.
        Vector2 endPoint = polygon[polygonLength - 1];
        endX = endPoint.x;
        endY = endPoint.y;
        while (i < polygonLength)
        {
            startX = endX; startY = endY;
            endPoint = polygon[i++];
            endX = endPoint.x; endY = endPoint.y;
            // An edge counts only when exactly one endpoint is strictly above pointY, which keeps
            // startY - endY nonzero. The second test holds when the edge's x at that height
            // exceeds pointX. Example: for square (0,0) (2,0) (2,2) (0,2) and point (1,1), the
            // edge at x = 2 flips the result and the edge at x = 0 does not, so the method returns
            // true.
            inside ^= (endY > pointY ^ startY > pointY) /* ? pointY inside [startY;endY] segment ? */
                      && /* if so, test if it is under the segment */
                      ((pointX - endX) < (pointY - endY) * (startX - endX) / (startY - endY));
        }
        return inside;
    }

    #region Save

    private void SaveData()
    {
        SingletonWithOutMono<DataStore>.instance.SaveData();
    }

    /// <summary>
    /// Unity passes true when the app is paused or sent to the background. Resuming saves nothing.
    /// </summary>
    private void OnApplicationPause(bool pause)
    {
        if (pause)
        {
            SaveData();
        }
    }
    #endregion

    #region 事件监听

    public void AddLinsters()
    {
        EventCenter.AddListener(EventDefine.OnHandheldVibrate, OnHandheldVibrate);
    }

    public void RemoveLinsters()
    {
        EventCenter.RemoveListener(EventDefine.OnHandheldVibrate, OnHandheldVibrate);
    }



    private void OnHandheldVibrate()
    {
        Handheld.Vibrate();
    }
    #endregion
}
