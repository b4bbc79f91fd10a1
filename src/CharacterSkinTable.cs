/*
 * Loads a JSON table of character modes from Resources and serves random characters, random skin
 * and face pairs, and material lookups by name. Create builds the table and runs Initiailize,
 * which calls LoadData to fill Modes. Every other method reads Modes, so they rely on that step
 * having run. Each CharacterSkinTableItem loads its prefab and materials on first access and keeps
 * them, so the first pick from a mode pays the Resources loading cost.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using LitJson;
using System.Linq;


public class CharacterSkinTable : DataProvider
{
    public static CharacterSkinTable Create()
    {
        CharacterSkinTable provider = new CharacterSkinTable();
        provider.Initiailize();
        return provider;
    }
    public override void Initiailize()
    {
        base.Initiailize();
        LoadData();
    }

    /// <summary>
    /// Stays empty until LoadData replaces it. Every random pick indexes it, and with zero entries
    /// Random.Range(0, 0) returns 0, so the index throws.
    /// </summary>
    private List<CharacterSkinTableItem> Modes = new List<CharacterSkinTableItem>();

    private void LoadData()
    {
        // A missing asset leaves asset null, and the asset.text access on the next line then
        // throws.
        var asset = Resources.Load<TextAsset>("Configs/Character/CharacterSkinTable");
        JsonReader reader = new JsonReader(asset.text);
        var table = JsonMapper.ToObject<CharacterSkinTableConfig>(reader);
        Modes = table.Modes.ToList();
    }


    /// <summary>
    /// 生成一个随机角色
    /// </summary>
    public GameObject CreateRandomCharacter()
    {
        // The integer Random.Range excludes its upper bound, so with 3 modes the index is 0, 1 or
        // 2.
        var item = Modes[UnityEngine.Random.Range(0, Modes.Count)];

        // The pool key includes the mode name, so each mode keeps its own pooled objects.
        // SetActive(true) runs on every pick, whatever state the pool returns the object in.
        var character = Manager<PoolerManager>.Instance.GetPooledGameobject(item.prefab, "Character_" + item.Name);
        character.gameObject.SetActive(true);
        // Skin and face are drawn separately from the same mode, so any skin of that mode may pair
        // with any face of that mode.
        character.GetComponent<CharacterRandomSkin>().ChangeSkin(item.GetRandomSkin(), item.GetRandomFace());
        return character;
    }

    /// <summary>
    /// 获得一个随机的皮肤
    /// </summary>
    public SkinItem GetRandomSkin()
    {
        // Only the material names go into the SkinItem, and its stored expiry timestamp stays at
        // its default of 0.
        var item = Modes[UnityEngine.Random.Range(0, Modes.Count)];
        var skin = item.GetRandomSkin();
        var face = item.GetRandomFace();
        return new SkinItem { SkinName = skin.name, FaceName = face.name };
    }

    public UnityEngine.Material GetSkinMaterial(string name)
    {
        // Searches every mode's materials. First throws when no name matches.
        return Modes.SelectMany(n => n.skinMaterials).First(n => n.name == name);
    }
    public UnityEngine.Material GetFaceMaterial(string name)
    {
        // Same lookup as GetSkinMaterial but over face materials, and it throws the same way when
        // no name matches.
        return Modes.SelectMany(n => n.faceMaterials).First(n => n.name == name);
    }
}

/// <summary>
/// 仅内部使用的
/// </summary>
class CharacterSkinTableConfig
{
    public CharacterSkinTableItem[] Modes;
}

/// <summary>
/// JsonMapper fills Name, PrefabPath, SkinMaterials and FaceMaterials by field name. The lowercase
/// properties turn those paths into loaded assets on first use.
/// </summary>
public class CharacterSkinTableItem
{
    public string Name;
    public string PrefabPath;
    public string[] SkinMaterials;
    public string[] FaceMaterials;

    UnityEngine.GameObject _prefab;
    public UnityEngine.GameObject prefab
    {
        get
        {
            // A failed load stores null, so every later read repeats the Resources.Load.
            if (_prefab == null)
            {
                _prefab = UnityEngine.Resources.Load(PrefabPath) as UnityEngine.GameObject;
            }
            return _prefab;
        }
    }

    UnityEngine.Material[] _skinMaterials;
    public UnityEngine.Material[] skinMaterials
    {
        get
        {
            if (_skinMaterials == null)
            {
                List<UnityEngine.Material> skins = new List<UnityEngine.Material>();
                // Paths that load nothing are logged and dropped, so the array can be shorter than
                // SkinMaterials and its indices need not match the config order. With two paths
                // and one missing, the array holds one material.
                foreach (var skinPath in SkinMaterials)
                {
                    var mat = UnityEngine.Resources.Load<UnityEngine.Material>(skinPath);
                    if (mat != null)
                    {
                        skins.Add(mat);
                    }
                    else
                    {
                        UnityEngine.Debug.LogError("没找到指定的材质球:" + skinPath);
                    }
                }
                // Cached once built, even when empty, so later changes to SkinMaterials are not
                // picked up.
                _skinMaterials = skins.ToArray();
            }
            return _skinMaterials;
        }
    }

    UnityEngine.Material[] _faceMaterials;
    public UnityEngine.Material[] faceMaterials
    {
        get
        {
            if (_faceMaterials == null)
            {
                List<UnityEngine.Material> faces = new List<UnityEngine.Material>();
                // Same rules as skinMaterials: missing paths are logged and skipped, and the
                // result is cached after the first read.
                foreach (var facePath in FaceMaterials)
                {
                    var mat = UnityEngine.Resources.Load<UnityEngine.Material>(facePath);
                    if (mat != null)
                    {
                        faces.Add(mat);
                    }
                    else
                    {
                        UnityEngine.Debug.LogError("没找到指定的材质球:" + facePath);
                    }
                }
                _faceMaterials = faces.ToArray();
            }
            return _faceMaterials;
        }
    }

    public UnityEngine.Material GetRandomSkin()
    {
        // An empty material array makes Range(0, 0) return 0, and the index then throws.
        return skinMaterials[UnityEngine.Random.Range(0, skinMaterials.Length)];
    }
    public UnityEngine.Material GetRandomFace()
    {
        return faceMaterials[UnityEngine.Random.Range(0, faceMaterials.Length)];
    }
}
