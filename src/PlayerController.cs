/*
 * Player character that turns toward joystick input, applies the saved skin, and turns kills and
 * score changes into broadcast UI messages and vibration. Data providers are fetched lazily from
 * the DataStore singleton and cached. On death it writes score and kill records to the user data
 * and reports the score before the base death logic runs.
 */
using UnityEngine;
using UnityEngine.Events;

public class PlayerController : Character
{
    private UserData _userData;
    private CharacterSkinTable _skinTable;

    private UserData userData
    {
        get
        {
            // The provider is fetched on first access and reused afterwards.
            if (_userData == null)
            {
                _userData = SingletonWithOutMono<DataStore>.instance.DataProvider<UserData>();
            }
            return _userData;
        }
    }

    private CharacterSkinTable skinTable
    {
        get
        {
            if (_skinTable == null)
            {
                _skinTable = SingletonWithOutMono<DataStore>.instance.DataProvider<CharacterSkinTable>();
            }
            return _skinTable;
        }
    }

    protected override void Update()
    {
        base.Update();
    }

    public void Truning(Vector2 dir)
    {
        // The 2D input is mapped onto the XZ plane. The lerp factor, TurnSpeed times frame time,
        // smooths the turn, so one call moves the character only part of the way.
        Quaternion nextRotation = Quaternion.LookRotation(new Vector3(dir.x, 0, dir.y));
        nextRotation = Quaternion.Lerp(transform.rotation, nextRotation, TurnSpeed * Time.deltaTime);
        rb.MoveRotation(nextRotation);
    }

    /// <summary>
    /// 让角色的朝向跟随鼠标
    /// </summary>
    private void FollowMouseRotation()
    {
        Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
        int floor = 1 << LayerMask.NameToLayer("Ground");
        if (Physics.Raycast(ray, out RaycastHit hitInfo, 1000, floor))
        {
            Vector3 direction = hitInfo.point - transform.position;
            // Height is dropped so the character turns only about the vertical axis. If nothing on
            // Ground is hit within 1000 units, the rotation stays unchanged.
            direction.y = 0;
            Quaternion nextRotation = Quaternion.LookRotation(direction);
            nextRotation = Quaternion.Lerp(transform.rotation, nextRotation, TurnSpeed * Time.deltaTime);
            rb.MoveRotation(nextRotation);
        }
    }

    protected override void BindName()
    {
        this.NickName = userData.GetGameNick();
        base.BindName();
    }

    public override void Reset()
    {
        // Joystick move events are routed to Truning here.
        Object.FindObjectOfType<ETCJoystick>().onMove.AddListener(Truning);
        transform.rotation = Quaternion.identity;
        base.Reset();
        ChangeSkin();
    }

    private void ChangeSkin()
    {
        SkinItem item = userData.CurrentSkin;
        // With no current skin, or an invalid one, the materials are left unchanged.
        if (item == null || item.IsInvalid)
        {
            return;
        }
        Material mainMaterial = skinTable.GetSkinMaterial(item.SkinName);
        Material faceMaterial = skinTable.GetFaceMaterial(item.FaceName);
        GetComponent<CharacterRandomSkin>().ChangeSkin(mainMaterial, faceMaterial);
    }

    /// <summary>
    /// 击杀处理
    /// </summary>
    /// <param name="enemy"></param>
    public override void Kill(Character enemy)
    {
        base.Kill(enemy);
        // 提示文本
        string message;
        // KillCount is read after base.Kill has run. A self-kill gets its own message and no
        // vibration.
        if (enemy == this)
        {
            message = "呃!";
        }
        else
        {
            switch (KillCount)
            {
                case 1:
                    message = "击杀";
                    break;
                case 2:
                    message = "嗒啵杀";
                    break;
                case 3:
                    message = "大杀特杀";
                    break;
                case 4:
                    message = "主宰比赛";
                    break;
                case 5:
                    message = "暴走";
                    break;
                case 6:
                    message = "无人能挡";
                    break;
                case 7:
                    message = "接近神了";
                    break;
                // Any count outside 1 to 7, including 8 and above, uses this message.
                default:
                    message = "超神!";
                    break;
            }
            EventCenter.Broadcast(EventDefine.OnHandheldVibrate);
        }
        EventCenter.Broadcast<string>(EventDefine.OnShowKillMessage, message);
    }

    protected override void UpdateScore(float percent)
    {
        DrawCount++;
        float oldScore = this.Score;
        base.UpdateScore(percent);
        float addScore = Score - oldScore;
        addScore = (float)System.Math.Round(addScore, 2);
        // Calls made while DrawCount is at most 1 are silent, as is any gain that rounds to zero,
        // such as 0.004. A rise from 12.5 to 13.257 shows 0.76.
        if (DrawCount <= 1)
        {
            return;
        }
        if (addScore.Equals(0f))
        {
            return;
        }
        EventCenter.Broadcast<float>(EventDefine.OnShowAddAreaMessage, addScore);
        EventCenter.Broadcast(EventDefine.OnHandheldVibrate);
    }

    public override void Death(Character killer)
    {
        // The records are taken from this life's Score and KillCount before base.Death runs.
        userData.MaxScoreRecord = this.Score;
        userData.MaxKillRecord = this.KillCount;
        userData.AddTotalKillCount(this.KillCount);
        SingletonWithOutMono<DataStore>.instance.DataProvider<GameCenterData>().ReportLocalScore();
        base.Death(killer);
    }
}
