/*
 * Runs the end-of-game death sequence for a tapped coal or corn object. AnimateEndGame resets the
 * per-run state and lays out the rays. After that, FixedUpdate polls one-shot flags on ObjPhysics
 * to start each stage: particle burst, white fade-in, cooling, rays and restart. Meanwhile it
 * pulls the target toward a point far back in z and animates the target's shader values, scale and
 * spin. Rays take their angle offset from the target's spin and their colour from its current
 * destruct colour. AnimateEndGame depends on Start having already cached the fade component.
 */
using UnityEngine;
using UnityEngine.UI;
public class CoalDeadAnimation : MonoBehaviour {
	public Color ballDeadPartsColor;
	public Color startDestructColor;
	public Color endDestructColor;
	public CoalDeadParts[] coalDeadParts;
	public CoalDeadParts[] cornDeadParts;
	public RayPart[] coalDeadRays;
	public GameObject rayPrefab;
	public GameObject whiteFade;
	public GameObject whiteScreen;
	public Color whiteSceenColor;
	public GameObject deadLayer;

	public AnimationClip fireCornAnimation;
	public AnimationClip fireCoalAnimation;
	Animator coalDeadAnimator;
	public AnimationCurve coolScaling;
	public Vector3 coolRotate;
	public bool isCoolingFrozen;
	float coolDuration = 0f;

	static public float fadeInDuration=0.2f;
	static public float fadeOutTime=0.1f;
  	public static float EndPartsScale=100f;
  	public static float DirectionRadius=500f;
  	public static float SpeedGoToCenter=0.085f;

  	/// <summary>
  	/// Target point for the dying object; only x and z keep these values, because y is overwritten
  	/// each step from GameMenu.fixUp plus 20.
  	/// </summary>
  	Vector3 endDeadPos=new Vector3(0, 20f, -2000f);
  	float coolStartScale=1f;
  	float defaultUnitSize;
  	bool isCoalsDeadParticles = false;
  	public Shader coalDeadShader;
  	AudioSource coalDeadSFX;
  	AudioSource coalDeadLoopSFX;
  	float toCenterDelay=0;
  	WhiteScreenFadeInOut whiteFadeFadeInOut;
  	bool isCooling;
  	/// <summary>
  	/// Multiplier on cooling time and spin: it eases toward 1.5 normally or toward 0.01 while
  	/// isCoolingFrozen, so freezing slows the animation smoothly instead of stopping it.
  	/// </summary>
  	float deltaFactor=1.5f;
  	GUIController guiController;
  	CoalDeadParts[] deadParts;
  	bool isRayStartExplode = false;
  	bool isSoundPlaying = false;

  	float currDestructClip = 1f;
  	Color currDestructColor = new Color(0f,0f,0f,1f);
    Vector3 coolNextRotate;
  	/// <summary>
  	/// Accumulated spin angle in degrees, added to each ray's angle so the rays orbit along with
  	/// the cooling target.
  	/// </summary>
  	float collRotate;

  	public GameObject tappedCoal { get; private set; }


	// Use this for initialization
	void Start () {
  		whiteFadeFadeInOut=whiteFade.GetComponent<WhiteScreenFadeInOut>();
	
  		// Height of one ray at scale 1; FixedUpdate multiplies it by ray scale to push each ray
  		// out by half its length from the target centre.
  		defaultUnitSize = rayPrefab.GetComponent<Renderer>().bounds.size.y;
    	currDestructColor.r = startDestructColor.r;
    	currDestructColor.g = startDestructColor.g;
    	currDestructColor.b = startDestructColor.b;
    	currDestructColor.a = startDestructColor.a;
    	// Random spin axis for cooling; coolNextRotate is the axis it drifts toward.
    	coolRotate = new Vector3(Random.Range(-1f, 1f), Random.Range(-1f, 1f), Random.Range(-1f, 1f));
    	coolNextRotate = coolRotate;

  		foreach(CoalDeadParts part in cornDeadParts){
  			part.GetComponent<Renderer>().material.SetColor("_Color", ballDeadPartsColor);
  		}
	}

	void startCollingCoal(){
		isCooling=true;
	}


