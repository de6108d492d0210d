/*
 * Recycles GameObject copies of one prefab, storing them inactive and handing out the oldest
 * first, moved to the requested position and rotation and reactivated. When the list is empty,
 * GetObject creates a new instance and GetObjectPoolOnly returns null. Objects added while the
 * pool already holds poolSize entries are destroyed rather than kept. Every handed-out object that
 * has a PrefabRef is pointed at this pool's prefab.
 */
using System.Collections.Generic;
using UnityEngine;

public class PoolObject : MonoBehaviour
{
    public GameObject prefab;
    private List<GameObject> pool;
    public int poolSize = 100;

    private float defaultSize;
    private bool isDefSizeSet;

    public PoolObject() {
        int size = 0;
        this.pool = new List<GameObject>();
        for (int i = 0; i < size; i++) {
            GameObject o = GameObject.Instantiate(prefab);
            this.AddToPool(o);
        }
    }

    public GameObject GetObject(Vector3 pos, Quaternion quaterion)
    {
        if(pool.Count > 0)
        {
            GameObject pooled = pool[0];
            pool.RemoveAt(0);
            FixBeforeGet(pooled, pos, quaterion);
            PrefabRef prefabRef = pooled.GetComponent<PrefabRef>();
            if(prefabRef != null)
            {
                prefabRef.prefab = prefab;
            }
            return pooled;
        }
        GameObject created = GameObject.Instantiate(prefab, pos, quaterion);
        PrefabRef prefabRef2 = created.GetComponent<PrefabRef>();
        if (prefabRef2 != null)
        {
            prefabRef2.prefab = prefab;
        }
        return created;
    }
    public GameObject GetObjectPoolOnly(Vector3 pos, Quaternion quaterion)
    {
        if (pool.Count > 0)
        {
            GameObject pooled = pool[0];
            pool.RemoveAt(0);
            FixBeforeGet(pooled, pos, quaterion);
            PrefabRef prefabRef = pooled.GetComponent<PrefabRef>();
            if (prefabRef != null)
            {
                prefabRef.prefab = prefab;
            }
            return pooled;
        }
        return null;
    }

    public float GetDefaultSize() {
        if (!isDefSizeSet)
        {
            // Measures the prefab's Renderer bounds width on the first call and caches it; the
            // flag stops later calls from reading the prefab again.
            defaultSize = prefab.GetComponent<Renderer>().bounds.size.x;
            isDefSizeSet = true;
        }
        return defaultSize;
    }

    public void FillPool(int size, Transform parent) {
        for(int i = 0; i < size; i++) {
            GameObject o = GameObject.Instantiate(prefab);
            o.transform.SetParent(parent);
            AddToPool(o);
        }
    }

    public void AddToPool(GameObject obj) {
        // With poolSize 100 and 100 objects stored, the next object added is destroyed instead of
        // kept.
        if (pool.Count >= poolSize)
            Destroy(obj);
        else
        {
            obj.SetActive(false);
            pool.Add(obj);
        }
    }

    public void ClearPool() {
        foreach (GameObject item in pool) {
            Destroy(item);
        }

        pool.Clear();
    }

    private void FixBeforeGet(GameObject obj, Vector3 pos, Quaternion quaterion) {
        Transform trans = obj.transform;
        // Detaches the object from the parent given to FillPool before placing it; activation
        // comes last so it appears already at its new position and rotation.
        trans.SetParent(null);
        trans.position = pos;
        trans.rotation = quaterion;
        obj.SetActive(true);
    }
}
