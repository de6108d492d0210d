/*
 * Panel showing a challenge's progress. RunAnimWithStars binds a ChallengeController and fills the
 * level label, status text and slider. Update then moves the panel along moveInOut for 2.5
 * seconds, refreshing the counter and slider, and finally destroys it. The static isShow flag,
 * shared by all instances, is set in RunAnimWithStars and cleared in DestroyAtEnd.
 */
using UnityEngine;
using UnityEngine.UI;

public class ChallengeComplPlane : MonoBehaviour {
    public static bool isShow = false;
    public Text challengeLvl;
    public Text complited;
    public GameController gameController;
    public Slider slider;
    public AnimationCurve moveInOut;
    public float downDst = 0;

    protected ChallengeController challengeController;
    /// <summary>
    /// Normalized animation time, running from 0 to 1 over 2.5 seconds.
    /// </summary>
    protected float time = 0;
    protected Vector3 endPos = new Vector3();
    protected Vector3 shiftPos = new Vector3(0, 0, 0);
    protected bool isComplited = false;

    public virtual void RunAnimWithStars(ChallengeController challengeController)
    {
        this.challengeController = challengeController;
        // The displayed level is one-based, so _lvl 0 shows CHALLENGE 1.
        challengeLvl.text = "CHALLENGE " + (challengeController._lvl + 1);
        isComplited = challengeController.IsComplited();
        if (challengeController.IsComplited())
            complited.text = "COMPLETED";
        else
            complited.text = "" + challengeController.challenge.mainTask.counter;

        slider.maxValue = challengeController.challenge.mainTask.curr_limmit;
        slider.value = challengeController.challenge.mainTask.counter;
        // The panel's current position becomes the base that the vertical offset is added to.
        endPos = transform.position;
        isShow = true;
        challengeController.currChallengeComplPlane = this;
    }

    // Update is called once per frame
    void Update()
    {
        // Nothing animates until RunAnimWithStars supplies a controller.
        if (challengeController != null)
        {
            // Dividing by 2.5 makes time reach 1 after 2.5 seconds; 1.25 seconds gives 0.5.
            time += Time.deltaTime / 2.5f;

            if (time >= 1.0f) 
            {
                this.DestroyAtEnd();
            }
            else 
            {
                // The curve value at time scales downDst, so a curve value of 1 shifts the panel
                // by downDst along y.
                shiftPos.y = downDst * moveInOut.Evaluate(time);
                this.transform.position = endPos +  shiftPos;
                // isComplited was captured at start, so a completed panel keeps showing COMPLETED
                // while an incomplete one shows the live counter.
                complited.text = isComplited ? "COMPLETED" : "" + challengeController.challenge.mainTask.counter;
                slider.maxValue = challengeController.challenge.mainTask.curr_limmit;
                slider.value = challengeController.challenge.mainTask.counter;
            }
        }
    }

    public void DestroyAtEnd()
    {
        isShow = false;
        // Destroy removes the whole game object, not just this component.
        GameObject.Destroy(gameObject);
        
    }
}
