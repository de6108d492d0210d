/*
 * Keeps one object pool per prefab, spawns corn, coal, star and bomb objects from those pools into
 * physicController on self-rescheduling Invoke timers, and returns them to the pools when they are
 * removed. Awake must build the pools before RunInvoke starts physics, loads difficulty and begins
 * the four spawner chains. Each chain reschedules itself until lvlState becomes LVL_OUT, and
 * difficultyManager supplies the caps and the periods that scale every delay. MoveIn, MoveOut and
 * SwipeLvl set a target and a state, and FixedUpdate then slides the level and moves it between
 * states. IsLevelPlayable, derived from lvlState and the game state, decides whether a spawner
 * fires real spawns, menu previews or nothing.
 */
using System.Collections.Generic;
using UnityEngine;

public class LvlScript : MonoBehaviour {
	/// <summary>
	/// Of these score values, only starScore is read in this class; it is passed to AddStars when a
	/// star is removed with addScore set.
	/// </summary>
	public int cornScore = 1;
	public int starScore = 1;
	public int coalScore = 50;
	public int coalBossScore = 250;

	public GameObject backLosePrefab;
	public GameObject backPrefab;
    
	public GameObject[] cornPrefabs;
	public GameObject[] coalsPrefabs;
	public GameObject[] starsPrefabs;
	public GameObject[] bombsPrefabs;
    public GameObject[] coalDeadPrefabs;
    public AudioSource[] ballCracksSource;

    public GameController gameController;
	public PhysicController physicController;
	public DifficultyManager difficultyManager;
    public int priceToUnlock;
    public Vector3 ballRotateRange = Vector3.zero;

    /// <summary>
    /// Depth cursors for new objects. Corn z climbs by MyPhysic.maxRadius per spawn and wraps from
    /// 2700 back to 300. Coal and bomb z falls by the same step and wraps from -1700 back to 0, so
    /// consecutive spawns get distinct depth slots.
    /// </summary>
    private float currentZOrder = 0;
    private float currentAntiZOrder = 0;
    private Transform shifterTransform = null;
    private GameObject back;
    private GameObject backLose;
    /// <summary>
    /// Maps each prefab to the pool built for it in Awake; removal methods find the pool through
    /// the PrefabRef component on the instance.
    /// </summary>
    private Dictionary<GameObject, PoolObject> poolObjects = null;
	private MyParticleSystem myParticleSystem;
    public string skinName;
    public string skinInMenuName;
    public int skinInMenuNameSize;
	public string skinCornName;
	public string skinCoalName;
	public Color rightTriangleColor;
    public string purchaseID = null;
	public bool isEnd = false;
	private Vector2 zOrderRange = new Vector2(300, 2700);
    private Vector2 antiZOrderRange = new Vector2(0, -1700);

    /// <summary>
    /// Set by RemoveCoalToPool for a coal removed as tapped; that coal stays out of the pool and is
    /// handed out by GetTappedCoal.
    /// </summary>
    private GameObject tappedCoal = null;
    /// <summary>
    /// bombsOnScreen is the total live bomb count, checked against curr_maxBombsOnScreen;
    /// bombsCounts keeps a per-type count keyed by bomb prefab index.
    /// </summary>
    private int bombsOnScreen = 0;
    private Dictionary<int, int> bombsCounts = new Dictionary<int, int>();

    [SerializeField] private GameObject shifter;
    /// <summary>
    /// Incremented on every spawn to give each pooled instance a distinct name suffix.
    /// </summary>
    private int uniqueID = 0;

	/// <summary>
	/// Static spawn delay ranges in seconds, shared by all instances; the GetRnd*Delta methods
	/// scale both ends by the matching difficulty period and draw a value between them.
	/// </summary>
	public static Vector2 cornSpawnTimeDelta = new Vector2(0.005f, 0.01f);
    /// <summary>
    /// Upper limit on the extra corn delay added once the pile rises past the chill zone.
    /// </summary>
    private float thresholdCornSpawnDelta = 0.15f;

    public static Vector2 coalSpawnTimeDelta = new Vector2(2.18f, 4.36f);
    public static Vector2 starsSpawnTimeDelta = new Vector2(5.00f, 7.00f);
	public static Vector2 bombsSpawnTimeDelta = new Vector2(9.00f, 11.00f);
	public Color starDeadParticleColor = new Color(255f / 255f, 243f / 255f, 191f / 255f, 1f);
	public Color coalParticleColor = new Color(255f / 255f, 175f / 255f, 48f / 255f, 1f);
	public Color coalParticleScoreColor = new Color(255f / 255f, 175f / 255f, 48f / 255f, 1f);