	/// <summary>
	/// Each ObjPhysics flag is a one-shot request: it is cleared before acting, so each stage runs
	/// once per time the flag is set.
	/// </summary>
	void UpdateAnimStates(){
	/*
	 *Update state
	 */
		if(ObjPhysics.isShootDeadParts){
			ObjPhysics.isShootDeadParts=false;
			ActivateCoalsParticles();
		}

		if(ObjPhysics.isFadeBegin){
			ObjPhysics.isFadeBegin=false;
			whiteFadeFadeInOut.SetFadeIn();
		}
		if(ObjPhysics.isStartCooling){
		 	ObjPhysics.isStartCooling=false;
		 	startCollingCoal();	
		}

		if(ObjPhysics.isRestartAnimLvl){
			ObjPhysics.isRestartAnimLvl=false;
			Restart();
		}
		if(ObjPhysics.isStartAnimRay){
			ObjPhysics.isStartAnimRay=false;
			isRayStartExplode=true;

		}
	}
	/// <summary>
	/// Invoked after the loop sound's delay; it stops the loop and starts the crack sound handed in
	/// through AnimateEndGame.
	/// </summary>
	void DeactiveLoopSound(){
		if(coalDeadLoopSFX != null)
			coalDeadLoopSFX.Stop();
		coalDeadSFX.Play();
	}

	void OnDestroy(){
		if(coalDeadLoopSFX != null)
			coalDeadLoopSFX.Stop();
	}
  	// Update is called once per frame
	void FixedUpdate () {
		// Nothing animates until AnimateEndGame supplies a target.
		if(tappedCoal==null)return;
		UpdateAnimStates();
		Vector3 pos=tappedCoal.transform.position;
		endDeadPos.y = GameMenu.fixUp+20;
		// x and y wait toCenterDelay seconds, then close 8.5% of the remaining gap each step,
		// while z moves from the first step.
		if(toCenterDelay<=0){
			pos.x=Mathf.Lerp(pos.x, endDeadPos.x, SpeedGoToCenter);
			pos.y=Mathf.Lerp(pos.y, endDeadPos.y, SpeedGoToCenter);		
			if(!isSoundPlaying){
				// Plays once a run; the crack sound follows after 1.1 s for corn parts or 0.75 s for
				// coal parts.
				coalDeadLoopSFX.Play();
	            Invoke("DeactiveLoopSound",deadParts == cornDeadParts ? 1.1f : 0.75f);
	            isSoundPlaying = true;
        	}
		}
		else {
			toCenterDelay-=Time.deltaTime;
		}
		pos.z=Mathf.Lerp(pos.z, endDeadPos.z, 0.2f);
		tappedCoal.transform.position=pos;
		/*
		 *Particles update
		 */
		if(isCoalsDeadParticles){
			// Cooling phase: the Animator is disabled before code sets scale and rotation, which
			// are then driven by coolScaling.
			if(isCooling){
	    		if(coalDeadAnimator!=null){
	    			coalDeadAnimator.enabled=false;
	    		}
				if(isCoolingFrozen){
					deltaFactor=Mathf.Lerp(deltaFactor,0.01f, 0.05f);
				}else{
					deltaFactor=Mathf.Lerp(deltaFactor,1.5f, 0.1f);
				}
				coolDuration+=Time.deltaTime*deltaFactor;
				// Wraps past 4 keeping only the fraction, e.g. 4.03 becomes 0.03, so the curve
				// replays from its start.
				if(coolDuration>=4){
					coolDuration=coolDuration-(int)coolDuration;
				}
				float yScale=coolScaling.Evaluate(coolDuration);
		  		// Mathf.Lerp clamps t to 0..1, so the colour sits at endDestructColor whenever
		  		// yScale is 15.6 or less and only moves toward startDestructColor above that.
		  		currDestructColor.r = Mathf.Lerp(startDestructColor.r, endDestructColor.r, (4.9f-yScale/4f));
		  		currDestructColor.g = Mathf.Lerp(startDestructColor.g, endDestructColor.g, (4.9f-yScale/4f));
		  		currDestructColor.b = Mathf.Lerp(startDestructColor.b, endDestructColor.b, (4.9f-yScale/4f));
				currDestructColor.a = Mathf.Lerp(currDestructColor.a,0.2f, 0.15f);
				// Clip eases toward 1 + 2.5*yScale/4; for yScale 4 the target is 3.5.
				currDestructClip=Mathf.Lerp(currDestructClip,1f+2.5f*(yScale/4f), 0.2f);
				tappedCoal.GetComponent<Renderer>().material.SetFloat( "_DestructClip", currDestructClip);

				if(isCoolingFrozen){
					// While frozen the spin step ignores deltaFactor, so the rays keep circling
					// even as scale and colour slow down.
					collRotate+=0.05f+0.1f*yScale*yScale;

				}else{
					collRotate+=deltaFactor*(0.05f+0.1f*yScale*yScale);
				}

				// Scale grows from the size captured before cooling: with coolStartScale 200 and
				// yScale 2 this gives 200 + 140 = 340, then it is held within 150..1300.
				yScale=coolStartScale+0.35f*coolStartScale*yScale;
				yScale=Mathf.Clamp(yScale, 150, 1300);
				tappedCoal.transform.localScale=new Vector3(
					yScale,
					 yScale, 
					 yScale);
				tappedCoal.transform.Rotate(coolRotate*deltaFactor);

				// The spin axis drifts 1% per step toward a random target and picks a new one once
				// within 0.05, giving a wandering tumble.
				coolRotate.x=Mathf.Lerp(coolRotate.x, coolNextRotate.x, 0.01f);
				coolRotate.y=Mathf.Lerp(coolRotate.y, coolNextRotate.y, 0.01f);
				coolRotate.z=Mathf.Lerp(coolRotate.z, coolNextRotate.z, 0.01f);

				if(Vector3.Distance(coolRotate, coolNextRotate)<0.05f){
					coolNextRotate.Set(Random.Range(-1f, 1f), Random.Range(-1f, 1f), Random.Range(-1f, 1f));					
				}

			}else{
				// Before cooling starts, the current scale is recorded each step so cooling begins
				// from it, the colour follows the white fade, and the clip value compounds by 10%
				// per step (1, 1.1, 1.21 and so on).
				coolStartScale=tappedCoal.transform.localScale.x;
				currDestructColor=whiteFade.GetComponent<Renderer>().material.color;
				currDestructColor.a = 1f;
				currDestructClip*=1.1f;
				tappedCoal.GetComponent<Renderer>().material.SetFloat( "_DestructClip", currDestructClip);
			}
			// Applied in both phases, brightened by 5%.
			tappedCoal.GetComponent<Renderer>().material.SetColor("_ColorDestArea", currDestructColor*1.05f);
		}
		if(isRayStartExplode){
			foreach (RayPart ray in coalDeadRays){
				// rayLife counts fixed steps; a ray appears on the first step after rayLife
				// exceeds rayDelay.
				if((ray.rayLife+=1)>ray.rayDelay){
					ray.gameObject.SetActive(true);
					pos=tappedCoal.transform.position;
					// Length grows geometrically and is capped at 200: at 1.5 per step, a ray
					// starting at 1 hits the cap on its 14th visible step.
					ray.scale*=ray.raySpeedMul;
					if(ray.scale>200){
						ray.scale=200f;
					}

					// The centre is pushed out by half the ray's length along its angle plus the
					// shared spin, so one end of the ray stays near the target centre.
					pos.x+=defaultUnitSize*ray.scale*Mathf.Cos(Mathf.Deg2Rad*(ray.angle+collRotate))/2f;
					pos.y+=defaultUnitSize*ray.scale*Mathf.Sin(Mathf.Deg2Rad*(ray.angle+collRotate))/2f;
					ray.gameObject.GetComponent<Renderer>().material.color=currDestructColor;
					ray.transform.position=pos;
					ray.transform.localScale=new Vector3(Mathf.Min(ray.scale, 200f+ray.scale/10), ray.scale, 1f);
					// Rotation is only refreshed while cooling; before that, rays keep the
					// orientation set in AnimateEndGame.
					if(isCooling){
						ray.transform.rotation=Quaternion.Euler(new Vector3(0f, 0f, ray.angle+90+collRotate));
					}
				}
			}
		}
	}

