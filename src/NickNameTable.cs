/*
 * Loads a nickname list from a Resources text asset at initialisation and hands out a random entry
 * on request.
 */
using UnityEngine;


public class NickNameTable : DataProvider
{
    public static NickNameTable Create()
    {
        var instance = new NickNameTable();

        instance.Initiailize();
        return instance;
    }

    public override void Initiailize()
    {
        base.Initiailize();

        LoadData();
    }

    string[] nickNames;
    private void LoadData()
    {
        var textAsset = Resources.Load<TextAsset>("Configs/Character/CharacterNickTable");
        // Splitting on both \r and \n with empty entries removed copes with either line ending and
        // drops blank lines.
        nickNames = textAsset.text.Split("\r\n".ToCharArray(), System.StringSplitOptions.RemoveEmptyEntries);
    }

    public string GetRandomName()
    {
        return nickNames[Random.Range(0, nickNames.Length)];
    }
}