	public Vector2 coalXRotRange = new Vector2(-30, 30);
	public Vector2 coalYRotRange = new Vector2(160, 200);
	public Vector2 coalZRotRange = new Vector2(0, 360);

	public Vector3 BigBossAngle = new Vector3(0, 0, 0);
    
	public Color tapCircleColor = Color.white;

	/// <summary>
	/// Target position, elapsed time and instant flag for the slides that FixedUpdate runs in the
	/// LVL_IN, LVL_OUT, LVL_AFTER_IN and LVL_SWIPE states.
	/// </summary>
	private Vector3 dstMoveLvlPos;
	private float moveLvlTime = 0;
	private bool instanteMove = false;

	public enum LvlState {
		LVL_PLAY, LVL_IN, LVL_OUT, LVL_AFTER_IN, LVL_SWIPE
	}
	public LvlState lvlState {get; private set;}

	// Use this for initialization
	void Awake () {
		// Each prefab gets its own PoolObject component, pre-filled under this transform;
		// Dictionary.Add throws if the same prefab appears twice across the arrays.
		poolObjects = new Dictionary<GameObject, PoolObject>();

		currentZOrder = zOrderRange.x;
		currentAntiZOrder = antiZOrderRange.x;
        
		for(int i = 0; i < cornPrefabs.Length; ++i) {
			var poolObj = gameObject.AddComponent<PoolObject>();
			poolObj.prefab = cornPrefabs[i];
			poolObj.FillPool(100, transform);
			poolObjects.Add(poolObj.prefab, poolObj);
		}

		for(int i = 0; i < coalsPrefabs.Length; ++i) {
			var poolObj = gameObject.AddComponent<PoolObject>();
			poolObj.prefab = coalsPrefabs[i];
			poolObj.FillPool(10, transform);
			poolObjects.Add(poolObj.prefab, poolObj);
		}

		for(int i = 0; i < starsPrefabs.Length; ++i) {
			var poolObj = gameObject.AddComponent<PoolObject>();
			poolObj.prefab = starsPrefabs[i];
			poolObj.FillPool(15, transform);
			poolObjects.Add(poolObj.prefab, poolObj);
		}

        // Seeding key -1 lets GetBombsCounts(-1) return 0 instead of throwing; each real bomb type
        // index gets its own zero counter.
        bombsCounts.Add(-1, 0);
        for (int bombType = 0; bombType < bombsPrefabs.Length; ++bombType) {
            var poolObj = gameObject.AddComponent<PoolObject>();
            poolObj.prefab = bombsPrefabs[bombType];
            poolObj.FillPool(5, transform);
            poolObjects.Add(poolObj.prefab, poolObj);
            bombsCounts.Add(bombType, 0);
        }

        for(int i = 0; i < coalDeadPrefabs.Length; ++i) {
            var poolObj = gameObject.AddComponent<PoolObject>();
            poolObj.prefab = coalDeadPrefabs[i];
            poolObj.FillPool(6, transform);
            poolObjects.Add(poolObj.prefab, poolObj);
        }

        // backLose is parented under the shifter, while back is parented under the level itself;
        // ShowLoseBack swaps which one is visible.
        shifterTransform = shifter.transform;
        
        back = (GameObject)GameObject.Instantiate(backPrefab);
        back.transform.SetParent(transform);
        
        backLose = (GameObject)GameObject.Instantiate(backLosePrefab);
        backLose.transform.SetParent(shifterTransform);
        backLose.SetActive(false);        
        
		myParticleSystem = GetComponent<MyParticleSystem>();
        lvlState = LvlState.LVL_IN;
    }

	/// <summary>
	/// Difficulty must be loaded before the first delays are drawn, because every delay is scaled
	/// by a difficultyManager period. Each Invoke starts a chain that reschedules itself.
	/// </summary>
	public void RunInvoke() {
        physicController.StartPhysic();
		difficultyManager.LoadDifficulty();
		Invoke("CornSpawner", GetRndCornspawnDelta());
		Invoke("CoalSpawner", GetRndCoalspawnDelta());
		Invoke("StarsSpawner", GetRndStarsSpawnDelta());
		Invoke("BombSpawner", GetRndBombsSpawnDelta());
	}

