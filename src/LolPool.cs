/*
 * Keeps a reusable set of inactive copies of a template object, parented under the pool. GetObj
 * hands out the first free copy or grows the set by one, and ReleaseObj deactivates a copy and
 * marks it free. Reset, run from Start, rebuilds the set at defaultAmount copies. StayAlive lets
 * the set outlive scene loads, Vanish destroys it, and ReleaseAll frees every copy unless
 * resistReleaseAll is set.
 */
using UnityEngine;

public class LolPool : MonoBehaviour
{

    public GameObject mObjectTemplate;
    public int defaultAmount = 10;
	
	[HideInInspector]
	public bool resistReleaseAll;
    private struct PoolObject
    {
        public GameObject obj;
        public bool available;
    }

    private PoolObject[] poolObjects;
	private bool stayAlive;
	
	/// <summary>
	/// May run before Start's Reset has built the set; the stayAlive flag makes Reset treat the
	/// copies it creates later the same way.
	/// </summary>
	public void StayAlive()
	{
		stayAlive = true;
		DontDestroyOnLoad(gameObject);
		if(poolObjects != null)
		{
			for(int i = 0; i < poolObjects.Length; i++)
			{
				if(poolObjects[i].obj != null)
				{
					DontDestroyOnLoad(poolObjects[i].obj);
				}
			}
		}
	}
	
	public void Vanish()
	{
		if(poolObjects != null)
		{
			for(int i = 0; i < poolObjects.Length; i++)
			{
				if(poolObjects[i].obj != null)
				{
					Destroy(poolObjects[i].obj);
				}
			}
		}
		Destroy(gameObject);
	}

    void Start()
    {
        Reset();
    }

    /// <summary>
    /// Destroys any existing copies first, so calling it again also discards objects currently
    /// handed out.
    /// </summary>
    public void Reset()
    {
		if(poolObjects != null)
		{
			for(int i = 0; i < poolObjects.Length; i++)
			{
				if(poolObjects[i].obj != null)
				{
					Destroy(poolObjects[i].obj);
				}
			}
		}
		
        poolObjects = new PoolObject[defaultAmount];
        for (int i = 0; i < defaultAmount; i++)
        {
			poolObjects[i] = new PoolObject();
            poolObjects[i].available = true;
            poolObjects[i].obj = Instantiate(mObjectTemplate, Vector3.zero, Quaternion.identity) as GameObject;
            poolObjects[i].obj.SetActive(false);
            poolObjects[i].obj.transform.parent = transform;
			if(stayAlive)
			{
				DontDestroyOnLoad(poolObjects[i].obj);
			}

        }
    }

    /// <summary>
    /// Copies are returned inactive; callers activate them.
    /// </summary>
    public GameObject GetObj()
    {
        for (int i = 0; i < poolObjects.Length; i++)
        {
            if (poolObjects[i].available)
            {
                poolObjects[i].available = false;
                return poolObjects[i].obj;
            }
        }
        PoolObject po = new PoolObject();
        po.available = false;
        po.obj = Instantiate(mObjectTemplate, Vector3.zero, Quaternion.identity) as GameObject;
        po.obj.SetActive(false);
        po.obj.transform.parent = transform;
		if(stayAlive)
		{
			DontDestroyOnLoad(po.obj);
		}
        ArrayHelper.AddObjectToArray(po, poolObjects, out poolObjects);
        return po.obj;
    }

    public void ReleaseObj(GameObject obj)
    {
		bool clean = false;
        for (int i = 0; i < poolObjects.Length; i++)
        {
            if (poolObjects[i].obj == obj)
            {
                poolObjects[i].obj.SetActive(false);
                poolObjects[i].available = true;
                // Copies beyond defaultAmount are destroyed on release instead of kept, so the set
                // shrinks back; e.g. with defaultAmount 10 and 11 copies, a released copy is
                // destroyed and the count returns to 10.
                if (poolObjects.Length > defaultAmount)
                {
                    Destroy(poolObjects[i].obj);
                    ArrayHelper.RemoveIndexFromArray(i, poolObjects, out poolObjects);
					clean = true;
                }
                return;
            }
        }
		
		if(clean)
			CleanUp();
    }
    
    void CleanUp()
    {
        int i = 0;
        while (i < poolObjects.Length)
        {
            if(!poolObjects[i].available)
            {
                Destroy(poolObjects[i].obj);
                ArrayHelper.RemoveIndexFromArray(i, poolObjects, out poolObjects);
            }
			else
			{
				i++;
			}
        }
    }

    public void ReleaseAll()
    {
		if(!resistReleaseAll)
		{
	        for (int i = 0; i < poolObjects.Length; i++)
	        {
	            poolObjects[i].obj.SetActive(false);
	            poolObjects[i].available = true;
	        }
		}
    }
}
