/*
 * Serialized settings for one world: prefab sets, length in random blocks, curve target, and
 * power-up and jetpack options.
 */
using UnityEngine;
using System;

[Serializable]
public class World{
	public GameObject[] Obstacles;
	public GameObject[] ObstaclesJetPack;
	public GameObject StartWorld;
	public GameObject SpaceObject;
	public GameObject EndWorld;
	public Vector3 CurveTarget;
	public int WorldLength = 20;
	[NonSerialized]
	public int Count;
	public bool FixedHeight = false;
	public bool EnableItem = true;
	public float PowerUpDistance;
	public float JetPackHeight = 5f;
}