    public void ShowLoseBack() {
        back.SetActive(false);
        backLose.SetActive(true);
		physicController.ClearAllDataNoParticle();
	}

    public void ClearPools() {
        foreach(var item in poolObjects) {
            item.Value.ClearPool();
        }
    }

	public void AddToDeadFade(GameObject cornToFade) {
		gameController.AddToDeadFade(cornToFade);
	}

	public void RemoveFromFade(GameObject cornToFade) {
		gameController.RemoveFromDeadFade(cornToFade);
	}

    /// <summary>
    /// One shared force vector is reused by the particle helpers to avoid allocating. Each helper
    /// overwrites it before passing it by reference, and RemoveStarsToPool passes whatever value
    /// was set last.
    /// </summary>
    static private Vector2 defForce = new Vector2();
    public void AddParticle(ObjPhysics corn, float xForce = 0, float yForce = 0) {
        defForce.Set(xForce, yForce);
        Vector3 pos = corn.GetTmpPosition();
        myParticleSystem.AddParticle(ref pos, ref defForce, ref corn.particleColor, Particle.startScaleDefault);
    }

    public void AddParticleWithColor(Vector3 pos, Color color, float xForce = 0, float yForce = 0) {
        defForce.Set(xForce, yForce);
        myParticleSystem.AddParticle(ref pos, ref defForce, ref color, Particle.startScaleDefault);
    }

    public void AddParticleWithScale(Vector3 pos, float scale, Color color, float xForce = 0, float yForce = 0) {
        defForce.Set(xForce, yForce);
        myParticleSystem.AddParticle(ref pos, ref defForce, ref color, scale);
    }
    
	/// <summary>
	/// Takes the next caption from the captions menu and fires it at pos, then adds addScore
	/// through the game controller in the same call.
	/// </summary>
	public void FireTextUnder(int addScore, Vector3 pos, string message, Color color, int size = 30) {
        CaptionsMenu captionsMenu = gameController.GetGUIController().GetCaptionsMenuScript();
		CaptionScript captionScript = captionsMenu.GetNext();
		captionScript.Shoot(pos, message, color, size);

		gameController.AddScore(addScore);
	}

    /// <summary>
    /// While playable, a failed CreateBomb retries after 0.05 s instead of waiting a full random
    /// delay. Outside play, the chain keeps ticking at the normal delay, so it survives menus. In
    /// LVL_OUT it stops rescheduling.
    /// </summary>
    public void BombSpawner() {
        if(lvlState == LvlState.LVL_OUT) {
            return;
        }

        if (IsLevelPlayable() && CreateBomb() == null) {
            Invoke("BombSpawner", 0.05f);
            return;
        }
        Invoke("BombSpawner", GetRndBombsSpawnDelta());
    }

    /// <summary>
    /// Returns null once curr_maxBombsOnScreen is reached. A bombType of -1 picks a random type.
    /// The chosen index selects both the prefab and the bombsCounts key, and it is passed to
    /// AddStarToPhysic, so bombs go through the star physics path.
    /// </summary>
    public ObjPhysics CreateBomb(int bombType = -1) {
        ObjPhysics star = null;
        if (bombsOnScreen < difficultyManager.curr_maxBombsOnScreen) {
            
            if(bombType == -1) {
                bombType = Random.Range(0, bombsPrefabs.Length - 1);
            }

            GameObject prefab = bombsPrefabs[bombType];
            PoolObject poolObject = poolObjects[prefab];
            
            currentAntiZOrder -= MyPhysic.maxRadius;
            if(currentAntiZOrder <= antiZOrderRange.y) {
                currentAntiZOrder = antiZOrderRange.x;
            }

            Quaternion rot;
            // The bow kind is compared with the prefab index and spawns at BigBossAngle. Other
            // bombs get a whole-degree tilt from -15 to 14, because integer Random.Range excludes
            // its upper bound.
            if (bombType == ObjPhysics.OType.OBJ_COAL_KIND_BOW) {
                rot = Quaternion.Euler(BigBossAngle);
            } else {
                rot = Quaternion.Euler(new Vector3(0, 0, Random.Range(-15, 15)));
            }
            GameObject obj = poolObject.GetObject(new Vector3(0, 0, currentAntiZOrder), rot);
            
            obj.transform.SetParent(gameObject.transform);
            obj.name = "Bomb" + uniqueID++;

            star = physicController.AddStarToPhysic(obj, poolObject.GetDefaultSize(), bombType);

            ++bombsCounts[bombType];
            ++bombsOnScreen;
        }
        return star;
    }

