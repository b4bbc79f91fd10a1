/*
 * Spawn location that records an owner Character and checks whether a new one can appear there.
 * Awake builds a ten-point ring of Radius around the position, plus a 2D copy for polygon tests,
 * and subscribes to deaths so a dead owner is released. CanSpawn requires no live owner, no
 * character inside the ring, and no ring point inside any character's area. GetSpawnPosition then
 * picks a random ground point within 80% of Radius.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class SpawnPoint : MonoBehaviour, IEvent
{
  public float Radius = 25;
  Vector2[] vertices2d;
  List<Vector3> vertices = new List<Vector3>();
  public Character Owner { get; set; }
  private void Awake()
  {
    InitVectors();
    AddLinsters();
  }
  private void OnDestroy()
  {
    RemoveLinsters();
  }
  private void InitVectors()
  {
    // 360 / 10 is integer 36 degrees, giving ten evenly spaced points.
    var itemOffsetAngleZ = 360 / 10;
    for (int i = 0; i < 10; i++)
    {
      // The ring uses the position at Awake and is not rebuilt if the spawn point moves.
      vertices.Add(transform.position + Quaternion.Euler(new Vector3(0, itemOffsetAngleZ * i, 0)) * Vector3.forward * Radius);
    }
    vertices2d = GameManager.Vertices2D(vertices);
  }
  public void AddLinsters()
  {
    EventCenter.AddListener<Character, Character>(EventDefine.OnCharacterDeath, HandheldOnCharacterDeath);
  }
  public void RemoveLinsters()
  {
    EventCenter.RemoveListener<Character, Character>(EventDefine.OnCharacterDeath, HandheldOnCharacterDeath);
  }
  private void HandheldOnCharacterDeath(Character killer, Character deceased)
  {
    if (deceased == Owner)
    {
      Owner = null;
    }
  }
  private void OnDrawGizmosSelected()
  {

    Gizmos.color = Color.red;
    Gizmos.DrawWireSphere(transform.position, Radius);
    foreach (var item in vertices)
    {
      Gizmos.DrawSphere(item, 1);
    }
  }
  public void SetCharacter(Character character)
  {
    Owner = character;
  }
  public bool CanSpawn(List<Character> characters)
  {
    if (Owner != null && !Owner.IsDeath)
    {
      return false;
    }
    if (characters.Any(n => GameManager.IsPointInPolygon(new Vector2(n.transform.position.x, n.transform.position.z), vertices2d)))
    {
      return false;
    }
    foreach (var item in characters)
    {
      if (vertices.Any(n => GameManager.IsPointInPolygon(new Vector2(n.x, n.z), item.AreaVertices2d)))
      {
        return false;
      }
    }
    return true;
  }

  public Vector3 GetSpawnPosition()
  {
    var pos = this.transform.position;
    var randomV2 = UnityEngine.Random.insideUnitCircle * UnityEngine.Random.Range(0, Radius * 0.8f);
    pos.x += randomV2.x;
    pos.z += randomV2.y;
    pos.y = 0;
    return pos;
  }
}
