/*
 * Keeps a reusable set of copies of one prefab. The copies are created inactive under the canvas
 * at Start, and the pool is reached through the static current instance set in Awake.
 */
using System.Collections.Generic;
using UnityEngine;

public class NewObjectPoolingScript : MonoBehaviour
{
	public static NewObjectPoolingScript current;
	public GameObject pooledObject;
	public int pooledAmount = 20;
	public bool willGrow;
	public GameObject canvas;
	private List<GameObject> pooledObjects;

	private void Awake()
	{
		current = this;
	}
	
	void Start() {
		pooledObjects = new List<GameObject>();
		for (int i = 0; i < pooledAmount; i++) {
			GameObject obj = Instantiate(pooledObject);

			obj.transform.parent = canvas.transform;
			obj.SetActive(false);
			pooledObjects.Add(obj);
		}
	}

	/// <summary>
	/// Returns the first inactive copy. When none is free, it adds a new one only if willGrow is
	/// set, and otherwise returns null.
	/// </summary>
	public GameObject GetPooledObject()
	{
		for (int i = 0; i < pooledObjects.Count; i++) {
			if (!pooledObjects[i].activeInHierarchy) {
				return pooledObjects[i];
			}
		}

		if (willGrow) {
			GameObject obj = Instantiate(pooledObject);
			pooledObjects.Add(obj);
			return obj;
		}

		return null;
	}
}
