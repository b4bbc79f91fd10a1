/*
 * Keeps a Cinemachine virtual camera on a living character. It listens for the character-death
 * event while its object exists. When the character it follows dies, it switches Follow and LookAt
 * after three seconds: to the killer, or on a self-inflicted death to whatever Character
 * FindObjectOfType returns.
 */
using UnityEngine;
using Cinemachine;

public class CinemachineVirtualCameraChangeTarget : MonoBehaviour, IEvent
{
    CinemachineVirtualCamera virCamera;

    Character _currentFollowing;
    /// <summary>
    /// Falls back to the scene's PlayerController when nothing has been set or the followed object
    /// was destroyed, because Unity's == null is also true for destroyed objects.
    /// </summary>
    Character currentFollowing
    {
        get
        {
            if(_currentFollowing == null)
            {
                _currentFollowing = FindObjectOfType<PlayerController>();
            }
            return _currentFollowing;
        }
        set
        {
            _currentFollowing = value;
        }
    }

    private void Awake()
    {
        virCamera = GetComponent<CinemachineVirtualCamera>();
        AddLinsters();
    }

    private void OnDestroy()
    {
        RemoveLinsters();
    }

    public void AddLinsters()
    {
        EventCenter.AddListener<Character,Character>(EventDefine.OnCharacterDeath,HandheldOnCharacterDeath);
    }

    public void RemoveLinsters()
    {
        EventCenter.RemoveListener<Character, Character>(EventDefine.OnCharacterDeath, HandheldOnCharacterDeath);
    }

    void HandheldOnCharacterDeath(Character killer,Character deather)
    {
        if(deather == currentFollowing)
        {
            if(killer == deather)
            {
                //自虐死亡
                var surviver = FindObjectOfType<Character>();
                currentFollowing = surviver;
                ChangeFollow(surviver,3f);
            }
            else
            {
                //被别人杀
                currentFollowing = killer;
                ChangeFollow(killer,3f);
            }
        }
    }

    /// <summary>
    /// The switch happens inside a TimerManager callback, so it runs only once that manager is
    /// ticked, which CombatManager does each FixedUpdate.
    /// </summary>
    void ChangeFollow(Character target,float waitSecond)
    {
        Singleton<TimerManager>.Instance.SetTimer(waitSecond, () =>
        {
            virCamera.Follow = target.transform;
            virCamera.LookAt = target.transform;
        });
    }
}
