/*
 * Enemy character that picks a random nickname from the nickname table and renames its GameObject
 * before base name binding.
 */
using UnityEngine;

public class EnemyController : Character
{
    protected override void BindName()
    {
        NickName = SingletonWithOutMono<DataStore>.instance.DataProvider<NickNameTable>().GetRandomName();
        gameObject.name = "EnemyBird_" + NickName;
        base.BindName();
    }

    protected override void Update()
    {
        base.Update();
    }
}
