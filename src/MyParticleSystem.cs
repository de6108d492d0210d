/*
 * Keeps up to maxParticle particles taken from a PoolObject. Particles share one pooled material
 * per color through batchMaterials. FixedUpdate steps each particle, returns dead or fallen ones
 * to the pool, and hands every batched material back before clearing the map. The next AddParticle
 * for a color therefore fetches a pooled material again.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class MyParticleSystem : MonoBehaviour
{

	public GameObject particlePrefab;
	public Material shareMaterialPrefab;
	private PoolObject poolParticle;
	private PoolMateialObject poolMaterial;

	public static float spawnPeriod = 0.001f;
	public static int maxParticle = 70;

	public Color startColor = new Color (212f / 255f, 180f / 255f, 145f / 255f, 255f / 255f);
	private ArrayList particles = new ArrayList ();

	private static int uniqueID = 0;
	public Dictionary<Color, Material> batchMaterials = new Dictionary<Color, Material> ();

	void Awake ()
	{
		poolParticle = gameObject.AddComponent<PoolObject> ();
		poolParticle.prefab = particlePrefab;
		poolParticle.poolSize = 100;
		poolParticle.FillPool (maxParticle, gameObject.transform);
		poolMaterial = gameObject.AddComponent<PoolMateialObject> ();
		poolMaterial.prefab = shareMaterialPrefab;
		poolMaterial.poolSize = maxParticle;
		poolMaterial.FillPool (poolMaterial.poolSize);
	}

	public void AddParticle (ref Vector3 origin, ref Vector2 force, bool isRndShift = true)
	{
		AddParticle (ref origin, ref force, ref startColor, Particle.startScaleDefault, isRndShift);
	}

	public void AddParticle (ref Vector3 origin, ref Vector2 force, ref Color color, float startScale, bool isRndShift = true)
	{
		// When full, the oldest particle at index 0 is restarted and moved to the end, which keeps
		// the list in age order.
		if (particles.Count >= maxParticle) {
			// reuse
			Particle p = (Particle)particles [0];
			particles.RemoveAt (0);

			Material m = GetPoolMaterial (ref color);
			p.ReShoot (ref origin, ref force, ref color, startScale, isRndShift, m);
			particles.Add (p);
		} else {
			// maked
			GameObject go = poolParticle.GetObjectPoolOnly (origin, Quaternion.identity);
			// If the pool gives no object, the particle is dropped.
			if (go == null) {
				return;
			}
			Material m = GetPoolMaterial (ref color);
			Particle p = go.GetComponent<Particle> ();
			p.Shoot (ref origin, ref force, ref color, startScale, m, isRndShift);

			particles.Add (p);

			go.transform.SetParent (gameObject.transform);
			go.name = "Particle" + uniqueID++;
		}
	}

	Material GetPoolMaterial (ref Color color)
	{
		Material m = null;
		// TryGetValue - faster than ContainsKey
		if (batchMaterials.TryGetValue (color, out m)) {
		} else {
			// miss
			m = poolMaterial.GetObject ();
			// The first request for a color in a tick takes a pooled material and maps it to that
			// color.
			batchMaterials.Add (color, m);
		}
		return m;
	}

	void FixedUpdate ()
	{
		// The loop runs backwards so RemoveAt does not skip the next particle.
		for (int i = particles.Count - 1; i >= 0; i--) {
			Particle p = (Particle)particles [i];
			if (Particle.isBorderExist) {
				p.updateBorderParticle ();
			} else {
				p.updateParticle ();
			}

			// A particle is also removed once it falls below -fieldSize.y.
			if (p.isDead () || p.tmpPosition.y < -ObjPhysics.fieldSize.y) {
				particles.RemoveAt (i);
				poolParticle.AddToPool (p.gameObject);
			}
		}
		foreach (KeyValuePair<Color, Material> entry in batchMaterials) {
			poolMaterial.AddToPool (entry.Value);
		}
		batchMaterials.Clear ();
	}
}
