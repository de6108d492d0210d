/*
 * Stores spare copies of a prefab material and hands out the oldest stored copy first. When the
 * list is empty, it makes a new copy instead; FillPool creates copies ahead of time, and ClearPool
 * destroys them.
 */
using System.Collections.Generic;
using UnityEngine;

public class PoolMateialObject : MonoBehaviour
{
    public Material prefab;
    private List<Material> pool;
    public int poolSize = 100;

    public PoolMateialObject() {
        int size = 0;
        this.pool = new List<Material>();
        for (int i = 0; i < size; i++) {
            Material o = GameObject.Instantiate(prefab);
            this.AddToPool(o);
        }
    }

    public Material GetObject()
    {
        if(pool.Count > 0)
        {
            Material pooled = pool[0];
            pool.RemoveAt(0);
            return pooled;
        }
        return Material.Instantiate(prefab);
    }

    public void AddToPool(Material obj) {
        pool.Add(obj);
    }


    public void FillPool(int size) {
        for(int i = 0; i < size; i++) {
            Material o = GameObject.Instantiate(prefab);
            // Appends the loop index to the copy's name, so the fourth copy of a material named
            // Glow becomes Glow3.
            o.name += i;
            AddToPool(o);
        }
    }


    public void ClearPool() {
        foreach (Material item in pool) {
            Destroy(item);
        }


        pool.Clear();
    }
}