    public void StarsSpawner() {
        if (lvlState == LvlState.LVL_OUT) {
            return;
        }

        if (IsLevelPlayable() && CreateStar() == null) {
            Invoke("StarsSpawner", 0.05f);
            return;
        }
        Invoke("StarsSpawner", GetRndStarsSpawnDelta());
    }
    
    /// <summary>
    /// Caps total stars by comparing physicController.stars.Count with curr_maxStarsOnLvl and
    /// returns null at the cap. Stars spawn at fixed depth -50 with a whole-degree roll from 0 to
    /// 359.
    /// </summary>
    public ObjPhysics CreateStar() {
        int cStars = physicController.stars.Count;
        ObjPhysics star = null;

        if (cStars < difficultyManager.curr_maxStarsOnLvl) {
            GameObject prefab = starsPrefabs[Random.Range(0, starsPrefabs.Length)];
            PoolObject poolObject = poolObjects[prefab];

            Quaternion rot = Quaternion.Euler(new Vector3(0, 0, Random.Range(0, 360)));
            GameObject obj = poolObject.GetObject(new Vector3(0, 0, -50), rot);
            obj.transform.SetParent(gameObject.transform);
            obj.name = "Star" + uniqueID++;
            star = physicController.AddStarToPhysic(obj, poolObject.GetDefaultSize());
        }
        return star;
    }

    /// <summary>
    /// Always removes the object from physics first; pooling, scoring and bookkeeping follow only
    /// when it has a PrefabRef whose prefab is in poolObjects. With addScore, starScore goes to the
    /// player. Otherwise, non-bombs leave a particle burst during play, and bombs decrement both
    /// counters keyed by their ObjPhysics type, which has to equal the index CreateBomb used.
    /// </summary>
    public void RemoveStarsToPool(GameObject star, bool addScore = false) {
        PrefabRef prefabRef = star.GetComponent<PrefabRef>();
        physicController.RemoveStarFromPhysic(star);

        if (prefabRef != null) {
            PoolObject poolObject;
            if (poolObjects.TryGetValue(prefabRef.prefab, out poolObject)) {
                if(poolObject != null)
                    poolObject.AddToPool(star);

                if(addScore) {
                    gameController.AddStars(starScore);
                }
                else
                { 
                    if(star.tag != "Bomb") {
                        if (IsLevelPlayable()) {
                            Vector3 pos = star.transform.position;
                            myParticleSystem.AddParticle(ref pos, ref defForce, ref starDeadParticleColor, Particle.startScaleDefault, false);
                        }
                    } else {
                        --bombsCounts[star.GetComponent<ObjPhysics>().type];
                        --bombsOnScreen;
                    }
                }
            }
        }
	}

    /// <summary>
    /// During play, one corn spawns after each random delay. In LVL_PLAY or LVL_AFTER_IN while the
    /// game sits in the menu, a corn with lifetime between 2 and 16 spawns every 0.03 s as a
    /// backdrop. In other states the chain polls every 0.03 s without spawning, and LVL_OUT stops
    /// it.
    /// </summary>
    public void CornSpawner() {
        if (lvlState == LvlState.LVL_OUT) {
            return;
        }

		if (IsLevelPlayable()) {
			CreateCorn();
			Invoke("CornSpawner", GetRndCornspawnDelta());
		}
        else if (lvlState == LvlState.LVL_PLAY || lvlState == LvlState.LVL_AFTER_IN) {
            if (gameController.gameState == GameController.GameState.GAME_MENU) {
                CreateCorn(Random.Range(2f, 16f));
                Invoke("CornSpawner", 0.03f);
            }
            else {
                Invoke("CornSpawner", 0.03f);
            }
        }
		else {
            Invoke("CornSpawner", 0.03f);
		}
	}

