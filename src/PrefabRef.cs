/*
 * Records the prefab that PoolObject last handed this object out for.
 */
using UnityEngine;

public class PrefabRef : MonoBehaviour
{
    public GameObject prefab;
}
