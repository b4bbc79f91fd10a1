/*
 * Abstract base for a combat mode. It holds the shared character roster, the colour pool and the
 * player prefab, and defines the Init, Start, Tick and GameOver sequence.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using Cinemachine;

public abstract class Combatbase
{
    public List<Character> Characters = new List<Character>();

    protected List<Color> characterColors = new List<Color>();

    protected GameObject playerPrefab;

    public Combatbase(GameObject _playerPrefab)
    {
        this.playerPrefab = _playerPrefab;
    }

    public virtual void Init(List<Color> _colors)
    {
        this.characterColors = _colors;
        AddLinsters();  //添加事件 角色死亡等等事件会改变数据，需要再一次的连接
    }
    public virtual void Start()
    {

    }
    public virtual void Tick()
    {

    }
    public virtual void GameOver()
    {
        RemoveLinsters(); //关闭事件，关闭的这些事件：角色死亡，角色离开！因为角色都隐藏了！
    }

    public virtual Color GetRandomColor()
    {
        // Draws without replacement: each call removes the chosen colour, so the pool must not be
        // empty and runs out after as many calls as it held colours.
        var color = characterColors[UnityEngine.Random.Range(0, characterColors.Count)];
        characterColors.Remove(color);
        return color;
    }

    public abstract void AddLinsters();

    public abstract void RemoveLinsters();
}