    /// <summary>
    /// A lifeTime of -1 is the default used by play spawns, while menu and preview spawns pass a
    /// positive value. Each rotation axis is drawn within plus or minus ballRotateRange, so a zero
    /// range gives no rotation.
    /// </summary>
    public void CreateCorn(float lifeTime = -1) {
        GameObject prefab = cornPrefabs[Random.Range(0, cornPrefabs.Length)];
        PoolObject poolObject = poolObjects[prefab];
        currentZOrder += MyPhysic.maxRadius;
        if(currentZOrder >= zOrderRange.y) {
            currentZOrder = zOrderRange.x;
        }

        Quaternion rot = Quaternion.Euler(new Vector3(Random.Range(-ballRotateRange.x, ballRotateRange.x),
                                                        Random.Range(-ballRotateRange.y, ballRotateRange.y),
                                                        Random.Range(-ballRotateRange.z, ballRotateRange.z)));
        GameObject obj = poolObject.GetObject(new Vector3(0, 0, currentZOrder), rot);
        obj.transform.SetParent(gameObject.transform);
        obj.name = "Corn" + uniqueID++; ;
        physicController.AddCornToPhysic(obj, poolObject.GetDefaultSize(), lifeTime);
    }

    /// <summary>
    /// Every removal counts toward currBlowCorns, including objects without a PrefabRef. An
    /// instance whose prefab has no pool is destroyed rather than pooled, and one without a
    /// PrefabRef is only removed from physics.
    /// </summary>
    public void RemoveCornToPool(GameObject corn) {
        PrefabRef prefabRef = corn.GetComponent<PrefabRef>();
        physicController.RemoveCornFromPhysic(corn);
        ++difficultyManager.currBlowCorns;

        if (prefabRef != null) {
			PoolObject poolObject;
			if(poolObjects.TryGetValue(prefabRef.prefab, out poolObject)) {
				if(poolObject != null)
					poolObject.AddToPool(corn);
			} else {
				Destroy(corn);
			}
        }
	}

    /// <summary>
    /// Mirrors CornSpawner. A coal spawn blocked by the cap during play retries after 0.05 s. Menu
    /// previews use a lifetime of 4 to 10 and wait 0.5 to 5.5 s between calls.
    /// </summary>
    public void CoalSpawner() {
        if (lvlState == LvlState.LVL_OUT) {
            return;
        }

        if (IsLevelPlayable()) {
			if(CreateCoal() == null) {
				Invoke("CoalSpawner", 0.05f);
				return;
			}
			Invoke("CoalSpawner", GetRndCoalspawnDelta());
		}
        else if (lvlState == LvlState.LVL_PLAY || lvlState == LvlState.LVL_AFTER_IN) {
            if (gameController.gameState == GameController.GameState.GAME_MENU) {
                CreateCoal(Random.Range(4f, 10f));
                Invoke("CoalSpawner", Random.Range(0.5f, 5.5f));
            }
            else {
                Invoke("CoalSpawner", GetRndCoalspawnDelta());
            }
        }
        else {
            Invoke("CoalSpawner", GetRndCoalspawnDelta());
        }
    }

	/// <summary>
	/// Tries to spawn curr_coalPerShoot coals, truncated to an int so 2.9 gives 2, and rechecks the
	/// live count against curr_maxCoalsOnLvl before each one. It returns the last coal spawned, or
	/// null as soon as the cap blocks one, even when earlier coals in the same call were spawned.
	/// </summary>
	public ObjPhysics CreateCoal(float lifeTime = -1) {
        ObjPhysics coal = null;
        int cCoals = physicController.coals.Count;
        int numCoals = (int)difficultyManager.curr_coalPerShoot;
        for (int i = 0; i < numCoals; ++i) {
            if (cCoals < difficultyManager.curr_maxCoalsOnLvl) {
                GameObject prefab = coalsPrefabs[Random.Range(0, coalsPrefabs.Length)];
                PoolObject poolObject = poolObjects[prefab];
                currentAntiZOrder -= MyPhysic.maxRadius;
                if (currentAntiZOrder <= antiZOrderRange.y) {
                    currentAntiZOrder = antiZOrderRange.x;
                }
                Quaternion rot = Quaternion.Euler(new Vector3(Random.Range(coalXRotRange.x, coalXRotRange.y),
                                                                Random.Range(coalYRotRange.x, coalYRotRange.y),
                                                                Random.Range(coalZRotRange.x, coalZRotRange.y)));
                GameObject obj = poolObject.GetObject(new Vector3(0, 0, currentAntiZOrder), rot);
                obj.transform.SetParent(gameObject.transform);
                obj.name = "Coal" + uniqueID++;
                coal = physicController.AddCoalToPhysic(obj, poolObject.GetDefaultSize(), lifeTime);
            }
            else {
                return null;
            }
            // Recounting after each spawn stops a single call from passing the cap.
            cCoals = physicController.coals.Count;
        }
        return coal;
	}

