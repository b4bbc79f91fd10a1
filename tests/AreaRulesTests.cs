/*
 * Checks GameManager's area geometry on hand-worked shapes. Square starts a match and sets the
 * first rival's area to a 10 by 10 square around it, Points turns "x,z" lists into world points
 * from origin, and AssertArea reads the area back from Score. The tests check DeformCharacterArea,
 * DeformEnemyArea and IsPointInPolygon against these worked areas and points.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class AreaRulesTests : GameTest
{
    Vector3 origin;

    /// <summary>
    /// A rival of a started match whose area is the square (0,0)-(10,10) from origin, as x,z: 0 (0,0), 1 (0,5),
    /// 2 (0,10), 3 (5,10), 4 (10,10), 5 (10,5), 6 (10,0), 7 (5,0). Its Score is still its start ring's (111 units).
    /// </summary>
    Character Square()
    {
        Boot();
        Find<Button>("StartButton").onClick.Invoke();
        Run(0.1f);
        var rival = Singleton<CombatManager>.Instance.combat.Characters.OfType<EnemyController>().First();
        // origin is 5 units down and left of the rival, so the rival stands at the square's
        // centre, (5,5).
        origin = rival.transform.position - new Vector3(5, 0, 5);
        rival.AreaVertices = Points("0,0 0,5 0,10 5,10 10,10 10,5 10,0 5,0");
        rival.RecreateVertices2d();
        return rival;
    }

    List<Vector3> Points(string xz)
    {
        return xz.Split(' ').Select(n => n.Split(',')).Select(n => origin + new Vector3(int.Parse(n[0]), 0, int.Parse(n[1]))).ToList();
    }

    // Score is the percent of the 300 x 300 ground, so Score * 900 is the area in square units.
    static void AssertArea(int area, Character character)
    {
        // e.g. the bare square's 100 square units is a Score of about 0.111, and 0.111 * 900
        // rounds back to 100.
        Assert.Equal(area, Math.Round(character.Score * 900));
        Assert.Empty(EngineLoop.Errors);
    }

    [Theory]
    [InlineData("4,11 5,15 6,11", 111)]
    [InlineData("5,11", 100)]
    [InlineData("0,11 0,15 10,15 10,11", 150)]
    [InlineData("10,11 10,15 0,15 0,11", 150)]
    [InlineData("11,10 15,10 15,-5 -5,-5 -5,12 0,12", 315)]
    [InlineData("-1,10 -5,10 -5,-5 15,-5 15,12 10,12", 315)]
    public void DeformCharacterAreaSwapsTheArcThatThePathCutsOff(string path, int area)
    {
        var character = Square();
        GameManager.DeformCharacterArea(character, Points(path));
        AssertArea(area, character);
    }

    [Theory]
    [InlineData("-3,6 -3,12 13,12", 3, null, 111)]
    [InlineData("-3,6 2,6 5,6 8,6 13,6", 3, null, 63)]
    [InlineData("-3,6 2,6 5,6 8,6 13,6", 9, null, 42)]
    [InlineData("-3,6 2,6 5,6 8,6 13,6", 14, "5,-1", 63)]
    [InlineData("-3,6 2,6 5,6 8,6 13,6", 3, "5,11", 42)]
    public void DeformEnemyAreaKeepsTheSideOfTheRivalOrOfItsTrailStart(string path, int z, string trail, int area)
    {
        var enemy = Square();
        enemy.transform.position = origin + new Vector3(5, 0, z);
        if (trail != null)
        {
            enemy.NewAreaVertices.AddRange(Points(trail));
        }
        GameManager.DeformEnemyArea(enemy, Points(path));
        AssertArea(area, enemy);
    }

    [Theory]
    [InlineData(2, 7, true)]
    [InlineData(7, 2, true)]
    [InlineData(7, 7, false)]
    [InlineData(-2, 7, false)]
    public void IsPointInPolygonFollowsAConcaveOutline(float x, float y, bool inside)
    {
        // An L-shaped outline: (2,7) lies in its upper-left arm, (7,2) in its lower-right arm,
        // (7,7) in the cut-out corner and (-2,7) to its left.
        var outline = new[] { new Vector2(10, 0), new Vector2(0, 0), new Vector2(0, 10), new Vector2(5, 10), new Vector2(5, 5), new Vector2(10, 5) };
        Assert.Equal(inside, GameManager.IsPointInPolygon(new Vector2(x, y), outline));
    }
}
