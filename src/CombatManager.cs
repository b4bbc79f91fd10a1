/*
 * Singleton scene component that drives one combat. Awake builds a ClassicCombat with the
 * configured player prefab and a copy of the colour list, and Start starts it. Each FixedUpdate
 * ticks the TimerManager and then the combat, and on destroy it clears timers and ends the combat.
 * It also counts every combat played in UserData.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;


public class CombatManager : Singleton<CombatManager>
{
    #region NewContent
    [Header("作战单位的颜色")]
    [SerializeField]
    CharacterColors CharacterColor;

    [Header("玩家预制体")]
    [SerializeField]
    public GameObject playerPrefab;

    public Combatbase combat;

    UserData _userData;
    public MeshFilter groundMesh;
    public float groundArea;

    UserData userData
    {
        get
        {
            if(_userData == null)
            {
                _userData = DataStore.instance.DataProvider<UserData>();
            }
            return _userData;
        }
    }

    protected override void Awake()
    {
        base.Awake();

        groundArea = Utility.ComputeMeshArea(groundMesh.mesh,groundMesh.transform.lossyScale);
        groundArea /= 2f;
        combat = new ClassicCombat(playerPrefab);
        
        combat.Init(GetCharacterColors());

        userData.PlayCombatCount++;
    }

    List<Color> GetCharacterColors()
    {
        // ToList gives the combat its own list, which matters because GetRandomColor removes
        // entries from it.
        return CharacterColor.Colors.ToList();
    }

    void Start()
    {
        combat.Start();
    }

    private void FixedUpdate()
    {
        Singleton<TimerManager>.Instance.Tick();
        if (combat != null)
        {
            combat.Tick();
        }
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        Singleton<TimerManager>.Instance.ClearTimers();
        combat.GameOver();
    }

    #endregion
}
