/*
 * Keeps pre-made, inactive copies of each listed prefab and lends them out by prefab name instead
 * of instantiating at run time. Each pool is a dictionary of copies keyed by instance ID, plus a
 * PoolInfo that holds a cursor over those keys. GetObject activates the copy at the cursor and
 * moves the cursor on to the next free copy. FreeObject deactivates a copy, puts it back under the
 * pool and points the cursor at it. A pool with every copy in use is flagged saturated and returns
 * null until a copy is freed.
 */
using System.Collections.Generic;
using UnityEngine;

public class PrefabPool : MonoBehaviour
{

	#region Custom Types
	#region Prefab Spawner Info
	[System.Serializable]
	public class PrefabSpawnerInfo
	{
		public GameObject sourcePrefab;
		public int poolSize = 8;
		public bool ignoreIfLowMemDevice;
	}
	#endregion

	#region Individual Pool Item Info
	private class PooledObjectInfo
	{
		public bool inUse;
		public GameObject objectReference;

		public PooledObjectInfo(GameObject objRef)
		{
			objectReference = objRef;
		}
	}
	#endregion

	#region Pool Wrapper Info
	private class PoolInfo
	{
		#region Constructor
		/// <summary>
		/// Copies the keys into an array so the cursor can walk them by position, with indexList
		/// mapping each key back to its position. It reads the static Instance, so it can only run
		/// after Awake has set it.
		/// </summary>
		public PoolInfo(Dictionary<int, PooledObjectInfo> objectPool, string name, bool ignoreOnLowMem)
		{
			poolName = name;

			List<int> kList = new List<int>();
			indexList = new Dictionary<int, int>();
			_ignoreOnLowMem = ignoreOnLowMem;
			
			int currIndex = 0;
			var ignoreFlagAndLowMemDev = ignoreOnLowMem && Instance.IsLowMemDevice();

			if (!ignoreFlagAndLowMemDev)
			foreach (KeyValuePair<int, PooledObjectInfo> pair in objectPool)
			{
				indexList[pair.Key] = currIndex;
				kList.Add(pair.Key);
				currIndex++;
			}
			keyList = kList.ToArray();
		}
		#endregion

		#region Index List Management
		public bool IsSaturated
		{
			get { return _saturatedList; }
		}

		public bool IgnoredOnLowMemDevice
		{
			get { return _ignoreOnLowMem; }
		}

		public int GetFreeKey()
		{
			return keyList[lastFreeIndex];
		}

		/// <summary>
		/// Makes the copy that was just freed the next one handed out, and clears the saturated
		/// flag because at least one copy is now free.
		/// </summary>
		public void SetFreeKey(int freeKey)
		{
			lastFreeIndex = indexList[freeKey];
			_saturatedList = false;
		}

		/// <summary>
		/// Walks the keys in a circle from the slot after the cursor and stops at the first free
		/// copy. Example with three keys and the cursor at 0: it tests 1, then 2, then wraps to 0.
		/// Getting back to the cursor sets the saturated flag and returns false.
		/// </summary>
		public bool FindNextFreeIndex(Dictionary<int, PooledObjectInfo> pinfo)
		{			
			if (_saturatedList) return false;			

			int testIndex = lastFreeIndex;
			while(true)
			{
				testIndex++;
				if (testIndex > keyList.Length-1) testIndex = 0;
							
				if (lastFreeIndex == testIndex)
				{
					_saturatedList = true;
					return false;
				}

				if (pinfo[keyList[testIndex]].inUse == false)
				{
					lastFreeIndex = testIndex;
					return true;
				}
			}
		}
		#endregion

		private int lastFreeIndex;
		private int[] keyList;
		private Dictionary<int, int> indexList;
		private string poolName;
		private bool _saturatedList;
		private bool _ignoreOnLowMem;
	}
	#endregion


	#endregion

	public PrefabSpawnerInfo[] prefabList;
	public static PrefabPool Instance;
	public bool initOnAwake = true;

	private Dictionary<string, Dictionary<int, PooledObjectInfo>> _objectPools;
	private Dictionary<string, PoolInfo> _poolInfo;


