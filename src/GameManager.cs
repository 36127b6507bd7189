/*
 * Builds an endless track ahead of the player from World prefabs, topping the queue up to six
 * pieces. Each piece is turned to the running Direction and shifted so its StartObject meets the
 * previous piece's EndObject. Worlds play in order: a start piece, WorldLength random blocks, then
 * an end piece, wrapping to the first. A tutorial world comes first while SHOW_TUTORIAL is below
 * 3. DestroyTrigger reports passed pieces through CheckDestroy, and at level 0 Update prunes them
 * and refills. RespawnWorld and ChangeToJetPackMode clear the track and rebuild it from a given
 * position.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class GameManager : MonoBehaviour {
	
	public float timeToGeneratePowerup = 20f;
	/// <summary>
	/// -1 selects Tutorials; any other value indexes Worlds for the world being generated, which
	/// can run ahead of the player's world.
	/// </summary>
	private int worldIndex = -1;
	/// <summary>
	/// Every placed piece in order, including spacers and start and end pieces. listBlock holds
	/// only counted blocks, and listToDestroy holds passed pieces, oldest first.
	/// </summary>
	List<GameObject> list = new List<GameObject>();
	List<GameObject> listLeft = new List<GameObject>();
	List<GameObject> listRight = new List<GameObject>();
	List<GameObject> listStraight = new List<GameObject>();
	List<GameObject> listToDestroy = new List<GameObject>();
	List<GameObject> listBlock = new List<GameObject>();
	static GameManager instance;
	/// <summary>
	/// Instance id of each placed piece mapped to the world index it was built for; CheckDestroy
	/// and RespawnWorld use it to tell which world a piece belongs to.
	/// </summary>
	Dictionary<int,int> worldsObstacles = new  Dictionary<int,int>();
	public World Tutorials;
	public GameObject FollowingObject ;
	public World[] Worlds;
	/// <summary>
	/// Point where the next piece's StartObject is placed.
	/// </summary>
	Vector3 EndBlockPos;
	public GameObject EndObject;
	
	public GameObject[] PowerUps;
	float timeCountPowerUp = 0;
	/// <summary>
	/// World of the last piece reported through CheckDestroy.
	/// </summary>
	int currentPlayerWorldIndex;
	/// <summary>
	/// Blocks placed so far in the current world; reaching WorldLength closes the world.
	/// </summary>
	int currentBlockCount = 0;
	int jetPackBlockCount = 14;
	int countJetPackWorldBlock = 0;
	
	public GameManager ()
	{
		instance = this;
	}

	public static GameManager Instance
	{
		get
		{
			return instance;
		}
	}
	
	Rigidbody rigFollowing;
	void Start () {
		// Makes the tutorial exactly as long as its obstacle list, so GenerateObstacles can place
		// the obstacles by index.
		Tutorials.WorldLength = Tutorials.Obstacles.Length;
		rigFollowing = FollowingObject.GetComponent<Rigidbody>();
		Invoke("InitDelay",0.5f);
	}
	
	void InitBlockType()
	{
		listRight.Clear();listLeft.Clear();listStraight.Clear();
		World currentWorld = null;
		if(worldIndex >= 0)
		{
			currentWorld = Worlds[worldIndex];
		}
		else
		{
			currentWorld = Tutorials;
		}
		for(int i = 0 ;i < currentWorld.Obstacles.Length;i++)
		{
			GameObject g = currentWorld.Obstacles[i];
			BlockInfo info = g.GetComponent<BlockInfo>();
			// Sorts pieces by turn sign: positive Direction goes to right, negative to left, zero
			// to straight. GenerateObstacles draws from these lists to steer the heading back.
			if(info.Direction > 0)
			{
				listRight.Add(g);
			}
			else if(info.Direction < 0)
			{
				listLeft.Add(g);
			}
			else
			{
				listStraight.Add(g);
			}
		}
	}
	
	public bool isTutorial = true;
	void InitDelay()
	{
		EndBlockPos = EndObject.transform.position;
		// The stored value defaults to 0, so a first run shows the tutorial.
		isTutorial = PlayerPrefs.GetInt("SHOW_TUTORIAL",0) < 3;
		if(isTutorial)
		{
			worldIndex = -1;
		}
		else
		{
			worldIndex = 0;
		}
		if(Worlds != null)
		{
			InitBlockType();
		}
		// For Level above 0 the track is filled once here, and only outside the tutorial; level 0
		// fills it continuously in Update.
		if(GameUI.Instance.Level > 0)
		{
			if(Worlds != null && !isTutorial)
			{
				GenerateObstacles();
			}
		}
		else
		{
			rigFollowing = FollowingObject.GetComponent<Rigidbody>();
		}
	}
	
	void Update () {
		// Nothing runs until InitBlockType has found at least one straight piece.
		if(listStraight.Count == 0)
			return;
		if(PlayerController.Instance != null)
		{
			Vector3 p = PlayerController.Instance.transform.position;
			// The follower keeps its own height, copies the player's horizontal position and
			// facing, and moves through its Rigidbody.
			p.y = FollowingObject.transform.position.y;
			FollowingObject.transform.forward = PlayerController.Instance.transform.forward;
			rigFollowing.MovePosition(p);
		}
		if(GameUI.Instance.Level == 0)
		{
			GenerateObstacles();
			DestroyWorldObjects();
		}
	}
	
	int currentHeight = 0;
	float Direction;
	public void CheckDestroy(GameObject g)
	{
		// A root is queued once even if several Start markers under it trigger.
		if(!listToDestroy.Contains(g))
		{
			int instanceId = g.GetInstanceID();
			if(worldsObstacles.ContainsKey(instanceId))
			{
				currentPlayerWorldIndex = worldsObstacles[instanceId];
				if(currentPlayerWorldIndex >= 0)
				{
					// Only a CurveTarget with magnitude below 1 is applied here: (0.5,0,0) is set,
					// (2,0,0) is not.
					if(Worlds[currentPlayerWorldIndex].CurveTarget.magnitude < 1)
					{
						GetComponent<curverSetter>().SetCurve(Worlds[currentPlayerWorldIndex].CurveTarget);
					}
					PlayerController.Instance.jetpackHeight = Worlds[currentPlayerWorldIndex].JetPackHeight;
				}
			}
			listToDestroy.Add(g);
		}
	}
	void DestroyWorldObjects()
	{
		// The two most recently passed pieces are kept; with three queued, only the oldest is
		// destroyed.
		while(listToDestroy.Count > 2)
		{
			GameObject g = listToDestroy[0];
			worldsObstacles.Remove(g.GetInstanceID());
			list.Remove(g);
			listBlock.Remove(g);
			listToDestroy.RemoveAt(0);
			Destroy(g);
		}
	}
	bool isJetpackMode = false;
	public void RespawnWorld(Vector3 startPos,float rotate)
	{
		// If newer pieces already belong to the next world, rewind to the end of the player's
		// world. Each unpassed block of the player's world is then subtracted, so those blocks are
		// built again. list must not be empty.
		if(worldsObstacles[list[list.Count - 1].GetInstanceID()] != currentPlayerWorldIndex)
		{
			currentBlockCount = (currentPlayerWorldIndex < 0 ? Tutorials : Worlds[currentPlayerWorldIndex]).WorldLength; 
		}
		for(int i = list.Count - 1; i >= 0;i--)
		{
			if(currentPlayerWorldIndex == worldsObstacles[list[i].GetInstanceID()] && !listToDestroy.Contains(list[i]) && listBlock.Contains(list[i]))
			{
				currentBlockCount--;
			}
		}
		for(int i = 0;i < list.Count;i++)
		{
			worldsObstacles.Remove(list[i].GetInstanceID());
			Destroy(list[i]);
		}
		for(int i = 0;i < listToDestroy.Count;i++)
		{
			worldsObstacles.Remove(listToDestroy[i].GetInstanceID());
			Destroy(listToDestroy[i]);
		}
		listToDestroy = new List<GameObject>();
		list = new List<GameObject>();
		listBlock.Clear();
		// The rebuilt track starts level at the respawn point, with the heading set to rotate.
		EndBlockPos = startPos; EndBlockPos.y = 0;
		currentHeight = 0;
		Direction = rotate;
		// Generation resumes in the player's world; currentBlockCount now holds only that world's
		// blocks already passed.
		worldIndex = currentPlayerWorldIndex;
		timeCountPowerUp = 0;
		GenerateObstacles();
	}
	
	public void ChangeToJetPackMode(Vector3 startPos ,float rotate,float time)
	{
		// Same bookkeeping as RespawnWorld, so normal generation resumes in the player's world
		// after the jetpack stretch.
		if(worldsObstacles[list[list.Count - 1].GetInstanceID()] != currentPlayerWorldIndex)
		{
			currentBlockCount = (currentPlayerWorldIndex < 0 ? Tutorials : Worlds[currentPlayerWorldIndex]).WorldLength; 
		}
		for(int i = list.Count - 1; i >= 0;i--)
		{
			if(currentPlayerWorldIndex == worldsObstacles[list[i].GetInstanceID()] && !listToDestroy.Contains(list[i]) && listBlock.Contains(list[i]))
			{
				currentBlockCount--;
			}
		}
		for(int i = 0;i < list.Count;i++)
		{
			worldsObstacles.Remove(list[i].GetInstanceID());
			Destroy(list[i]);
		}
		for(int i = 0;i < listToDestroy.Count;i++)
		{
			worldsObstacles.Remove(listToDestroy[i].GetInstanceID());
			Destroy(listToDestroy[i]);
		}
		listToDestroy = new List<GameObject>();
		list = new List<GameObject>();
		listBlock.Clear();
		EndBlockPos = startPos;
		isJetpackMode = true; EndBlockPos.y = 0;
		currentHeight = 0;
		Direction = rotate;
		worldIndex = currentPlayerWorldIndex;
		timeCountPowerUp = 0;
		BlockInfo info = Worlds[worldIndex].ObstaclesJetPack[0].GetComponent<BlockInfo>();
		// Pieces needed to cover the flight, plus two. Example: time 10, jetpackSpeed 20 and a
		// 50-unit first jetpack piece give 2 + (int)(200/50) = 6.
		jetPackBlockCount = 2 + (int)(time * PlayerController.Instance.jetpackSpeed / Vector3.Distance(info.StartObject.transform.position , info.EndObject.transform.position));
		GenerateObstacles();
	}
	
	public void TurnOffJetPack()
	{
		isJetpackMode = false;
	}
	
	
	void GenerateObstacles()
	{
		// Counts every entry in list, spacers and start and end pieces included.
		int numberOfblock = 6;
		World world = null;
		if(worldIndex < 0)
		{
			world = Tutorials;
		}
		else
		{
			world = Worlds[worldIndex];
		}
		while(list.Count < numberOfblock)
		{
			// Outside jetpack mode, a full world gets its end piece, and generation moves to the
			// next world, wrapping to 0.
			if(!isJetpackMode && currentBlockCount >= world.WorldLength)
			{
				int nextWorldIndex = worldIndex + 1;
				List<GameObject> lsEndBlock = new List<GameObject>();
				if(nextWorldIndex > Worlds.Length - 1)
					nextWorldIndex = 0;
				// UpDown 1 or 2 toggles the height, so placing a piece with the other nonzero code
				// brings the track back to level before a fixed-height world. Only the first such
				// piece is used; if none exists, none is added.
				if(Worlds[nextWorldIndex].FixedHeight && currentHeight != 0)
				{
					for(int i = 0; i < world.Obstacles.Length;i++)
					{
						BlockInfo info = world.Obstacles[i].GetComponent<BlockInfo>();
						if(info.UpDown != currentHeight && info.UpDown != 0)
						{
							lsEndBlock.Add(world.Obstacles[i]);
							Generate(lsEndBlock,world,0,false);
							break;
						}
					}
					lsEndBlock.Clear();
				}
				
				lsEndBlock.Add(world.EndWorld);
				Generate(lsEndBlock,world,0,false);
				worldIndex ++;
				if(worldIndex > Worlds.Length - 1)
				{
					worldIndex = 0;
				}
				currentBlockCount = 0;
				InitBlockType();
			}
			List<GameObject> lsRandom = new List<GameObject>();
			if(isJetpackMode)
			{
				// Draws from the player's world jetpack set. Because the flag is cleared before
				// Generate, the piece chosen on the final pass is placed with spacers and counted
				// as a block.
				lsRandom = new List<GameObject>(Worlds[currentPlayerWorldIndex].ObstaclesJetPack);
				countJetPackWorldBlock ++;
				if(countJetPackWorldBlock >= jetPackBlockCount)
				{
					countJetPackWorldBlock = 0;
					isJetpackMode = false;
					InitBlockType();
				}
			}
			else
			{
				if(worldIndex < 0)
				{
					world = Tutorials;
				}
				else{
					world = Worlds[worldIndex];
				}
				// The first block of a world is preceded by its StartWorld piece.
				if(currentBlockCount == 0)
				{
					List<GameObject> lsStartBlock = new List<GameObject>();
					lsStartBlock.Add(world.StartWorld);
					if(worldIndex >= 0)
					{
						if(Worlds[worldIndex].CurveTarget.magnitude < 1)
						{
							GetComponent<curverSetter>().SetTarget(Worlds[worldIndex].CurveTarget);
						}
						else
						{
							GetComponent<curverSetter>().SetInitTargetIfCanChange(Worlds[worldIndex].CurveTarget);
						}
					}
					Generate(lsStartBlock,world,0,false);
				}
				// When the heading is turned, only straight pieces and pieces turning back are
				// offered: at Direction -90, straight plus right pieces.
				if(Direction == 0)
				{
					lsRandom = new List<GameObject>(world.Obstacles);
				}
				else if(Direction < 0)
				{
					lsRandom = new List<GameObject>(listStraight); lsRandom.AddRange(listRight);
				}
				else if(Direction > 0)
				{
					lsRandom = new List<GameObject>(listStraight); lsRandom.AddRange(listLeft);
				}
				// While the track is off level, pieces whose UpDown equals currentHeight are
				// excluded; i-- stops the scan from skipping the element that shifts into the
				// removed slot.
				if(currentHeight != 0)
				{
					for(int i = 0 ;i < lsRandom.Count;i++)
					{
						BlockInfo info = lsRandom[i].GetComponent<BlockInfo>();
						if(info.UpDown == currentHeight)
						{
							lsRandom.RemoveAt(i);
							i--;
						}
					}
				}
			}
			// The int overload excludes the upper bound, so index falls in 0..Count-1.
			int index = UnityEngine.Random.Range(0,lsRandom.Count);
			if(worldIndex < 0)
			{
				// The tutorial places all its Obstacles in order, unfiltered. Start sets WorldLength
				// to Obstacles.Length, which keeps the index in range.
				lsRandom = new List<GameObject>(Tutorials.Obstacles);
				index = currentBlockCount;
			}
			Generate(lsRandom,world,index);
			if(!isJetpackMode)
			{
				currentBlockCount ++;
				// Only pieces placed on this path are recorded as blocks; spacers and start and
				// end pieces are not.
				listBlock.Add(list[list.Count - 1]);
			}
		}
	}
	
	void Generate(List<GameObject> lsRandom , World world ,int index , bool addSpace = true)
	{
		GameObject g;
		if(!isJetpackMode && addSpace)
		{
			// Beyond a distance of 1000, each block gets two spacer pieces in front of it instead
			// of one.
			int spaceCount = GameUI.distance > 1000 ? 2 : 1;
			for(int i = 0;i<spaceCount ;i++)
			{
				// Spawned out of the way, then moved into place by SetObjectToWorld.
				g = Instantiate(world.SpaceObject,100*Vector3.up,Quaternion.identity) as GameObject;
				SetObjectToWorld(g);
			}
		}
		g = Instantiate(lsRandom[index],100*Vector3.up,Quaternion.identity) as GameObject;
		SetObjectToWorld(g);
		if(!isTutorial)
			GeneratePowerUp(g);
	}
	
	void GeneratePowerUp(GameObject g)
	{
		if(Worlds[worldIndex].EnableItem && !isJetpackMode)
		{
			// Counts each Generate call, including start and end pieces. With
			// timeToGeneratePowerup 20, every twentieth such piece gets a power-up.
			timeCountPowerUp ++;
			if(timeCountPowerUp >= timeToGeneratePowerup)
			{
				timeCountPowerUp = 0;
				int index = UnityEngine.Random.Range(0,PowerUps.Length);
				BlockInfo info = g.GetComponent<BlockInfo>();
				// SetObjectToWorld has already added info.Direction, so subtracting it gives the
				// heading at the piece's start. The power-up is parented to StartObject, so it is
				// destroyed with the piece.
				Vector3 direction = Quaternion.Euler(0,Direction - info.Direction,0) * Vector3.forward;
				g = Instantiate(PowerUps[index] , info.StartObject.transform.position + Vector3.up + direction + Worlds[worldIndex].PowerUpDistance*Vector3.Cross(direction,Vector3.up) , Quaternion.identity) as GameObject;
				g.transform.forward = direction;
				g.transform.parent = info.StartObject.transform;
			}
		}
	}
	void SetObjectToWorld(GameObject g)
	{
		list.Add(g);
		Vector3 dir = Quaternion.Euler(0,Direction,0) * Vector3.forward;
		g.transform.forward = dir;
		BlockInfo info = g.GetComponent<BlockInfo>();
		
		// Entering a step records its code, and the next step piece returns the height to 0.
		if(info.UpDown == 1 || info.UpDown == 2)
		{
			if(currentHeight == 0)
				currentHeight = info.UpDown;
			else
				currentHeight = 0;
		}
		// Moves the piece so its StartObject lands on EndBlockPos, keeping the root-to-StartObject
		// offset.
		Vector3 pos = EndBlockPos + g.transform.position - info.StartObject.transform.position;
		g.transform.position = pos;
		worldsObstacles.Add(g.GetInstanceID(),worldIndex);
		Direction += info.Direction;
		// Pulls Direction back into -360..360: 450 becomes 90.
		if(Mathf.Abs(Direction) > 360)
			Direction -= Mathf.Sign(Direction)*360;
		// The next piece attaches at this piece's EndObject.
		EndBlockPos = info.EndObject.transform.position;
	}
}
