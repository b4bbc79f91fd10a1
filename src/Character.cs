using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Base of the player and the opponents: moves forward on the ground, holds an area, lays a trail
/// while outside it and claims the land when it comes home. Touching a trail kills its owner.
/// </summary>
public class Character : MonoBehaviour
{
    // Start area: a ring of HomeVertexCount points at HomeRadius.
    private const float HomeRadius = 6f;
    private const int HomeVertexCount = 20;
    // Distance between two trail points.
    private const float TrailStep = 1f;
    private const float TrailColliderRadius = 0.5f;
    private const float HitRadius = 0.8f;
    // The newest trail colliders lie under the character, so they never count against it.
    private const int JustLaidCount = 5;
    // How close a trail point must be to a heading to block it in FindAngleInForward.
    private const float DodgeWidth = 2f;

    public float TurnSpeed = 5f;
    public float MoveSpeed = 10f;
    [Tooltip("Degrees of the search cone")]
    public float SearchEnemyRange = 90f;
    public float SearchEnemyDistance = 30f;

    public Color Color { get; set; }
    public string NickName;
    public float Score;
    public int KillCount;
    public int DrawCount;
    public DateTime StartTime;
    public bool IsDeath;
    public float CurrentAngle;
    public TrailInfo CurrentTargetTrail;

    public List<Vector3> AreaVertices { get; set; } = new List<Vector3>();
    public Vector2[] AreaVertices2d = new Vector2[0];
    public List<Vector3> NewAreaVertices = new List<Vector3>();
    public List<SphereCollider> TrailColls = new List<SphereCollider>();

    protected Rigidbody rb;

    private LineRenderer trailLine;
    // Scene objects, not children: the character is pooled and outlives the scene they belong to.
    private GameObject trailHolder;
    private GameObject areaObject;
    private MeshFilter areaFilter;
    private MeshRenderer areaRenderer;
    private CharacterArea characterArea;
    private Mesh areaMesh;

    private Collider[] hitBuffer = new Collider[32];
    private Collider[] searchBuffer = new Collider[256];

    /// <summary>
    /// Outside when it has no area, or its ground position is not in it.
    /// </summary>
    public bool CurrentIsOutside
    {
        get
        {
            if (AreaVertices2d == null || AreaVertices2d.Length == 0)
            {
                return true;
            }
            return !GameManager.IsPointInPolygon(ToGround(transform.position), AreaVertices2d);
        }
    }

    protected virtual void Awake()
    {
        rb = GetComponent<Rigidbody>();
        trailLine = GetComponent<LineRenderer>();
        if (trailLine == null)
        {
            trailLine = gameObject.AddComponent<LineRenderer>();
        }
        trailLine.positionCount = 0;
        trailLine.startWidth = 0.5f;
        trailLine.endWidth = 0.5f;
    }

    protected virtual void Update()
    {
        if (IsDeath || AreaVertices2d == null || AreaVertices2d.Length == 0)
        {
            return;
        }
        Move();
        UpdateTrail();
        if (IsDeath)
        {
            return;
        }
        CheckHits();
    }

    #region 移动

    private void Move()
    {
        Vector3 forward = transform.forward;
        forward.y = 0;
        if (forward.sqrMagnitude < 0.0001f)
        {
            return;
        }
        Vector3 next = transform.position + forward.normalized * MoveSpeed * Time.deltaTime;
        next.y = 0;
        rb.MovePosition(ClampToGround(next));
    }

    private Vector3 ClampToGround(Vector3 position)
    {
        var manager = Singleton<CombatManager>.Instance;
        Transform ground = manager.groundMesh.transform;
        Bounds bounds = manager.groundMesh.mesh.bounds;
        Vector3 a = Vector3.Scale(bounds.min, ground.lossyScale) + ground.position;
        Vector3 b = Vector3.Scale(bounds.max, ground.lossyScale) + ground.position;
        // A negative scale swaps the corners.
        position.x = Mathf.Clamp(position.x, Mathf.Min(a.x, b.x), Mathf.Max(a.x, b.x));
        position.z = Mathf.Clamp(position.z, Mathf.Min(a.z, b.z), Mathf.Max(a.z, b.z));
        return position;
    }

    #endregion

    #region 拖尾