	public void Restart(){
		guiController.EventSystemSetActive(true);
	}
  	//Coal particles
	public void ActivateCoalsParticles(){
		if(tappedCoal==null)return;
    	// The main texture is read before the shader swap and assigned again after it, so the dead
    	// shader shows the same texture.
    	Texture tempText = tappedCoal.GetComponent<Renderer>().material.GetTexture("_MainTex");
		tappedCoal.GetComponent<Renderer>().material.shader = coalDeadShader;
		tappedCoal.GetComponent<Renderer>().material.SetTexture("_MainTex", tempText);
    	currDestructColor.r = startDestructColor.r;
    	currDestructColor.g = startDestructColor.g;
    	currDestructColor.b = startDestructColor.b;
    	currDestructColor.a = startDestructColor.a;
		tappedCoal.GetComponent<Renderer>().material.SetColor("_ColorDestArea", currDestructColor);
		// All parts start from one point; CoalDeadParts uses only the x and y of direction.
		Vector3 partPos=new Vector3(0, 0, -2000f);
		for(int i=0; i<deadParts.Length; i++){
			CoalDeadParts part=deadParts[i];
			part.gameObject.SetActive(true);
      		part.transform.Rotate(new Vector3(0, 0, Random.Range(0f, 360f)));
      		float rAngle=Random.Range(0f, 360f);
      		float xVal=Mathf.Cos(rAngle);
     		float yVal=Mathf.Sin(rAngle);
      		part.direction.Set(xVal, yVal, partPos.z);
      		part.transform.position=partPos;
      		// The first half are large, fast parts; the rest are small, start at about 26 to 28
      		// speed and lose it more slowly (cooldown 60 to 90 instead of 150). With 7 parts,
      		// integer division makes 3 large and 4 small.
      		if(i<deadParts.Length/2){
       			part.transform.localScale=10*Vector3.one;
       			part.acceleration=Random.Range(CoalDeadParts.defAcceleration, 1.3f*CoalDeadParts.defAcceleration);
       			part.endScale=EndPartsScale;
			}else{
				part.endScale=0.3f *EndPartsScale;
       			part.acceleration=Random.Range(0.58f*CoalDeadParts.defAcceleration, 0.63f*CoalDeadParts.defAcceleration);
       			part.transform.localScale=3*Vector3.one;
      			part.accelCooldown=Random.Range(0.4f*CoalDeadParts.defAccelCooldown, 0.6f*CoalDeadParts.defAccelCooldown);
    		}
		}
		isCoalsDeadParticles=true;
	}

