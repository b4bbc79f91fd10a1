/*
 * Holds a trail point's owner and position plus either a Transform or a SphereCollider, depending
 * on the constructor; the other reference stays null.
 */
using UnityEngine;

public class TrailInfo
{
	public TrailInfo(Character _owner, Transform _transform, Vector3 _pos)
	{
        Owner = _owner;
		Transform = _transform;
		Position = _pos;
	}

    public TrailInfo(Character _owner, SphereCollider _collider, Vector3 _pos)
    {
        Owner = _owner;
        Collider = _collider;
        Position = _pos;
    }

    public Character Owner { get; set; }
    public Transform Transform { get; set; }
    public Vector3 Position { get; set;}

    public SphereCollider Collider { get; set;}
}
