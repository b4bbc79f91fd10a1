/*
 * Keeps audio in line with the stored user settings. On Start, and again each time the
 * user-setting-changed event fires, the music toggle plays or stops the background source and the
 * sound toggle sets the global listener pause. The listener is added in Awake and removed in
 * OnDestroy.
 */
using UnityEngine;

public class AudioManager : Manager<AudioManager>, IEvent
{
    [SerializeField]
    private AudioSource backgroundAudioSource;

    private AudioListener audioListener;

    public override void Awake()
    {
        base.Awake();
        audioListener = GetComponent<AudioListener>();
        AddLinsters();
    }

    private void Start()
    {
        ApplyUserSetting();
    }

    protected override void OnDestroy()
    {
        RemoveLinsters();
        base.OnDestroy();
    }

    private UserData _userData;
    private UserData userData
    {
        get
        {
            if (_userData == null)
            {
                _userData = SingletonWithOutMono<DataStore>.instance.DataProvider<UserData>();
            }
            return _userData;
        }
    }

    private void ApplyUserSetting()
    {
        if (userData.MusicToggle)
        {
            backgroundAudioSource.Play();
        }
        else
        {
            backgroundAudioSource.Stop();
        }

        // AudioListener.pause is static, so this setting applies to the whole scene, not only to
        // this object.
        AudioListener.pause = !userData.SoundToggle;
    }

    public void AddLinsters()
    {
        EventCenter.AddListener(EventDefine.OnUserChangeSetting, ApplyUserSetting);
    }

    public void RemoveLinsters()
    {
        EventCenter.RemoveListener(EventDefine.OnUserChangeSetting, ApplyUserSetting);
    }
}