	/// <summary>
	/// Entry point for a death. With a target, it resets every per-run field so a previous run
	/// leaves no state, hides all parts and rays, and lays out new rays. With a null target, it
	/// only re-enables the event system through Restart.
	/// </summary>
	public void AnimateEndGame(GameObject _tappedCoal, GUIController _guiController, AudioSource crackSound, AudioSource crackLoopSound, bool isCornParts=false, float _toCenterDelay=0, float firstRayDelay=50) {
		deadLayer.SetActive(true);
		guiController=_guiController;
		coalDeadSFX=crackSound;
		coalDeadLoopSFX=crackLoopSound;
		if(_tappedCoal!=null){
			toCenterDelay=_toCenterDelay;
			isCooling=false;
			if(isCornParts){
				deadParts=cornDeadParts;	
			}else{
				deadParts=coalDeadParts;	
			}
			foreach(CoalDeadParts part in cornDeadParts){
				part.gameObject.SetActive(false);
			}

			foreach(CoalDeadParts part in coalDeadParts){
				part.gameObject.SetActive(false);
			}

			foreach (RayPart ray in coalDeadRays){
				ray.gameObject.SetActive(false);
				
			}
            tappedCoal=_tappedCoal;
			isCoalsDeadParticles=false;
			isRayStartExplode=false;
			isSoundPlaying=false;
			currDestructClip=1f;
			coolDuration=0f;
			deltaFactor=1.5f;

			coalDeadAnimator = tappedCoal.GetComponent<Animator>();
			coalDeadAnimator.enabled = true;
			whiteFadeFadeInOut.FadeInOut(guiController, whiteScreen, whiteSceenColor, fadeInDuration, fadeOutTime);
		    // Rays are spaced about evenly around 360 degrees from a random start, each gap
		    // randomised by up to 2 degrees. Every countPart-th ray (countPart is a quarter of the
		    // count) fires within firstRayDelay steps and grows more slowly; the rest wait 55 to
		    // 79 steps and grow faster.
		    int countPart=coalDeadRays.Length/4;
		    float partAngle=360f/coalDeadRays.Length;
		    float xAngle =Random.Range(0f, partAngle);
		    int counterBig=0;
		    foreach (RayPart ray in coalDeadRays){
				ray.angle=xAngle;
				ray.scale=1;
				if(counterBig%countPart==0){
					ray.rayDelay=Random.Range(0, firstRayDelay);
					ray.raySpeedMul=Random.Range(1.3f, 1.5f);
				}else{
					ray.rayDelay=Random.Range(55, 80);
					ray.raySpeedMul=Random.Range(1.5f, 2f);				
				}
				ray.rayLife=0;
				ray.transform.localScale=new Vector3(100f+ray.scale/10, ray.scale, 1f);
				ray.transform.rotation=Quaternion.Euler(new Vector3(0,0, xAngle+90));
	         	xAngle += Random.Range(partAngle-2f, partAngle+2f);
	         	counterBig++;
	    	}
	    }else{
	    	Restart();
	    }
	}
}
