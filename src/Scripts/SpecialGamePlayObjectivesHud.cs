/*
 * Shows the objective HUD for a special gameplay section. OnActivate stores the section data and
 * greys the ball icons. Score updates then show progress against that data's target.
 * OnObjectiveComplete shows the target as reached and turns the icons white. OnActivate must come
 * before the score calls, which read the stored data.
 */
using UnityEngine;
using UnityEngine.UI;

public class SpecialGamePlayObjectivesHud : MonoBehaviour {

    public GameObject hudBloc;

    public Text scoreText;

    private SpecialGamePlayData currentGPData;

    public Image specialGameplayIcon, ballIcon, ballBlocImage;

    public void OnActivate(SpecialGamePlayData data ) {

        currentGPData = data;

        specialGameplayIcon.sprite = currentGPData.icon;

        hudBloc.SetActive(true);

        ballBlocImage.color = Color.grey;

        ballIcon.color = Color.grey;
    }

    public void OnDeactivate() {

        hudBloc.SetActive(false);
    }

    /// <summary>
    /// For example, a score of 4 against a target of 10 shows "4 / 10".
    /// </summary>
    public void OnScoreUpdate(int score) {

        scoreText.text = score + " / " + currentGPData.objectiveToReach;
    }

    public void OnObjectiveComplete() {

        scoreText.text = currentGPData.objectiveToReach + "/" + currentGPData.objectiveToReach;

        ballBlocImage.color = Color.white;

        ballIcon.color = Color.white;
    }

}
