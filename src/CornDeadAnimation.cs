/*
 * Swaps the shader on a corn object between its dead, after-dead and default looks, keeping its
 * main texture for the dead and default swaps. The dead and default swaps also add the object to
 * the level's fade list or remove it, but only while the level is playable.
 */
using UnityEngine;

public class CornDeadAnimation : MonoBehaviour {

    public Shader cornDeadShader;
    public Shader cornAfterDeadShader;
    public Shader cornDefaultShader;
    public Texture cornCoalTex;
    public GameObject rayFollowerPrefab;

    LvlScript lvlScript;
    // Use this for initialization
    void Start () {
    	lvlScript=GetComponent<LvlScript>();
    }

    public void SetDeadDataToCorn(GameObject toFollowObj){
		toFollowObj.GetComponent<Renderer>().material.shader=cornAfterDeadShader;
    }

    public void ActivateFollower(GameObject toFollowObj){
    	Texture tempText = toFollowObj.GetComponent<Renderer>().material.GetTexture("_MainTex");
		toFollowObj.GetComponent<Renderer>().material.shader=cornDeadShader;
		toFollowObj.GetComponent<Renderer>().material.SetTexture("_MainTex",tempText);
		toFollowObj.GetComponent<Renderer>().material.SetTexture("_ModTex",cornCoalTex);
		// _FlipY gets the gap between the game-over height and the field height, alongside the
		// coal texture on _ModTex.
		toFollowObj.GetComponent<Renderer>().material.SetFloat("_FlipY", (GameController.gameOverHeight-ObjPhysics.fieldSize.y));

		if(lvlScript!=null&&lvlScript.IsLevelPlayable())
			lvlScript.AddToDeadFade(toFollowObj);
    }

    public void DeActivateFollower(GameObject toFollowObj){
    	Texture tempText = toFollowObj.GetComponent<Renderer>().material.GetTexture("_MainTex");
		toFollowObj.GetComponent<Renderer>().material.shader=cornDefaultShader;
		toFollowObj.GetComponent<Renderer>().material.SetTexture("_MainTex",tempText);
		if(lvlScript!=null&&lvlScript.IsLevelPlayable())
    		lvlScript.RemoveFromFade(toFollowObj);
    }
}