    private void UpdateTrail()
    {
        Vector3 position = transform.position;
        if (CurrentIsOutside)
        {
            if (NewAreaVertices.Count == 0 || Vector3.Distance(NewAreaVertices[NewAreaVertices.Count - 1], position) >= TrailStep)
            {
                AddTrailPoint(position);
            }
            return;
        }
        if (NewAreaVertices.Count > 0)
        {
            ComeHome(position);
        }
    }

    private void AddTrailPoint(Vector3 position)
    {
        NewAreaVertices.Add(position);
        trailLine.positionCount = NewAreaVertices.Count;
        trailLine.SetPositions(NewAreaVertices.ToArray());

        if (trailHolder == null)
        {
            trailHolder = new GameObject("Trail_" + name);
            trailHolder.transform.position = Vector3.zero;
            trailHolder.transform.rotation = Quaternion.identity;
            trailHolder.layer = LayerMask.NameToLayer("TrailCollider");
            trailHolder.AddComponent<CharacterAnget>().SetOwner(this);
        }
        // The holder sits at the origin, so the center reads as the world position.
        var coll = trailHolder.AddComponent<SphereCollider>();
        coll.isTrigger = true;
        coll.center = position;
        coll.radius = TrailColliderRadius;
        TrailColls.Add(coll);
    }

    /// <summary>
    /// Back in its own area with a trail: the trail closes into new land, cut also from the rivals.
    /// </summary>
    private void ComeHome(Vector3 position)
    {
        NewAreaVertices.Add(position);
        GameManager.DeformCharacterArea(this, NewAreaVertices);
        // A copy: the kills that follow the deform take characters out of the list.
        foreach (var rival in AllCharacters())
        {
            if (IsDeath)
            {
                break;
            }
            if (rival == this || rival == null || rival.IsDeath)
            {
                continue;
            }
            GameManager.DeformEnemyArea(rival, NewAreaVertices);
        }
        ClearTrail();
    }

    private void ClearTrail()
    {
        foreach (var coll in TrailColls)
        {
            if (coll != null)
            {
                Destroy(coll);
            }
        }
        TrailColls.Clear();
        NewAreaVertices.Clear();
        if (trailLine != null)
        {
            trailLine.positionCount = 0;
        }
    }

    private bool IsJustLaid(SphereCollider coll)
    {
        return TrailColls.IndexOf(coll) >= TrailColls.Count - JustLaidCount;
    }

    /// <summary>
    /// The living owner of a trail collider that is still part of its trail, else null.
    /// </summary>
    private static Character LiveTrailOwner(Collider collider)
    {
        var coll = collider as SphereCollider;
        if (coll == null)
        {
            return null;
        }
        var anget = coll.GetComponentInParent<CharacterAnget>();
        if (anget == null || anget.Owner == null || anget.Owner.IsDeath)
        {
            return null;
        }
        // A collider already cleared from the trail may linger until it is destroyed.
        if (!anget.Owner.TrailColls.Contains(coll))
        {
            return null;
        }
        return anget.Owner;
    }

    private static int TrailMask
    {
        get { return 1 << LayerMask.NameToLayer("TrailCollider"); }
    }

    #endregion

    #region 碰撞

    private void CheckHits()
    {
        int count = Physics.OverlapSphereNonAlloc(transform.position, HitRadius, hitBuffer, TrailMask, QueryTriggerInteraction.Collide);
        for (int i = 0; i < count && !IsDeath; i++)
        {
            var owner = LiveTrailOwner(hitBuffer[i]);
            if (owner == null)
            {
                continue;
            }
            if (owner != this)
            {
                Kill(owner);
            }
            else if (!IsJustLaid(hitBuffer[i] as SphereCollider))
            {
                // 撞到自己的拖尾
                Kill(this);
                return;
            }
        }
    }

    public virtual void Kill(Character enemy)
    {
        if (enemy == null || enemy.IsDeath)
        {
            return;
        }
        if (enemy != this)
        {
            KillCount++;
        }
        enemy.Death(this);
    }

    /// <summary>
    /// Score, KillCount, NickName and Color stay readable after death.
    /// </summary>
    public virtual void Death(Character killer)
    {
        if (IsDeath)
        {
            return;
        }
        IsDeath = true;
        ClearTrail();
        if (areaObject != null)
        {
            Destroy(areaObject);
        }
        if (trailHolder != null)
        {
            Destroy(trailHolder);
        }
        areaObject = null;
        areaFilter = null;
        areaRenderer = null;
        characterArea = null;
        trailHolder = null;
        AreaVertices = new List<Vector3>();
        AreaVertices2d = new Vector2[0];
        EventCenter.Broadcast<Character, Character>(EventDefine.OnCharacterDeath, killer, this);
        gameObject.SetActive(false);
    }