	/// <summary>
	/// Removes the coal from physics first. A tapped coal is only remembered and is neither pooled
	/// nor given a dead effect. Otherwise the coal is pooled, and with isDeadCoal a random
	/// dead-coal effect is taken from its pool at the coal's x and y and depth -200, linked back to
	/// this script and started. An unknown prefab throws KeyNotFoundException from the indexer
	/// here.
	/// </summary>
	public void RemoveCoalToPool(GameObject coal, bool isTappedCoal = false, bool isDeadCoal = true) {
        physicController.RemoveCoalFromPhysic(coal);

		if (isTappedCoal) {
            tappedCoal = coal;
        }
		else {
			PrefabRef prefabRef = coal.GetComponent<PrefabRef>();

			if (prefabRef != null) {
				PoolObject poolObject = poolObjects[prefabRef.prefab];
                if (poolObject != null)
                    poolObject.AddToPool(coal);

                if (isDeadCoal) {
                    GameObject prefab = coalDeadPrefabs[Random.Range(0, coalDeadPrefabs.Length)];
                    PoolObject deadPoolObject = poolObjects[prefab];
                    Vector3 pos = coal.transform.position;
                    pos.z = -200;
                    GameObject obj = deadPoolObject.GetObject(pos, Quaternion.identity);
                    obj.transform.SetParent(gameObject.transform);
                    obj.name = "Dead" + uniqueID++;

                    EndCoalScript endCoal = obj.GetComponent<EndCoalScript>();
                    endCoal.lvlScript = this;
                    endCoal.Shoot();
                }
			}
		}
	}

    /// <summary>
    /// Fills the field for the menu preview with 70 corns and four CreateCoal calls; each call may
    /// add several coals or none, depending on curr_coalPerShoot and the cap.
    /// </summary>
    public void SpawnPreviewObjs() {
		for (int i = 0; i < 70; ++i) {
			CreateCorn(Random.Range(2f, 16f));
		}
        CreateCoal(Random.Range(4f, 10f));
        CreateCoal(Random.Range(4f, 10f));
        CreateCoal(Random.Range(4f, 10f));
        CreateCoal(Random.Range(4f, 10f));
    }

    /// <summary>
    /// Returns a dead-coal effect to its pool; objects without a PrefabRef are left untouched.
    /// </summary>
    public void RemoveDeadAnimToPool(GameObject deadCoal) {
		PrefabRef prefabRef = deadCoal.GetComponent<PrefabRef>();

		if (prefabRef != null) {
			PoolObject poolObject = poolObjects[prefabRef.prefab];
			if(poolObject != null)
				poolObject.AddToPool(deadCoal);
		}
	}
    
	// ==================== LvlInOut ====================
	private void EndMoveInAction() {
		// Runs once the slide-in finishes. Preview objects are skipped for instant moves, and the
		// level is snapped to the origin, the MoveIn target, because the time cutoff can end the
		// slide early.
		lvlState = LvlState.LVL_AFTER_IN;

        if(!instanteMove) { 
			SpawnPreviewObjs();
		}

        gameObject.transform.position = new Vector3(0, 0, 0);
    }

	private void EndMoveOutAction() {
		lvlState = LvlState.LVL_PLAY;

        Destroy(gameObject);
    }

