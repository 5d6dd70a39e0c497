using Mirror;
using System.Collections;
using System.Runtime.CompilerServices;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Singleton that keeps per-tag pools of inactive objects and grows a pool when no inactive object
/// is left.
/// </summary>
public class PoolManager : MonoBehaviour
{
    // --------------------------------- V A R I A B L E S -----------------------------------

    public static PoolManager _current;
    public Transform containerParent;
    public GameObject _emptyContainerFab;

    // --- Public Values
    public List<ObjectPool> objectPools;

    // --- Private Values
    public ObjectPool requestedObjectPool;

    //-------------------------------------------------------------------------------
    //---------------------------------- L O A D E R --------------------------------
    //-------------------------------------------------------------------------------
    //  ---------- get singleton instance
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Awake()
    {
        _current = this;
    }

    //  ---------- connect to instance scripts and assign persistence
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Start()
    {
        // Kept across scene loads, like the other managers; its pools are made here.
        DontDestroyOnLoad(gameObject);
        Initialize_PoolManager();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Update()
    {
        float _multiplier = 0;

        // Every pool's timer advances each frame, but growth is only added while CurrentListSize
        // stays under 10.
        for (int i = 0; i < objectPools.Count; i++)
        {
            objectPools[i].lf_SetRegenetationTime += Time.deltaTime;

            if (objectPools[i].CurrentListSize < 10)
            {
                if (objectPools[i].lf_SetRegenetationTime >= 1.5f)
                {
                    // 5% increment 
                    _multiplier = objectPools[i].AmountToPool * 0.05f;
                    // make sure value is at least plus 1
                    if (_multiplier < 1)
                        objectPools[i].lf_SetRegeneration += 1;
                    else
                        objectPools[i].lf_SetRegeneration += (int)_multiplier;

                    // Reset only after an increment, so time keeps building up while the pool is
                    // at size 10 or more.
                    objectPools[i].lf_SetRegenetationTime = 0;
                }
            }
        }
    }

    //-------------------------------------------------------------------------------
    //----------------------------- I N I T I A L I Z E ----------------------------
    //-------------------------------------------------------------------------------
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Initialize_PoolManager()
    {
        //___ checks if any pools exist
        if (objectPools.Count == 0)
            Debug.LogError("No OBJECT POOLS exist!");


        //___initialize each pool setting!
        foreach (var pool in objectPools)
        {
            //___create container and set transform parent
            var poolEmptyHolder = Instantiate(_emptyContainerFab, transform.position, Quaternion.identity) as GameObject;
            poolEmptyHolder.name = pool.Container;
            // The container must be assigned before GenerateObjects, which parents each new object
            // to it.
            pool.SetSpawnObjsContainer = poolEmptyHolder.transform;
            // worldPositionStays is true, so the container keeps the manager's world position
            // under its new parent.
            poolEmptyHolder.transform.SetParent(containerParent, true);

            //___generates objects and children them to containers
            var _newlyCreatedObjects = GenerateObjects(pool.AmountToPool, pool);
            pool.CurrentObjectList.AddRange(_newlyCreatedObjects);

            foreach (var _gameObj in _newlyCreatedObjects)
            {
                _gameObj.SetActive(false);
            }
        }
    }

    //-------------------------------------------------------------------------------
    //--------------------------- M A N A G E M E N T ---------------------------
    //-------------------------------------------------------------------------------
    [MethodImpl(MethodImplOptions.NoInlining)]
    public List<GameObject> GenerateObjects(int numOfObjects, ObjectPool objPool)
    {
        // ----- start off with a basic numOfObjects that you're going to create later on, then add more if needed...
        List<GameObject> currentlyPooledObjects = new List<GameObject>();

        for (int i = 0; i < numOfObjects; i++)
        {
            GameObject obj = Instantiate(objPool.FabObject) as GameObject;
            obj.transform.SetParent(objPool.SpawnObjsContainer, true);
            obj.SetActive(false);
            currentlyPooledObjects.Add(obj);
        }

        // Records the size of this batch only; callers that extend a list set lf_CurrentSize to
        // the full count afterwards.
        objPool.lf_CurrentSize = currentlyPooledObjects.Count;
        return currentlyPooledObjects;
    }

    /// <summary>
    /// Activates an inactive object from the pool matching _tag (growing that pool when it has none)
    /// and disables it again after _time.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
	public GameObject GenerateObject(GameObject _requestedObject, string _tag, float _time) 
	{
        // ____finds matching pool
        for (int i = 0; i < objectPools.Count; i++)    {
            // No break, so with duplicate tags the last match wins; with no match, the pool from
            // the previous request is reused.
            if (objectPools[i].Tag == _tag)
                requestedObjectPool = objectPools[i];
        }

        // ____checks from first list index for inactive objs / countering objs created but failure to reset there inactive status 
        for (int i = 0; i < requestedObjectPool.CurrentObjectList.Count; i++)
        {
            if (requestedObjectPool.CurrentObjectList[0].activeInHierarchy == false)
            {
                GameObject _availObj = requestedObjectPool.CurrentObjectList[0];

                // ____send to bottom of list and activate obj
                requestedObjectPool.CurrentObjectList.Remove(_availObj);

                // ____pool still empty
                if (_availObj == null)
                    return null;
                
                // ____ add to bottom of list after removed from check
                requestedObjectPool.CurrentObjectList.Add(_availObj);

                // ____activate it with its disable timer, as a newly made one
                _availObj.SetActive(true);
                StartCoroutine(DisableObject_Timer(_availObj, _time));
                return _availObj;
            }
            
            GameObject _skippedObj = requestedObjectPool.CurrentObjectList[0];
            requestedObjectPool.CurrentObjectList.Remove(_skippedObj);
            requestedObjectPool.CurrentObjectList.Add(_skippedObj); // send invalid obj to bottom
        }

        // ____expands the pool by more lists if there was no inactive obj found
        int expandPoolRate = requestedObjectPool.lf_SetRegeneration + requestedObjectPool.AmountToPool;
        List<GameObject> newlyCreatedObj = GenerateObjects(expandPoolRate, requestedObjectPool);
        requestedObjectPool.CurrentObjectList.AddRange(newlyCreatedObj);
        
        // ____ give list new adjusted CurrentSize value
        requestedObjectPool.lf_CurrentSize = requestedObjectPool.CurrentObjectList.Count;
        
        // ____assigns position of list with preferred obj to active 
        int firstPos;
        // Points at the first new object, e.g. 30 existing plus 23 new gives index 30; the clamp
        // below only matters when expandPoolRate is 0 or less.
        firstPos = requestedObjectPool.CurrentObjectList.Count - expandPoolRate;
        if (firstPos >= requestedObjectPool.CurrentObjectList.Count)
            firstPos = requestedObjectPool.CurrentObjectList.Count - 1;
        GameObject _availableObj = requestedObjectPool.CurrentObjectList[firstPos];

        // ____send to bottom of list and activate obj
        requestedObjectPool.CurrentObjectList.Remove(_availableObj);
        // The chosen object is activated only after it is moved to the end, so the next scan
        // starts at the older entries.
        _availableObj.SetActive(true);

        // ____ add to bottom of list after removed from check
        requestedObjectPool.CurrentObjectList.Add(_availableObj);

        // ____disable timer
        StartCoroutine(DisableObject_Timer(_availableObj, _time));

        return _availableObj;
	}
	
	// ---------------------------------- coroutines
    [MethodImpl(MethodImplOptions.NoInlining)]
    public IEnumerator DisableObject_Timer(GameObject _obj, float _timer)
    {
        yield return new WaitForSeconds(_timer);
        _obj.SetActive(false);
    }

    // ------ workers

    // _______allow for objs to setsAsFirst as to not get disabled automatically at the bottom of the list
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Init_ReturnObjectToContainer(GameObject _obj)
    {
        // ____ moves object to top of the active pool to allow for persistence of the object
        _obj.transform.SetAsFirstSibling();
    }
}