    #endregion

    #region 地盘

    public virtual void Reset()
    {
        IsDeath = false;
        Score = 0;
        KillCount = 0;
        DrawCount = 0;
        StartTime = DateTime.Now;
        CurrentAngle = 0;
        CurrentTargetTrail = null;
        ClearTrail();
        if (trailLine != null)
        {
            trailLine.startColor = Color;
            trailLine.endColor = Color;
        }

        EnsureAreaObject();
        // The colour may differ from the last match.
        areaRenderer.material.color = Color;

        Vector3 center = transform.position;
        center.y = 0;
        var ring = new List<Vector3>();
        for (int i = 0; i < HomeVertexCount; i++)
        {
            Vector3 dir = Quaternion.AngleAxis(360f / HomeVertexCount * i, Vector3.up) * Vector3.forward;
            ring.Add(center + dir * HomeRadius);
        }
        AreaVertices = ring;
        RecreateVertices2d();
        UpdateArea();
        BindName();
    }

    protected virtual void BindName()
    {
        var nameText = GetComponentInChildren<CharacterNameText>();
        if (nameText != null)
        {
            nameText.SetName(NickName, Color);
        }
    }

    private void EnsureAreaObject()
    {
        if (areaObject != null)
        {
            return;
        }
        areaObject = new GameObject("Area_" + name);
        areaObject.transform.position = Vector3.zero;
        areaObject.transform.rotation = Quaternion.identity;
        areaFilter = areaObject.AddComponent<MeshFilter>();
        areaRenderer = areaObject.AddComponent<MeshRenderer>();
        areaRenderer.material.color = Color;
        characterArea = areaObject.AddComponent<CharacterArea>();
        characterArea.Character = this;
        characterArea.SetStencilMask(areaRenderer.material);
        areaMesh = null;
    }

    public void RecreateVertices2d()
    {
        AreaVertices2d = GameManager.Vertices2D(AreaVertices);
    }

    /// <summary>
    /// Builds the area mesh again from AreaVertices and scores the share of the ground it holds.
    /// </summary>
    public void UpdateArea()
    {
        if (AreaVertices == null || AreaVertices.Count == 0)
        {
            return;
        }
        EnsureAreaObject();

        Mesh mesh = MeshGenerator.GenerateMesh(AreaVertices);
        if (areaMesh != null)
        {
            Destroy(areaMesh);
        }
        areaMesh = mesh;
        areaFilter.mesh = mesh;
        characterArea.MeshCollider.sharedMesh = mesh;
        characterArea.ShowShadow(AreaVertices);

        // Overlapping areas must not share a stencil mask.
        int mask = characterArea.GetStencilMask();
        foreach (var other in AllCharacters())
        {
            if (other == this || other == null || other.IsDeath || other.characterArea == null)
            {
                continue;
            }
            if (other.characterArea.GetStencilMask() == mask && AreasOverlap(other))
            {
                other.characterArea.ChangeStencilMask(other.areaRenderer.material, mask);
            }
        }

        UpdateScore(GroundPercent(mesh));
        EventCenter.Broadcast<Character>(EventDefine.OnCharacterUpdateArea, this);
    }

    protected virtual void UpdateScore(float percent)
    {
        Score = percent;
    }

    private float GroundPercent(Mesh mesh)
    {
        var manager = Singleton<CombatManager>.Instance;
        // Halved like the ground's area in CombatManager.
        return Utility.ComputeMeshArea(mesh, areaObject.transform.lossyScale) / 2f / manager.groundArea * 100f;
    }

    private bool AreasOverlap(Character other)
    {
        if (AreaVertices2d.Length == 0 || other.AreaVertices2d == null || other.AreaVertices2d.Length == 0)
        {
            return false;
        }
        return AreaVertices.Any(n => GameManager.IsPointInPolygon(ToGround(n), other.AreaVertices2d))
            || other.AreaVertices.Any(n => GameManager.IsPointInPolygon(ToGround(n), AreaVertices2d));
    }

    /// <summary>
    /// Index of the outline vertex nearest the point on the ground, or -1 without an area.
    /// </summary>
    public int GetClosestAreaVertice(Vector3 point)
    {
        int index = -1;
        float best = float.MaxValue;
        Vector2 p = ToGround(point);
        for (int i = 0; i < AreaVertices.Count; i++)
        {
            float dis = (ToGround(AreaVertices[i]) - p).sqrMagnitude;
            if (dis < best)
            {
                best = dis;
                index = i;
            }
        }
        return index;
    }

