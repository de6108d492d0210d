/*
 * Failure variant of the challenge panel. It shows the sub-task's failure message, or FAILED when
 * there is no sub-task. It reuses the base's 2.5-second curve animation but skips the counter and
 * slider updates.
 */
using UnityEngine;

public class ChallengeFailedPlane : ChallengeComplPlane {
    public override void RunAnimWithStars(ChallengeController challengeController)
    {
        this.challengeController = challengeController;

        if (challengeController.challenge.subTask != null)
        {
            if (challengeController.challenge.subTask.ID == (int)TaskCheckers.TASKS.BONUS_BOMB_OR_SHOCK)
            {
                string message = challengeController.challenge.subTask.failedMessage;
                // BONUS is replaced by whichever counter is larger. A tie, such as 2 shock and 2
                // bombs, yields BOMB.
                if(TaskCheckers.dataPerRound.shock > TaskCheckers.dataPerRound.bombs)
                    message = message.Replace("BONUS", "SHOCK");
                else
                    message = message.Replace("BONUS", "BOMB");

                complited.text = message;
            }
            else
            { complited.text = challengeController.challenge.subTask.failedMessage; }

        }
        else
            complited.text = "FAILED";
        endPos = transform.position;
        
        // isShow is not set here, though DestroyAtEnd still clears it.
        challengeController.currChallengeFailedPlane = this;
    }

    // Update is called once per frame
    void Update()
    {
        if (challengeController != null)
        {
            time += Time.deltaTime / 2.5f;

            if (time >= 1.0f)
            {
                this.DestroyAtEnd();
            }
            else
            {
                shiftPos.y = downDst * moveInOut.Evaluate(time);
                this.transform.position = endPos + shiftPos;
            }
        }
    }
}
