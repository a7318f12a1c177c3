using UnityEngine;

public class LolPool : MonoBehaviour
{

    public GameObject mObjectTemplate;
    public int defaultAmount = 10;
	
	[HideInInspector]
	public bool resistReleaseAll;
    /// <summary>
    /// available is true while the object is idle in the pool.
    /// </summary>
    private struct PoolObject
    {
        public GameObject obj;
        public bool available;
    }

    private PoolObject[] cats;
	private bool stayAlive;
	
	public void StayAlive()
	{
		stayAlive = true;
		DontDestroyOnLoad(gameObject);
		if(cats != null)
		{
			for(int i = 0; i < cats.Length; i++)
			{
				if(cats[i].obj != null)
				{
					DontDestroyOnLoad(cats[i].obj);
				}
			}
		}
	}
	
	public void Vanish()
	{
		if(cats != null)
		{
			for(int i = 0; i < cats.Length; i++)
			{
				if(cats[i].obj != null)
				{
					Destroy(cats[i].obj);
				}
			}
		}
		Destroy(gameObject);
	}

    void Start()
    {
        Reset();
    }

    public void Reset()
    {
		if(cats != null)
		{
			for(int i = 0; i < cats.Length; i++)
			{
				if(cats[i].obj != null)
				{
					Destroy(cats[i].obj);
				}
			}
		}
		
        // Rebuilds the pool from scratch, destroying every earlier object, including any that are
        // checked out.
        cats = new PoolObject[defaultAmount];
        for (int i = 0; i < defaultAmount; i++)
        {
			cats[i] = new PoolObject();
            cats[i].available = true;
            cats[i].obj = Instantiate(mObjectTemplate, Vector3.zero, Quaternion.identity) as GameObject;
            cats[i].obj.SetActive(false);
            cats[i].obj.transform.parent = transform;
			if(stayAlive)
			{
				DontDestroyOnLoad(cats[i].obj);
			}

        }
    }

    public GameObject GetObj()
    {
        // Hands out the first idle object. When none is free, the pool grows by one beyond
        // defaultAmount.
        for (int i = 0; i < cats.Length; i++)
        {
            if (cats[i].available)
            {
                cats[i].available = false;
                return cats[i].obj;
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
        ArrayHelper.AddObjectToArray(po, cats, out cats);
        return po.obj;
    }

    public void ReleaseObj(GameObject cat)
    {
		bool clean = false;
        for (int i = 0; i < cats.Length; i++)
        {
            if (cats[i].obj == cat)
            {
                cats[i].obj.SetActive(false);
                cats[i].available = true;
                // Objects beyond defaultAmount are destroyed on return, shrinking the pool back to
                // its usual size.
                if (cats.Length > defaultAmount)
                {
                    Destroy(cats[i].obj);
                    ArrayHelper.RemoveIndexFromArray(i, cats, out cats);
					clean = true;
                }
                // The early return means CleanUp below is never reached from this loop.
                return;
            }
        }
		
		if(clean)
			CleanUp();
    }
    
    /// <summary>
    /// Destroys every object that is still checked out.
    /// </summary>
    void CleanUp()
    {
        int i = 0;
        while (i < cats.Length)
        {
            if(!cats[i].available)
            {
                Destroy(cats[i].obj);
                ArrayHelper.RemoveIndexFromArray(i, cats, out cats);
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
	        for (int i = 0; i < cats.Length; i++)
	        {
	            cats[i].obj.SetActive(false);
	            cats[i].available = true;
	        }
		}
    }
}