    public bool GetBackPosition(out Vector3 pos)
    {
        int index = GetClosestAreaVertice(transform.position);
        if (index < 0)
        {
            pos = Vector3.zero;
            return false;
        }
        pos = AreaVertices[index];
        return true;
    }

    public Vector3 GetCross(Vector3 point)
    {
        return Vector3.Cross(transform.forward, point - transform.position);
    }

    public bool GetHomeCrocss(out Vector3 cross)
    {
        if (GetBackPosition(out Vector3 pos))
        {
            cross = GetCross(pos);
            return true;
        }
        cross = Vector3.zero;
        return false;
    }

    #endregion

    #region 搜寻

    /// <summary>
    /// The nearest point of a rival's trail within SearchEnemyDistance, or null.
    /// </summary>
    public TrailInfo SearchTarget()
    {
        return NearestTrail(SearchEnemyDistance, (owner, coll) => owner != this);
    }

    /// <summary>
    /// The nearest trail point of anyone within distance and inside the range-degree cone ahead,
    /// or null. Its own newest points are left out.
    /// </summary>
    public TrailInfo SearchTrailInForward(float range, float distance)
    {
        return NearestTrail(distance, (owner, coll) => !(owner == this && IsJustLaid(coll))
            && Vector3.Angle(transform.forward, coll.center - transform.position) < range * 0.5f);
    }

    private TrailInfo NearestTrail(float distance, Func<Character, SphereCollider, bool> accept)
    {
        Vector3 position = transform.position;
        int count = Physics.OverlapSphereNonAlloc(position, distance, searchBuffer, TrailMask, QueryTriggerInteraction.Collide);
        TrailInfo result = null;
        float best = float.MaxValue;
        for (int i = 0; i < count; i++)
        {
            var owner = LiveTrailOwner(searchBuffer[i]);
            var coll = searchBuffer[i] as SphereCollider;
            if (owner == null || !accept(owner, coll))
            {
                continue;
            }
            float dis = (coll.center - position).magnitude;
            if (dis < distance && dis < best)
            {
                best = dis;
                result = new TrailInfo(owner, coll, coll.center);
            }
        }
        return result;
    }

    /// <summary>
    /// Of steps headings spread over spread degrees around forward, the angle (from forward) whose
    /// path of length passes fewest of its own trail points; on a tie the straightest.
    /// </summary>
    public float FindAngleInForward(Vector3 position, Vector3 forward, float length, float spread, int steps)
    {
        var points = new List<Vector2>();
        for (int i = 0; i < TrailColls.Count - JustLaidCount; i++)
        {
            if (TrailColls[i] != null)
            {
                points.Add(ToGround(TrailColls[i].center));
            }
        }

        Vector2 start = ToGround(position);
        float bestAngle = 0;
        int bestCount = int.MaxValue;
        for (int i = 0; i < steps; i++)
        {
            float angle = steps > 1 ? -spread / 2f + spread * i / (steps - 1) : 0;
            Vector3 dir = Quaternion.AngleAxis(angle, Vector3.up) * forward;
            Vector2 end = start + ToGround(dir).normalized * length;
            int count = points.Count(p => DistanceToSegment(p, start, end) < DodgeWidth);
            if (count < bestCount || (count == bestCount && Mathf.Abs(angle) < Mathf.Abs(bestAngle)))
            {
                bestCount = count;
                bestAngle = angle;
            }
        }
        return bestAngle;
    }

    private static float DistanceToSegment(Vector2 p, Vector2 a, Vector2 b)
    {
        Vector2 ab = b - a;
        float lengthSqr = ab.sqrMagnitude;
        if (lengthSqr < 0.0001f)
        {
            return (p - a).magnitude;
        }
        float t = Mathf.Clamp01(Vector2.Dot(p - a, ab) / lengthSqr);
        return (p - (a + ab * t)).magnitude;
    }

    #endregion

    private static Vector2 ToGround(Vector3 v)
    {
        return new Vector2(v.x, v.z);
    }

    /// <summary>
    /// A copy of the match's characters.
    /// </summary>
    private static List<Character> AllCharacters()
    {
        return Singleton<CombatManager>.Instance.combat.Characters.ToList();
    }
}