	private void FixedUpdate() {		
		// Each case adds the fixed step to moveLvlTime and ends on the first of three checks: the
		// time limit, an exact x match with the target, or the instant flag. The swipe case does
		// not check the instant flag.
		switch (lvlState) {
			case LvlState.LVL_IN:
				moveLvlTime += Time.fixedDeltaTime;
				Vector3 pos = gameObject.transform.position;
                
                if (moveLvlTime >= 1f || pos.x == dstMoveLvlPos.x || instanteMove) {
					moveLvlTime = 1;
					EndMoveInAction();
				} else {
					// Within 20 units of the target, the shared right triangle colour moves
					// halfway toward rightTriangleColor each step, so after n steps 1/2^n of the
					// difference remains.
					if(Mathf.Abs(pos.x - dstMoveLvlPos.x) < 20) {
						Color col = gameController.rightTriangle.GetComponent<Renderer>().material.color;

						col.r = Mathf.Lerp(col.r, rightTriangleColor.r, 0.5f);
						col.g = Mathf.Lerp(col.g, rightTriangleColor.g, 0.5f);
						col.b = Mathf.Lerp(col.b, rightTriangleColor.b, 0.5f);
						col.a = Mathf.Lerp(col.a, rightTriangleColor.a, 0.5f);

						gameController.rightTriangle.GetComponent<Renderer>().material.color = col;
					}

					// The curve value is the lerp factor from the current position, so each step
					// covers that fraction of the remaining gap. For example, with value 0.2 and
					// 100 units left, the level moves 20 units.
					float value = gameController.lvlInCurve.Evaluate(moveLvlTime);

					pos.x = Mathf.Lerp(pos.x, dstMoveLvlPos.x, value);
					gameObject.transform.position = pos;
				}
				break;
			case LvlState.LVL_OUT:
				moveLvlTime += Time.fixedDeltaTime;
				Vector3 posOut = gameObject.transform.position;

				if (moveLvlTime >= 1f || posOut.x == dstMoveLvlPos.x || instanteMove) {
					moveLvlTime = 1;
					posOut.x = dstMoveLvlPos.x;
					EndMoveOutAction();
				} else {
					float value = gameController.lvlOutCurve.Evaluate(moveLvlTime);

					posOut.x = Mathf.Lerp(posOut.x, dstMoveLvlPos.x, value);
					gameObject.transform.position = posOut;
				}
				break;
			case LvlState.LVL_AFTER_IN:
				moveLvlTime += Time.fixedDeltaTime;
				Vector3 pos2 = gameObject.transform.position;
                
                // moveLvlTime carries over as 1 from the slide-in, so this phase lasts at most
                // another 0.3 s. It then enables the game menu and sets the triangle colour
                // exactly.
                if (moveLvlTime >= 1.3f || pos2.x == dstMoveLvlPos.x || instanteMove) {
					moveLvlTime = 1.3f;
					lvlState = LvlState.LVL_PLAY;

					// Bring to life GUI
					gameController.GetGUIController().GameMenu.SetActive(true);

					// Restore triangle color
					Color col2 = gameController.rightTriangle.GetComponent<Renderer>().material.color;

					col2.r = rightTriangleColor.r;
					col2.g = rightTriangleColor.g;
					col2.b = rightTriangleColor.b;
					col2.a = rightTriangleColor.a;

					gameController.rightTriangle.GetComponent<Renderer>().material.color = col2;
				} else {
					// Right triangle color fading
					Color col2 = gameController.rightTriangle.GetComponent<Renderer>().material.color;

					col2.r = Mathf.Lerp(col2.r, rightTriangleColor.r, 0.5f);
					col2.g = Mathf.Lerp(col2.g, rightTriangleColor.g, 0.5f);
					col2.b = Mathf.Lerp(col2.b, rightTriangleColor.b, 0.5f);
					col2.a = Mathf.Lerp(col2.a, rightTriangleColor.a, 0.5f);

					gameController.rightTriangle.GetComponent<Renderer>().material.color = col2;
				}
				break;

            case LvlState.LVL_SWIPE:
                moveLvlTime += Time.fixedDeltaTime;
                Vector3 pos3 = gameObject.transform.position;

                // Each step lerps 30% of the remaining gap, and the swipe ends after 0.3 s.
                if (moveLvlTime >= 0.3f || pos3.x == dstMoveLvlPos.x) {
                    moveLvlTime = 0.3f;

                    pos3.x = dstMoveLvlPos.x;
                    lvlState = LvlState.LVL_PLAY;
                } else {
                    pos3.x = Mathf.Lerp(pos3.x, dstMoveLvlPos.x, 0.3f);
                    gameObject.transform.position = pos3;
                }
                break;
        }
	}

