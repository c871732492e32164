/*
 * Keeps reusable scene objects grouped by integer id, each tracked through its Employment
 * component, whose free flag is cleared when the object is enabled and set when it is disabled.
 * CreateElement does one of two things: it reuses a free object of the requested id, or it
 * instantiates the prefab and adds it to the matching group, making that group if none is found.
 * It stores the result in the shared Bar field and activates it. The CreateBar and GetPoolElement
 * overloads then position Bar or return it, and subclasses read Bar right after. Destroying an
 * object only deactivates it, which frees it for the next request.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

//the base script for creation of pools
public class BarPool : MonoBehaviour
{
	/// <summary>
	/// Holds the object from the latest CreateElement call. The ChangeBar overloads and the
	/// subclasses' ShowInfoPanel methods act on it, so they must run after a create call and before
	/// the next one.
	/// </summary>
	protected GameObject Bar;
	public Transform place;
	/// <summary>
	/// Objects already listed in objectPools with free set start inactive, so they look the same as
	/// objects returned to the pool.
	/// </summary>
	protected void Awake()
	{
		//deactivate the objects
		for (int j = 0; j < objectPools.Count; j++)
		{
			for (int i = 0; i < objectPools[j].BarObject.Count; i++)
			{
				if (objectPools[j].BarObject[i].free)
				{
					objectPools[j].BarObject[i].gameObject.SetActive(false);	
				}
			}
		}
	}

	[System.Serializable]
	public class ObjectPool
	{
		public int id;
		/// <summary>
		/// Each entry's free flag decides whether FreeObject may hand it out again.
		/// </summary>
		public List<Employment> BarObject = new List<Employment>();
	}
	public List<ObjectPool> objectPools = new List<ObjectPool>();
	/// <summary>
	/// With a missing prefab this only logs an error and leaves Bar unchanged, so callers that go
	/// on to use Bar act on the previous object.
	/// </summary>
	protected void CreateElement(GameObject Prefab, int id)
	{
		if (Prefab) 
		{
			//if there are no free object it create else find free
			if (FreeObject (id) != null) 
			{
				Bar = FreeObject (id);
				// A reused object is parented under place again, in case it was moved elsewhere
				// while it was out.
				Bar.transform.SetParent (place);
			} else 
			{
				// New objects appear at this pool's own position until a ChangeBar overload moves
				// them. The prefab is expected to carry Employment, since the GetComponent result
				// is what gets added to the group.
				Bar = Instantiate (Prefab, transform.position, Quaternion.identity) as GameObject;
				Bar.transform.SetParent (place);

				// ContainID and GetObjectPool only match groups holding at least one object, so a
				// group with this id but no entries is not found, and a new group with the same id
				// is appended.
				if (ContainID (id)) 
				{
					GetObjectPool (id).BarObject.Add (Bar.GetComponent<Employment> ());
				} else 
				{
					ObjectPool newObject = new ObjectPool ();
					newObject.id = id;
					newObject.BarObject.Add (Bar.GetComponent<Employment> ());
					objectPools.Add (newObject);
				}
			}
			// Activation runs Employment.OnEnable, which clears free, so this object is not handed
			// out again until it is deactivated.
			Bar.SetActive(true);
		}
		else
		{
			Debug.LogError("Prefab is absent");
		}
	}

	public GameObject GetPoolElement(GameObject Prefab, int id)
	{
		CreateElement(Prefab, id);
		return Bar;
	}

	public GameObject GetPoolElement(GameObject Prefab)
	{
		return GetPoolElement (Prefab, 0);
	}

	public void CreateBar(GameObject Prefab)
	{
		CreateElement(Prefab, 0);
		ChangeBar ();
	}

	public void CreateBar(GameObject Prefab, Vector3 newPosition)
	{
		CreateElement(Prefab, 0);
		ChangeLocalBar (newPosition);
	}

	public void CreateBar(int id, GameObject Prefab)
	{
		CreateElement(Prefab, id);
		ChangeBar ();
	}

	public void CreateBar(int id,GameObject Prefab, Vector3 newPosition, Quaternion newRotation)
	{
		CreateElement(Prefab, id);
		ChangeBar (newPosition, newRotation);
	}

	public void CreateBar(int id, GameObject Prefab, Vector3 newPosition)
	{
		CreateElement(Prefab, id);
		ChangeBar (newPosition);
	}

	public virtual void ChangeBar()
	{ 
		//change parameters according to pool properties
	}

	public virtual void ChangeBar(Vector3 newPosition, Quaternion newRotation)
	{
		Bar.transform.position = newPosition;
		Bar.transform.rotation = newRotation;
	}

	public virtual void ChangeBar(Vector3 newPosition)
	{
		Bar.transform.position = newPosition;
	}

	public virtual void ChangeLocalBar(Vector3 newPosition)
	{
		Bar.transform.localPosition = newPosition;
	}

	/// <summary>
	/// Returns the first free object, in list order, from any group with the given id, or null when
	/// none is free.
	/// </summary>
	protected GameObject FreeObject(int id)
	{
		//Search for a free object
		for (int k = 0; k < objectPools.Count; k++)
		{
			for (int i = 0; i < objectPools[k].BarObject.Count; i++)
			{
				if (objectPools[k].id == id) 
				{
					if (objectPools[k].BarObject[i].free)
					{
						return objectPools[k].BarObject[i].gameObject;	
					}
				}
			}
		}
		return null;
	}

	/// <summary>
	/// The delayed deactivation runs as a coroutine on this pool, so it never happens if the pool's
	/// GameObject is deactivated or destroyed before the delay ends.
	/// </summary>
	public virtual void DestroyBar(GameObject go, float delay)
	{
		if (go)
		{
			StartCoroutine(DeactivateAfter(go, delay));	
		}
	}

	/// <summary>
	/// Nothing is destroyed: deactivating runs Employment.OnDisable, which sets free, so the object
	/// goes back to the pool.
	/// </summary>
	public virtual void DestroyBar(GameObject go)
	{
		if (go)
		{
			go.SetActive(false);
		}
	}

	protected virtual IEnumerator DeactivateAfter(GameObject go, float delay)
	{
		yield return new WaitForSeconds(delay);
		go.SetActive (false);
	}

	/// <summary>
	/// Deactivates every pooled object in every group, so they all become free. The lists keep
	/// their entries.
	/// </summary>
	public virtual void DestroyAllBars()
	{
		for (int k = 0; k < objectPools.Count; k++)
		{
			for (int i = 0; i < objectPools[k].BarObject.Count; i++)
			{
				DestroyBar(objectPools[k].BarObject[i].gameObject);
			}
		}
	}

	/// <summary>
	/// The inner loop means that a group with no entries never matches. The result is the first
	/// non-empty group with this id, or null.
	/// </summary>
	public ObjectPool GetObjectPool(int id)
	{
		for (int k = 0; k < objectPools.Count; k++)
		{
			for (int i = 0; i < objectPools[k].BarObject.Count; i++)
			{
				if (objectPools[k].id == id)
				{
					return objectPools[k];
				}
			}
		}
		return null;
	}

	public bool ContainID(int id)
	{
		for (int k = 0; k < objectPools.Count; k++)
		{
			for (int i = 0; i < objectPools[k].BarObject.Count; i++)
			{
				if (objectPools[k].id == id)
				{
					return true;
				}
			}
		}
		return false;
	}
}
