/*
 * Runs the classic free-for-all round. Init lays out three rings of spawn points under the Ground
 * object: one at the centre, six at radius 55 and twelve at radius 115. Start places the pooled
 * player and then EnemyCount enemies at free points, and each Tick may top the field back up.
 * Characters, inherited from Combatbase, is the roster that spawning adds to and death removes
 * from; each spawn takes a colour out of the base pool and each death returns it. When a character
 * closes an area, every other living character inside it is tested and may be killed.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using Cinemachine;

public class ClassicCombat : Combatbase,IEvent
{
    /// <summary>
    /// Target enemy count; the refill check treats EnemyCount plus one for the player as a full
    /// roster.
    /// </summary>
    public int EnemyCount = 10;

    List<SpawnPoint> spawnPoints = new List<SpawnPoint>();

    PlayerController player;

    /// <summary>
    /// Time.time before which CheckSpawnCharacters returns at once; it is moved 1 to 4 seconds
    /// ahead on each check.
    /// </summary>
    float nextCheckSpawnTime;

    public ClassicCombat(GameObject player) : base(player)
    {

    }

    public override void Init(List<Color> _colors)
    {
        base.Init(_colors);
        
        DrawSpawnPointCycle(1,0);
        DrawSpawnPointCycle(6,55);
        DrawSpawnPointCycle(12,115);
    }

    public override void Start()
    {
        base.Start();
        InitPlayer();
        SpawnEnemies();
        EventCenter.Broadcast<string>(EventDefine.OnShowMessage, "战斗开始\r\n拖动屏幕控制方向");
    }

    void DrawSpawnPointCycle(int pointCount,float radius)
    {
        // For 6 points this is 60 degrees, giving points at 0, 60, 120, 180, 240 and 300 degrees
        // around the Y axis; with radius 0 every position sits at the origin.
        float deltaAngle = 360 / pointCount;
        GameObject ground = GameObject.Find("Ground");
        for (int i = 0; i < pointCount; i++)
        {
            Vector3 forward = Quaternion.AngleAxis(i * deltaAngle, Vector3.up) * Vector3.forward;
            Debug.DrawLine(new Vector3(0, 1, 0), forward.normalized * radius, Color.red);
            GameObject go = new GameObject()
            {
                name = string.Format("SpawnPoint_{0}", i)
            };
            go.transform.SetParent(ground.transform);
            go.transform.position = forward.normalized * radius;
            var spn = go.AddComponent<SpawnPoint>();
            spawnPoints.Add(spn);
        }
    }

    private SpawnPoint GetSpawnPoint()
    {
        // Only points whose CanSpawn accepts the current roster qualify, and one is picked
        // uniformly. Null tells callers that no point is free.
        var spns = spawnPoints.Where(n => n.CanSpawn(Characters)).ToList();
        if (spns.Count > 0)
        {
            return spns[UnityEngine.Random.Range(0, spns.Count)];
        }
        return null;
    }

    void SpawnEnemies()
    {
        for (int i = 0; i < this.EnemyCount; i++)
        {
            SpawnEnemy(null);
        }
    }
    void SpawnEnemy(SpawnPoint sp = null)
    {
        if(sp == null)
        {
            sp = GetSpawnPoint();
        }
        if(sp == null)
        {
            Debug.Log("没有位置孵化新的单位了,暂时不孵化");
            return;
        }
        var enemy = DataStore.instance.DataProvider<CharacterSkinTable>().CreateRandomCharacter();
        var enemyCharacter = enemy.GetComponent<Character>();
        enemyCharacter.Color = GetRandomColor();
        Vector2 direction = UnityEngine.Random.insideUnitCircle * UnityEngine.Random.Range(10, 140);
        enemy.transform.position = sp.GetSpawnPosition();
        enemyCharacter.Reset();
        Characters.Add(enemyCharacter);
        sp.SetCharacter(enemyCharacter);
        // The spawn event is broadcast last, after the enemy has been coloured, positioned, reset,
        // listed and bound to its point.
        EventCenter.Broadcast<Character>(EventDefine.OnCharacterSpawn, enemyCharacter);
    }
    void InitPlayer()
    {
        // The player is placed before any enemy, so it gets the first pick of free points.
        var sp = GetSpawnPoint();
        var playerGo = Manager<PoolerManager>.Instance.GetPooledGameobject(this.playerPrefab,"Player");
        playerGo.SetActive(true);
        this.player = playerGo.GetComponent<PlayerController>();
        this.player.Color = GetRandomColor();
        Vector2 direction = UnityEngine.Random.insideUnitCircle * UnityEngine.Random.Range(10, 100);
        this.player.transform.position = sp.GetSpawnPosition();
        this.player.Reset();
        Characters.Add(this.player);
        sp.SetCharacter(this.player);

        // Points the first virtual camera found at the player straight away.
        CinemachineVirtualCamera cam = GameObject.FindObjectOfType<Cinemachine.CinemachineVirtualCamera>();
        cam.Follow = this.player.transform;
        cam.LookAt = this.player.transform;
    }

    #region 实现调用
    public override void AddLinsters() //添加事件的钩子
    {
        EventCenter.AddListener<Character,Character>(EventDefine.OnCharacterDeath,HandheldOnCharacterDeath);
        EventCenter.AddListener<Character>(EventDefine.OnCharacterUpdateArea, HandheldOnCharacterUpdateArea);
        EventCenter.AddListener(EventDefine.OnGameOver, HandheldGameOver);
    }
    public override void RemoveLinsters() //移除事件的钩子
    {
        EventCenter.RemoveListener<Character, Character>(EventDefine.OnCharacterDeath, HandheldOnCharacterDeath);
        EventCenter.RemoveListener<Character>(EventDefine.OnCharacterUpdateArea, HandheldOnCharacterUpdateArea);
        EventCenter.RemoveListener(EventDefine.OnGameOver, HandheldGameOver);
    }

    void HandheldOnCharacterDeath(Character killer, Character deceased)
    {
        // The dead character leaves the roster and gives its colour back to the pool, so a later
        // spawn can reuse it.
        Characters.Remove(deceased);
        characterColors.Add(deceased.Color);

        EventCenter.Broadcast(EventDefine.OnUpdateLeaderboard);
    }

    void HandheldOnCharacterUpdateArea(Character character)
    {
        // Victims are collected during the scan of Characters and killed only after the scan has
        // finished.
        List<Character> toBeKill = new List<Character>();
        foreach (var c2 in Characters)
        {
            if (c2 == character) continue;
            if (c2.IsDeath) continue;
            //判断他们切了character画的区域,切着了，就杀了c2
            if (GameManager.IsPointInPolygon(new Vector2(c2.transform.position.x, c2.transform.position.z), character.AreaVertices2d))
            {
                //如果角色看上去切到了玩家的地盘
                //先判断他有没有新的色块?如果有的话他必须全部就包含在新的色块中
                if (c2.NewAreaVertices.Count > 0)
                {
                    // A character with an unfinished trail is spared when even one trail vertex
                    // lies outside the closed area.
                    bool trailOutside = c2.NewAreaVertices.Any(n => !GameManager.IsPointInPolygon(new Vector2(n.x, n.z), character.AreaVertices2d));

                    if (trailOutside)
                    {
                        continue;
                    }
                }
                // 再判断他的所有色块的所有顶点,都在地上，表示他跑到自己地盘里了,也会死！！！
                //这个判断条件是--->有一点不在的话，就是不会死的！
                bool areaOutside = c2.AreaVertices.Any(n => !GameManager.IsPointInPolygon(new Vector2(n.x, n.z), character.AreaVertices2d));

                if (!areaOutside)
                {
                    toBeKill.Add(c2);
                }
            }
        }
        for (int i = 0; i < toBeKill.Count; i++)
        {
            character.Kill(toBeKill[i]);
        }
        EventCenter.Broadcast(EventDefine.OnUpdateLeaderboard);
    }
    #endregion

    #region 实现Tick

    public override void Tick()
    {
        base.Tick();
        CheckSpawnCharacters();
    }
    void CheckSpawnCharacters()
    {
        // Example: a check at Time.time 10 schedules the next one between 11 and 14. The delay is
        // set before the full-roster and no-point exits, so those paths also wait.
        if (Time.time < nextCheckSpawnTime) return;
        nextCheckSpawnTime = Time.time + UnityEngine.Random.Range(1f, 4f);
        // The roster holds the player plus the enemies, so with EnemyCount 10 refilling stops at
        // exactly 11.
        if (Characters.Count == EnemyCount + 1) return;
        var sp = GetSpawnPoint();
        if (sp == null)
        {
            Debug.Log("没有孵化点,暂时不孵化单位");
            return;
        }
        SpawnEnemy(sp);
    }
    private void HandheldGameOver()
    {
        // Only deactivates the characters; the roster itself is left unchanged.
        foreach(var cha in Characters)
        {
            cha.gameObject.SetActive(false);
        }
    }
    #endregion
}
