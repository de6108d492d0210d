/*
 * Runs a fixed-step simulation of three groups of pieces (corns, coals and stars), keeps each
 * piece in a coarse spatial grid, and picks the corn that ends a lost game. The Add methods
 * register a piece in its group list and in a grid cell. Each FixedUpdate steps every group in two
 * passes, moves pieces between cells and hands expired pieces to LvlScript's pools. StartPhysic
 * must run first because it builds the grid; until then FixedUpdate returns early. The MyPhysic,
 * StarMyPhysic and ObjPhysics tuning values are global statics: PlayCornDeadEnd saves them into
 * the tmp_ statics and sets falling values, and the next StartPhysic writes the saved ones back.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class PhysicController : MonoBehaviour {

	/// <summary>
	/// Cell width and height in world units, which StartPhysic sets to the field span (2 ×
	/// fieldSize) divided by the cell count.
	/// </summary>
	private float localsWidth;
	private float localsHeight;

	/// <summary>
	/// Grid of per-cell lists, sized (localsWSize + 2) × (localsHSize + 2). Pieces are stored at
	/// their cell index plus one, and CheckLocals keeps those indices within 0..size-1. Once
	/// CheckLocals has placed a piece, this class adds nothing to the outer ring. The grid is null
	/// until StartPhysic runs, which FixedUpdate checks.
	/// </summary>
	private List<ObjPhysics>[][] locals;	
	/// <summary>
	/// These defaults are copied into localsWSize and localsHSize when an instance is created, so
	/// later changes only affect controllers created afterwards.
	/// </summary>
	public static int newLvlLocalsWSize = 12;
	public static int newLvlLocalsHSize = 13;
	public static float minCornOnLevelMulVel = 5f;

	public List<ObjPhysics> corns = new List<ObjPhysics>();
	public List<ObjPhysics> coals = new List<ObjPhysics>();
	public List<ObjPhysics> stars = new List<ObjPhysics>();

	/// <summary>
	/// Removal queues filled during a step and drained after it, so the lists being indexed don't
	/// change mid-loop; each queue is cleared after its drain.
	/// </summary>
	private List<ObjPhysics> zombie_corns = new List<ObjPhysics>();
	private List<GameObject> zombie_coals =   new List<GameObject>();
	private List<GameObject> zombie_star =   new List<GameObject>();


	private LvlScript lvlScript;
	private CornDeadAnimation cornDeadAnimation;
	/// <summary>
	/// Height of the highest corn above the field bottom, floored at zero and recomputed every game
	/// tick. The very low start value makes the first gravityCenter fall back to 0.2 × fieldSize.y.
	/// </summary>
	private float maxHeight = -1000000;

	private int localsWSize = newLvlLocalsWSize;
	private int localsHSize = newLvlLocalsHSize;
	
	public int LocalsWSize {get{ return localsWSize;}}
	public int LocalsHSize {get{ return localsHSize;}}

	/// <summary>
	/// Static, so pausing applies to every controller; it is checked only outside the menu state.
	/// </summary>
	public static bool isPause = false;
	/// <summary>
	/// Saved copies of the global physics tuning. They start from the current values,
	/// PlayCornDeadEnd overwrites them before changing the tuning, and StartPhysic writes them
	/// back, which undoes the dead-end settings on a new start.
	/// </summary>
	public static float tmp_fieldSize = ObjPhysics.fieldSize.y;
	public static int tmp_ColisionsUpdateEvery = MyPhysic.ColisionsUpdateEvery;
	public static float tmp_gravityForge_y = MyPhysic.gravityForge.y;
	public static float tmp_gravityOnOneColisions = MyPhysic.gravityOnOneColisions;
	public static float tmp_gravityOnManyColisions = MyPhysic.gravityOnManyColisions;
	public static float tmp_gravityOnShoot = MyPhysic.gravityOnShoot;
	
	public static float tmp_gravityForStarsOnOneColision = StarMyPhysic.gravityForStarsOnOneColision;
	public static float tmp_gravityForStarsOnManyColision = StarMyPhysic.gravityForStarsOnManyColision;
	
	public static DebugGUI debugGUI = null;
	
	/// <summary>
	/// When a debug panel is assigned, four of its slider values replace the saved values, so the
	/// next StartPhysic applies them. The int cast truncates, so a slider at 3.7 gives 3.
	/// </summary>
	public void SetDEBUGPhysicTempValue(){
		if(debugGUI){
			tmp_ColisionsUpdateEvery = (int) debugGUI.Slider_UpdateEvery.value;
			tmp_gravityForge_y = debugGUI.Slider_gravityForge .value;
			tmp_gravityOnManyColisions =  debugGUI.Slider_OnManyColisions.value;
			tmp_gravityOnShoot = debugGUI.Slider_gravityOnShoot.value;
		}
	}

	public void StartPhysic(){
		lvlScript = GetComponent<LvlScript>();
		
		// Runs before the restore below, so slider values take effect on this start.
		SetDEBUGPhysicTempValue();
		
		// Restores the tuning saved by PlayCornDeadEnd, including the field height it doubled.
		ObjPhysics.fieldSize.y = tmp_fieldSize;
		MyPhysic.ColisionsUpdateEvery = tmp_ColisionsUpdateEvery;
		MyPhysic.gravityForge.y = tmp_gravityForge_y;
		MyPhysic.gravityOnOneColisions = tmp_gravityOnOneColisions;
		MyPhysic.gravityOnManyColisions = tmp_gravityOnManyColisions;
		MyPhysic.gravityOnShoot = tmp_gravityOnShoot;
		
		StarMyPhysic.gravityForStarsOnOneColision = tmp_gravityForStarsOnOneColision;
		StarMyPhysic.gravityForStarsOnManyColision = tmp_gravityForStarsOnManyColision;
		
		cornDeadAnimation = GetComponent<CornDeadAnimation>();

		locals = new List<ObjPhysics>[localsWSize + 2][];//0..w + 1
		for(int i = 0; i < localsWSize + 2; i++){
			locals[i] = new List<ObjPhysics>[localsHSize + 2];
			for(int j = 0; j < localsHSize + 2; j++){
				locals[i][j] = new List<ObjPhysics>();
			}
		}
		// Computed after fieldSize.y is restored, so the cells match the normal field rather than
		// the doubled one. Example: fieldSize.x = 6 with 12 columns gives cells 1 unit wide.
		localsWidth  = 2f * ObjPhysics.fieldSize.x / localsWSize;
		localsHeight = 2f * ObjPhysics.fieldSize.y / localsHSize;

		ObjPhysics.ticks = 0;
		// Clearing the flag re-enables CheckOutOfLine and the normal branch of PhysicInGameUpdate.
		isCornDeadEnd = false;
	}
	
	/// <summary>
	/// Registers a corn: type -3, not a zombie, launched by ShootMe, then placed in its grid cell
	/// and the corn list. If the object lacks ObjPhysics, it registers nothing and returns null.
	/// gravityCenter is the larger of 0.3 × maxHeight and 0.2 × fieldSize.y; with maxHeight 10 and
	/// fieldSize.y 8 that is max(3, 1.6) = 3.
	/// </summary>
	public ObjPhysics AddCornToPhysic(GameObject corn, float defaultSize, float lifeTime = -1){
		ObjPhysics customPhysic = corn.GetComponent<ObjPhysics>();
		if(customPhysic){
			customPhysic.lifeTime = lifeTime;
			customPhysic.isZombi = false;
			customPhysic.ShootMe(defaultSize);
			customPhysic.type = -3;
			customPhysic.gravityCenter = Mathf.Max(0.3f * maxHeight, 0.2f * ObjPhysics.fieldSize.y);
			AddToLocals(customPhysic);
			corns.Add(customPhysic);
		}
		return customPhysic;
	}
	
	/// <summary>
	/// Same registration as for corns, except the caller supplies the type and the piece joins the
	/// star list; ClearAllData picks its particles by that type.
	/// </summary>
	public ObjPhysics AddStarToPhysic(GameObject star, float defaultSize, int type = 0, float lifeTime = -1){
		ObjPhysics customPhysic = star.GetComponent<ObjPhysics>();
		if(customPhysic){
			customPhysic.lifeTime = lifeTime;
			customPhysic.isZombi = false;
			customPhysic.ShootMe(defaultSize);
			customPhysic.type = type;
			customPhysic.gravityCenter = Mathf.Max(0.3f * maxHeight, 0.2f * ObjPhysics.fieldSize.y);
			AddToLocals(customPhysic);
			stars.Add(customPhysic);
		}
		return customPhysic;
	}
	
	/// <summary>
	/// Same registration with type -2, into the coal list.
	/// </summary>
	public ObjPhysics AddCoalToPhysic(GameObject coal, float defaultSize, float lifeTime = -1){
		ObjPhysics customPhysic = coal.GetComponent<ObjPhysics>();
		if(customPhysic){
			customPhysic.lifeTime = lifeTime;
			customPhysic.isZombi = false;
			customPhysic.ShootMe(defaultSize);
			customPhysic.type = -2;
			customPhysic.gravityCenter = Mathf.Max(0.3f * maxHeight, 0.2f * ObjPhysics.fieldSize.y);
			AddToLocals(customPhysic);
			coals.Add(customPhysic);
		}
		return customPhysic;
	}

	private void AddToLocals(ObjPhysics customPhysic){
		// Uses the cell the piece currently records, shifted by one into the padded grid.
		// RemoveFromLocals must see the same indices, so CheckLocals removes a piece before
		// changing them.
		locals[customPhysic.current_local_w + 1][customPhysic.current_local_h + 1].Add(customPhysic);
	}

	private void RemoveFromLocals(ObjPhysics customPhysic){
		locals[customPhysic.current_local_w + 1][customPhysic.current_local_h + 1].Remove(customPhysic);
	}

	/// <summary>
	/// Moves a piece to the cell its position falls in. The position is offset by fieldSize so the
	/// field's left or bottom edge maps to 0, then clamped to the last real cell. Example: with
	/// fieldSize.x = 6 and width 1, x = 0.5 gives 6.5 / 1, so column 6, stored at index 7; x = 20
	/// clamps to column 11.
	/// </summary>
	public void CheckLocals(ObjPhysics customPhysic){
		Vector3 tmp_position = customPhysic.GetTmpPosition();
		int w = (int) Mathf.Clamp((tmp_position.x + ObjPhysics.fieldSize.x)/localsWidth, 0f, localsWSize - 1);
		int h = (int) Mathf.Clamp((tmp_position.y + ObjPhysics.fieldSize.y)/localsHeight, 0f, localsHSize - 1);

		if(w != customPhysic.current_local_w || h != customPhysic.current_local_h){
			RemoveFromLocals(customPhysic);
			customPhysic.current_local_w = w;
			customPhysic.current_local_h = h;
			AddToLocals(customPhysic);
		}
	}
	
	/// <summary>
	/// Clamps each axis to 0..size, so negative indices read the empty leading ring, but the
	/// trailing ring at size + 1 is never returned.
	/// </summary>
	public List<ObjPhysics> GetLocalsList(int i, int j){
		i = Mathf.Clamp(i, 0, localsWSize);
		j = Mathf.Clamp(j, 0, localsHSize);
		return locals[i][j];
	}
	
	/// <summary>
	/// No bounds check, so callers must pass indices within 0..size + 1.
	/// </summary>
	public List<ObjPhysics> GetLocalsListNoChecking(int i, int j){
		return locals[i][j];
	}
	
	/// <summary>
	/// Returns a point's cell without the +1 storage shift, clamped to 0..size. A point on the
	/// right edge (x = fieldSize.x) gives size, one past the last real column.
	/// </summary>
	public void GetLocals( Vector2 point, out int i, out int j){
		i = (int) Mathf.Clamp((point.x + ObjPhysics.fieldSize.x)/localsWidth, 0, localsWSize);
		j = (int) Mathf.Clamp((point.y + ObjPhysics.fieldSize.y)/localsHeight, 0, localsHSize);
	}

	/// <summary>
	/// Removes a corn from its cell and from the corn list; if the corn is still a zombie, its
	/// CornDeadAnimation follower is stopped first. List.Remove on a piece that isn't present
	/// returns false without throwing.
	/// </summary>
	public void RemoveCornFromPhysic(GameObject corn){
		ObjPhysics customPhysic = corn.GetComponent<ObjPhysics>();
		if(customPhysic){
			if(customPhysic.isZombi){
				cornDeadAnimation.DeActivateFollower(customPhysic.gameObject);
			}
			RemoveFromLocals(customPhysic);
			corns.Remove(customPhysic);
		}
	}
	
	public void RemoveCoalFromPhysic(GameObject coal){
		ObjPhysics customPhysic = coal.GetComponent<ObjPhysics>();
		if(customPhysic){
			RemoveFromLocals(customPhysic);
			coals.Remove(customPhysic);
		}
	}
	
	public void RemoveStarFromPhysic(GameObject star){
		ObjPhysics customPhysic = star.GetComponent<ObjPhysics>();
		if(customPhysic){
			RemoveFromLocals(customPhysic);
			stars.Remove(customPhysic);
		}
	}

	/// <summary>
	/// PlayCornDeadEnd sets this and StartPhysic clears it; while it is set, corns only fall and
	/// are dropped once they are below the field.
	/// </summary>
	private bool isCornDeadEnd = false;
	/// <summary>
	/// Marks a corn as a zombie while its top (y + radius) is above the lose line, gameOverHeight -
	/// fieldSize.y, and unmarks it when it drops back. The follower starts or stops only when the
	/// state changes, not every tick.
	/// </summary>
	private void CheckOutOfLine(ObjPhysics customPhysic){
		if(isCornDeadEnd){
			return;
		}
		
		if(customPhysic.GetTmpPosition().y + customPhysic.GetRadius() > GameController.gameOverHeight - ObjPhysics.fieldSize.y){
			if(!customPhysic.isZombi){
				customPhysic.isZombi = true;
				cornDeadAnimation.ActivateFollower(customPhysic.gameObject);
			}
		}else{
			if(customPhysic.isZombi){
				customPhysic.isZombi = false;
				cornDeadAnimation.DeActivateFollower(customPhysic.gameObject);
			}
		}
	}

	/// <summary>
	/// Switches to the falling phase after a loss. It saves the normal tuning into the tmp_
	/// statics, doubles the field height, sets ColisionsUpdateEvery to 100000, sets gravity to
	/// -8.9, and sets every collision and shoot factor to 1.
	/// </summary>
	public void PlayCornDeadEnd(){
		tmp_fieldSize = ObjPhysics.fieldSize.y;
		tmp_ColisionsUpdateEvery = MyPhysic.ColisionsUpdateEvery;
		tmp_gravityForge_y = MyPhysic.gravityForge.y;
		tmp_gravityOnOneColisions = MyPhysic.gravityOnOneColisions;
		tmp_gravityOnManyColisions =  MyPhysic.gravityOnManyColisions;
		tmp_gravityOnShoot = MyPhysic.gravityOnShoot;
		
		tmp_gravityForStarsOnOneColision = StarMyPhysic.gravityForStarsOnOneColision;
		tmp_gravityForStarsOnManyColision = StarMyPhysic.gravityForStarsOnManyColision;
		
		ObjPhysics.fieldSize.y = 2 * ObjPhysics.fieldSize.y;
		MyPhysic.ColisionsUpdateEvery = 100000;
		
		MyPhysic.gravityForge.y = -8.9f;
		MyPhysic.gravityOnOneColisions = 1;
		MyPhysic.gravityOnManyColisions =  1f;
		MyPhysic.gravityOnShoot = 1;
		
		StarMyPhysic.gravityForStarsOnOneColision = 1;
		StarMyPhysic.gravityForStarsOnManyColision = 1;
		
		// Set last; from now on, until StartPhysic clears it, CheckOutOfLine does nothing and
		// PhysicInGameUpdate runs the falling branch.
		isCornDeadEnd = true;
	}
	
	/// <summary>
	/// Picks the corn that ends the game. Among corns at or above the lose line, it tracks the one
	/// with the lowest y and collects those straddling the line; the straddler nearest x = 0 wins.
	/// Failing that, it returns the highest corn overall if y + 0.8 × radius reaches the line,
	/// otherwise null.
	/// </summary>
	private ObjPhysics FindUpperLoseCorn(){
		ObjPhysics findedUpperCorn = null;
		float loseHeight = GameController.gameOverHeight - ObjPhysics.fieldSize.y;
		

		if(corns.Count <= 0) return findedUpperCorn;
		findedUpperCorn = null;

		List<ObjPhysics> under_top_corns = new List<ObjPhysics>();
		foreach(ObjPhysics corn in corns){
			if(corn.GetTmpPosition().y >= loseHeight){
				if(!findedUpperCorn){
					findedUpperCorn = corn;
				}else{
					if(corn.GetTmpPosition().y < findedUpperCorn.GetTmpPosition().y){
						findedUpperCorn = corn;
					}
				}

				// Example: with the lose line at 5, a corn at y 5.5 with radius 1 reaches down to
				// 5.5 - 0.9 = 4.6, so it straddles; a corn at y 7 with radius 1 reaches only 6.1
				// and does not.
				float fyCorn = corn.GetTmpPosition().y - (corn.GetRadius() * 0.9f);
				if(fyCorn < loseHeight){
					under_top_corns.Add(corn);
				}
			}
		}
		
		// The search starts at twice the half-width, larger than any |x| inside the field, so any
		// straddler inside the field is taken.
		float cur = ObjPhysics.fieldSize.x * 2;
		ObjPhysics closestToMiddle = null;
		foreach(ObjPhysics corn in under_top_corns){
			float dist = Mathf.Abs(corn.GetTmpPosition().x);
			if(dist < cur){
				closestToMiddle = corn;
				cur = dist;
			}
		}
		under_top_corns.Clear();
		if(closestToMiddle){
			if(findedUpperCorn.GetTmpPosition().y + (findedUpperCorn.GetRadius() * 0.8f) >= loseHeight){	
				return closestToMiddle;
			}
		}

		//поиск под порогом
		if(findedUpperCorn){
			// findedUpperCorn has y at or above the line here, so it is returned only when y
			// equals the line exactly.
			if(findedUpperCorn.GetTmpPosition().y <= loseHeight){
				return findedUpperCorn;
			}
		}

		//поиск вершинного выше порога
		findedUpperCorn = corns[0];
		foreach(ObjPhysics corn in corns){
			if(corn.GetTmpPosition().y > findedUpperCorn.GetTmpPosition().y){
				findedUpperCorn = corn;
			}
		}
		if(findedUpperCorn){
			if(findedUpperCorn.GetTmpPosition().y + (findedUpperCorn.GetRadius() * 0.8f) >= loseHeight){
				return findedUpperCorn;
			}
		}
		
		//неуд, не нашли
		return null;
	}

	/// <summary>
	/// Steps each group in two passes: first PhysicUpdate on every piece, then transforms,
	/// lifetime, cells and removal checks. CheckLocals runs only in the second pass, so every
	/// PhysicUpdate in a tick sees the grid as the previous tick left it. fy is the previous tick's
	/// maxHeight and is passed to all three groups.
	/// </summary>
	private void PhysicInGameUpdate(){
		int i = 0;
		// The count is taken once and dropped corns are only queued during the loops, so the
		// indices stay valid.
		int c = corns.Count;
		float fy = maxHeight;
		for(;i < c; i++){
			ObjPhysics customPhysic = corns[i];
			customPhysic.PhysicUpdate(locals, coals, i, fy);
		}

		i = 0;
		maxHeight = -100000;
		if(!isCornDeadEnd){
			for(;i < c; i++){
				ObjPhysics customPhysic = corns[i];
				customPhysic.UpdateTransform();
				customPhysic.lifeTime -= Time.fixedDeltaTime;
				float fyc = customPhysic.GetTmpPosition().y;
				CheckLocals(customPhysic);
				CheckOutOfLine(customPhysic);
				if(fyc > maxHeight){
					maxHeight = fyc;
				}
			}
		}else{
			for(;i < c; i++){
				ObjPhysics customPhysic = corns[i];
				customPhysic.UpdateTransform();
				CheckLocals(customPhysic);
				if(customPhysic.GetTmpPosition().y < -ObjPhysics.fieldSize.y * 0.85f){
					zombie_corns.Add(customPhysic);
				}
			}
		}
		foreach(ObjPhysics zombieCorn in zombie_corns){
			RemoveCornFromPhysic(zombieCorn.gameObject);
		}
		zombie_corns.Clear();
		// Converts the top corn's y into a height above the field bottom, floored at zero.
		// Example: with fieldSize.y 8, a top y of -3 gives 5 and a top y of -10 gives -2, stored
		// as 0. Nothing raises it in the falling phase, so there it ends at zero.
		maxHeight += ObjPhysics.fieldSize.y;
		if(maxHeight < 0){
			maxHeight = 0;
		}
					
		i = 0;
		c = stars.Count;
		for(;i < c; i++){
			ObjPhysics custPhysic = stars[i];
			custPhysic.PhysicUpdate(locals, coals, i, fy);
		}
		i = 0;
		for(;i < c; i++){
			ObjPhysics custPhysic = stars[i];
			custPhysic.UpdateTransform();
			custPhysic.lifeTime -= Time.fixedDeltaTime;
			CheckLocals(custPhysic);
			if(custPhysic.IsInZombiArea()){
				zombie_star.Add(custPhysic.gameObject);
			}
		}
		foreach(GameObject star in zombie_star){
			lvlScript.RemoveStarsToPool(star, false);
		}
		zombie_star.Clear();

		// Coals take the same two passes; expired coals go to the pool after the loop, with true
		// as the third argument, whereas the preview and clear paths pass false.
		i = 0;
		c = coals.Count;
		for(;i < c; i++){
			ObjPhysics customPhysic = coals[i];
			customPhysic.PhysicUpdate(locals, coals, i, fy);
		}
		i = 0;
		for(;i < c; i++){
			ObjPhysics customPhysic = coals[i];
			customPhysic.UpdateTransform();
			customPhysic.lifeTime -= Time.fixedDeltaTime;
			CheckLocals(customPhysic);
			if(customPhysic.IsInZombiArea()){
				zombie_coals.Add(customPhysic.gameObject);
			}
		}		
		foreach(GameObject coal in zombie_coals){
			lvlScript.RemoveCoalToPool(coal, false, true);
		}
		zombie_coals.Clear();

	}


	/// <summary>
	/// Only runs in the menu state (the preview); pieces expire at a random threshold of 0 to 5 seconds
	/// left or past a randomised height, coals at zero lifeTime. Loops go backwards because the
	/// pool calls remove from these lists.
	/// </summary>
	private void PhysicInPreviewUpdate(){
		// Drawn once per tick and shared by all corns, while the height limit below is re-drawn
		// for each corn. In the menu state, PhysicInGameUpdate also lowers lifeTime by one step,
		// so it falls two steps per tick.
		float randTime = UnityEngine.Random.Range(0f, 5f);
		for(int i = corns.Count - 1; i >= 0; i--){
			ObjPhysics customPhysic = corns[i];
			customPhysic.lifeTime -= Time.fixedDeltaTime;
			if (customPhysic.lifeTime <= randTime || customPhysic.GetTmpPosition().y > (ObjPhysics.fieldSize.y * 0.8f * GameMenu.scaleFactor) + UnityEngine.Random.Range(0f, 100f)) {
				lvlScript.AddParticle(customPhysic, 0, 0);
				lvlScript.AddParticle(customPhysic, 0, 0);
				lvlScript.AddParticle(customPhysic, 0, 0);
				lvlScript.AddParticle(customPhysic, 0, 0);
				lvlScript.AddParticle(customPhysic, 0, 0);
				lvlScript.RemoveCornToPool(customPhysic.gameObject);
			}
		}

		for(int i = coals.Count - 1; i >= 0; i--){
			ObjPhysics customPhysic = coals[i];
			customPhysic.lifeTime -= Time.fixedDeltaTime;
			if (customPhysic.lifeTime <= 0f) {
				lvlScript.AddParticleWithColor(customPhysic.GetTmpPosition(), lvlScript.coalParticleColor, 0f, 0);
				lvlScript.AddParticleWithColor(customPhysic.GetTmpPosition(), lvlScript.coalParticleColor, 0f, 0);
				lvlScript.AddParticleWithColor(customPhysic.GetTmpPosition(), lvlScript.coalParticleColor, 0f, 0);
				lvlScript.AddParticleWithColor(customPhysic.GetTmpPosition(), lvlScript.coalParticleColor, 0f, 0);
				lvlScript.AddParticleWithColor(customPhysic.GetTmpPosition(), lvlScript.coalParticleColor, 0f, 0);
				lvlScript.RemoveCoalToPool(customPhysic.gameObject, false, false);
			}
		}
	}
	
	/// <summary>
	/// The loss check runs before any stepping. Once the fade ends, the chosen corn leaves the
	/// simulation and goes to the death animation, then the falling phase begins. If no corn
	/// qualifies, the flag is cleared, so the search waits until the flag is set again.
	/// </summary>
	void FixedUpdate () {
		if(GameMenu.isDeadFadeEnd && !isCornDeadEnd){// время умирать всем
			ObjPhysics cornDead = FindUpperLoseCorn();
			if(cornDead){
				// Removed before PlayCornDeadEnd so it takes no part in the falling phase; removal
				// also stops its follower if it was a zombie.
				RemoveCornFromPhysic(cornDead.gameObject);
				cornDeadAnimation.SetDeadDataToCorn(cornDead.gameObject);
				
				lvlScript.gameController.PlayCornDie(cornDead.gameObject);
				PlayCornDeadEnd();
			}else{
				GameMenu.isDeadFadeEnd = false;
			}
		}
		
		// The menu state runs both the game step and the preview expiry, and it ignores isPause.
		if(lvlScript.gameController.gameState == GameController.GameState.GAME_MENU){
			if(locals == null){
				return;
			}
			// The menu and the other states use different drag and velocity limits, written every tick
			// before stepping.
			MyPhysic.airForgeDef = 0.924f;
			MyPhysic.maxVelocityChange = 6.771f;
			
			PhysicInGameUpdate();
			PhysicInPreviewUpdate();
		}else{
			// Outside the menu state the simulation can pause; locals is null until StartPhysic
			// has run.
			if(isPause || locals == null){
				return;
			}
			MyPhysic.airForgeDef = 0.894f;
			MyPhysic.maxVelocityChange = 3.771f;
			
			PhysicInGameUpdate();
		}
		// Counts only ticks that stepped, since the early returns skip this line.
		ObjPhysics.ticks++;
	}
	
	/// <summary>
	/// Empties every group and emits particles for each piece. The loops run backwards so that no
	/// item is skipped if the pool edits these lists, and the Clear calls afterwards leave the
	/// lists empty either way.
	/// </summary>
	public void ClearAllData(){
		for(int i = corns.Count - 1; i >= 0; i--){
			lvlScript.AddParticle(corns[i], 0, 0);
			lvlScript.AddParticle(corns[i], 0, 0);
			lvlScript.RemoveCornToPool(corns[i].gameObject);
		}
		for(int i = coals.Count - 1; i >= 0; i--){
			lvlScript.AddParticleWithColor(coals[i].transform.position, lvlScript.coalParticleColor, 0, 0);
			lvlScript.AddParticleWithColor(coals[i].transform.position, lvlScript.coalParticleColor, 0, 0);
			lvlScript.RemoveCoalToPool(coals[i].gameObject, false, false);
		}
		
		Color clBlue = new Color(0,0,1f,1f);
		for(int i = stars.Count - 1; i >= 0; i--){
			// Particles depend on the star type: -1 gives one in the dead-star colour, 0 and 1
			// give two blue, and the coal-bow kind gives four in the coal colour. Other types get
			// none but are still pooled.
			switch(stars[i].type){
				case -1:				
					lvlScript.AddParticleWithColor(stars[i].transform.position, lvlScript.starDeadParticleColor, 0, 0);
					break;
				case 0:
					lvlScript.AddParticleWithColor(stars[i].transform.position, clBlue, 0, 0);
					lvlScript.AddParticleWithColor(stars[i].transform.position, clBlue, 0, 0);
					break;
				case 1:
					lvlScript.AddParticleWithColor(stars[i].transform.position, clBlue, 0, 0);
					lvlScript.AddParticleWithColor(stars[i].transform.position, clBlue, 0, 0);
					break;	
				case ObjPhysics.OType.OBJ_COAL_KIND_BOW:		
					lvlScript.AddParticleWithColor(stars[i].transform.position, lvlScript.coalParticleColor, 0, 0);
					lvlScript.AddParticleWithColor(stars[i].transform.position, lvlScript.coalParticleColor, 0, 0);
					lvlScript.AddParticleWithColor(stars[i].transform.position, lvlScript.coalParticleColor, 0, 0);
					lvlScript.AddParticleWithColor(stars[i].transform.position, lvlScript.coalParticleColor, 0, 0);
					break;				
			}	
			lvlScript.RemoveStarsToPool(stars[i].gameObject, false);
		}
		corns.Clear();
		coals.Clear();
		stars.Clear();
	}

	/// <summary>
	/// Clears like ClearAllData but without particles, and skips pooling the object
	/// CoalDeadAnimation holds as tappedCoal; the Clear calls still drop it from all three lists.
	/// </summary>
	public void ClearAllDataNoParticle(){
		GameObject tap = GetComponent<CoalDeadAnimation>().tappedCoal;
		for(int i = corns.Count - 1; i >= 0; i--){
			if(corns[i].gameObject != tap){
				lvlScript.RemoveCornToPool(corns[i].gameObject);
			}
		}
		for(int i = coals.Count - 1; i >= 0; i--){
			if(coals[i].gameObject != tap){
				lvlScript.RemoveCoalToPool(coals[i].gameObject, false, false);
			}
		}
		for(int i = stars.Count - 1; i >= 0; i--){
			if(stars[i].gameObject != tap){
				lvlScript.RemoveStarsToPool(stars[i].gameObject, false);
			}
		}
		corns.Clear();
		coals.Clear();
		stars.Clear();
	}

	/// <summary>
	/// Height of the top corn above the field bottom as of the last game tick; before any tick, it
	/// is the low start value.
	/// </summary>
	public float GetMaxHeight(){
		return maxHeight;
	}

	/// <summary>
	/// Draws yellow lines at the field bottom, at y = 0, and at the top corn's world height
	/// (maxHeight minus fieldSize.y).
	/// </summary>
	void OnDrawGizmosSelected(){

		Gizmos.color = Color.yellow;
		Gizmos.DrawLine(new Vector3(-ObjPhysics.fieldSize.x, -ObjPhysics.fieldSize.y, 0), new Vector3(ObjPhysics.fieldSize.x, -ObjPhysics.fieldSize.y, 0));
		Gizmos.DrawLine(new Vector3(-ObjPhysics.fieldSize.x, 0, 0), new Vector3(ObjPhysics.fieldSize.x, 0, 0));
		Gizmos.DrawLine(new Vector3(-ObjPhysics.fieldSize.x, maxHeight - ObjPhysics.fieldSize.y, 0), new Vector3(ObjPhysics.fieldSize.x, maxHeight - ObjPhysics.fieldSize.y, 0));

	}
}