    /// <summary>
    /// Activates the level, places it at from and aims it at the origin for FixedUpdate to slide.
    /// With _instanteMove, LVL_IN ends on the next fixed step, and SpawnPreviewObjs is skipped.
    /// </summary>
    public void MoveIn(Vector3 from, bool _instanteMove = false) {
		lvlState = LvlState.LVL_IN;
		instanteMove = _instanteMove;

		gameObject.SetActive(true);
		gameObject.transform.position = from;
		dstMoveLvlPos = new Vector3(0, 0, 0);
		moveLvlTime = 0;
	}
	/// <summary>
	/// Physics data is cleared at once, before any slide. With _instanteMove the level is destroyed
	/// here rather than in FixedUpdate. LVL_OUT also makes every spawner chain stop at its next
	/// call.
	/// </summary>
	public void MoveOut(Vector3 to, bool _instanteMove = false) {
		lvlState = LvlState.LVL_OUT;
		instanteMove = _instanteMove;

		dstMoveLvlPos = to;
		moveLvlTime = 0;

		physicController.ClearAllData();

		if (instanteMove) {
			moveLvlTime = 1f;
			EndMoveOutAction();
		}
	}

    /// <summary>
    /// A swipe is accepted only while the level is not playable and the game is in the menu;
    /// otherwise the call is ignored.
    /// </summary>
    public void SwipeLvl(Vector3 to) {
        if(!IsLevelPlayable() && gameController.gameState == GameController.GameState.GAME_MENU) {
            lvlState = LvlState.LVL_SWIPE;
            dstMoveLvlPos = to;
            moveLvlTime = 0;
        }
    }

    public float GetMaxHeight() {
        return physicController.GetMaxHeight();
    }

    /// <summary>
    /// Playable means LVL_PLAY or LVL_SWIPE, a gameController that Unity's bool conversion reports
    /// as live, and game state GAME_PLAY.
    /// </summary>
    public bool IsLevelPlayable() {
        return (((lvlState == LvlState.LVL_PLAY) || (lvlState == LvlState.LVL_SWIPE)) && gameController && gameController.gameState == GameController.GameState.GAME_PLAY);
    }

    /// <summary>
    /// Adds a delay once the highest point passes the chill zone. For example, a height 10 above it
    /// gives slowDelta 0.1, so with curr_cornPeriod 1 the delay falls between 0.105 and 0.11 s.
    /// From height 15 on, slowDelta stays at the 0.15 limit.
    /// </summary>
    private float GetRndCornspawnDelta() {  
		float heightToChillZone = physicController.GetMaxHeight() - DifficultyManager.chillZoneBegin * ObjPhysics.fieldSize.y;
        if(heightToChillZone >= 0) {
            float slowDelta = 0.01f * heightToChillZone;
            if(slowDelta > thresholdCornSpawnDelta)
                slowDelta = thresholdCornSpawnDelta;
            float cPeriod = difficultyManager.curr_cornPeriod;
			return Random.Range(cornSpawnTimeDelta.x * cPeriod + slowDelta, cornSpawnTimeDelta.y * cPeriod + slowDelta);
        }
        else
            return Random.Range(cornSpawnTimeDelta.x * difficultyManager.curr_cornPeriod, cornSpawnTimeDelta.y * difficultyManager.curr_cornPeriod);
    }

    /// <summary>
    /// With curr_coalPeriod 1, the next coal delay falls between 2.18 and 4.36 s, and a period of
    /// 0.5 halves both ends.
    /// </summary>
    private float GetRndCoalspawnDelta() {
        return Random.Range(coalSpawnTimeDelta.x * difficultyManager.curr_coalPeriod, coalSpawnTimeDelta.y * difficultyManager.curr_coalPeriod);
    }

    private float GetRndBombsSpawnDelta() {
        return Random.Range(bombsSpawnTimeDelta.x * difficultyManager.curr_bombPeriod, bombsSpawnTimeDelta.y * difficultyManager.curr_bombPeriod);
    }

    private float GetRndStarsSpawnDelta() {
        return Random.Range(starsSpawnTimeDelta.x * difficultyManager.curr_starPeriod, starsSpawnTimeDelta.y * difficultyManager.curr_starPeriod);
    }
    public GameObject GetTappedCoal() {
        return tappedCoal;
    }

    /// <summary>
    /// Throws KeyNotFoundException for a type index that had no prefab when Awake ran.
    /// </summary>
    public int GetBombsCounts(int bombType) {
        return bombsCounts[bombType];
    }

    public Transform GetShifterTransform() {
        return shifterTransform;
    }
}