	void Awake()
	{
		Instance = this;
		if (initOnAwake)
			Initialise();
	}

	public void Initialise()
	{
		int num = prefabList.Length;
		_objectPools = new Dictionary<string, Dictionary<int, PooledObjectInfo>>();
		_poolInfo = new Dictionary<string, PoolInfo>();

		for(int i=0; i<num; i++)
		{
			_objectPools[prefabList[i].sourcePrefab.name] = CreatePool( prefabList[i] );
			_poolInfo[prefabList[i].sourcePrefab.name] = new PoolInfo(_objectPools[prefabList[i].sourcePrefab.name], prefabList[i].sourcePrefab.name, prefabList[i].ignoreIfLowMemDevice);
		}		
	}

	public GameObject GetObject(string poolName, Vector3 position, Quaternion rotation)
	{
		if (_poolInfo.ContainsKey(poolName) == false)
		{
			Debug.LogError("Unknown Pool Name: "+poolName);
			return null;
		}

		var pInfo = _poolInfo[poolName];
		if (pInfo.IsSaturated) return null;
		bool flag = pInfo.IgnoredOnLowMemDevice && IsLowMemDevice();
		if (flag) return null;

		int freeKey = pInfo.GetFreeKey();
		if (!_objectPools[poolName].ContainsKey(freeKey))
		{
			Debug.Log("Couldn't Find Object with ID: "+freeKey+" in pool "+poolName);
			return null;
		}

		var pInfoWrapper = _objectPools[poolName][freeKey];
		if (pInfoWrapper.inUse)
		{
			bool freeIndexFound = pInfo.FindNextFreeIndex(_objectPools[poolName]);
			if (freeIndexFound == false)
			{
				Debug.LogWarning("Could not find a free object for requested pool: "+poolName);
				return null;
			}
			freeKey = pInfo.GetFreeKey();
			pInfoWrapper = _objectPools[poolName][freeKey];
		}

		_objectPools[poolName][freeKey].inUse = true;
		// Moves the cursor on now so the next call starts on a free copy, or flags the pool
		// saturated if none is left.
		pInfo.FindNextFreeIndex(_objectPools[poolName]);
		
		pInfoWrapper.objectReference.transform.parent = null;
		pInfoWrapper.objectReference.transform.position = position;
		pInfoWrapper.objectReference.transform.rotation = rotation;
		pInfoWrapper.objectReference.SetActive(true);

		return pInfoWrapper.objectReference;
	}

	/// <summary>
	/// The object must be a copy from this pool that still has its prefab name, because both the
	/// name and the instance ID are used as dictionary keys here.
	/// </summary>
	public void FreeObject(GameObject sourceObject)
	{		
		_objectPools[sourceObject.name][sourceObject.GetInstanceID()].inUse = false;
		
		var go = _objectPools[sourceObject.name][sourceObject.GetInstanceID()].objectReference;		
		go.SetActive(false);
		go.transform.parent = transform;

		var pInfo = _poolInfo[sourceObject.name];
		pInfo.SetFreeKey(sourceObject.GetInstanceID());
	}

	/// <summary>
	/// Each copy takes the prefab's name so FreeObject can find its pool from the object alone.
	/// </summary>
	Dictionary<int, PooledObjectInfo> CreatePool(PrefabSpawnerInfo info)
	{
		Dictionary<int, PooledObjectInfo> objPool = new Dictionary<int, PooledObjectInfo>();

		bool skipCreation = info.ignoreIfLowMemDevice && IsLowMemDevice();
		if (!skipCreation)
		{
			for(int i=0; i<info.poolSize; i++)
			{
				GameObject go = Instantiate(info.sourcePrefab) as GameObject;			
				go.name = info.sourcePrefab.name;
				go.SetActive(false);
				go.transform.parent = transform;

				PooledObjectInfo objInfo = new PooledObjectInfo(go);
				objPool[go.GetInstanceID()] = objInfo;
			}
		}
		
		return objPool;
	}

	/// <summary>
	/// Always returns false here, so the low-memory skips in this class never apply.
	/// </summary>
	public bool IsLowMemDevice()
	{
		return false;
	}
}
