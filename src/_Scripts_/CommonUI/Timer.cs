/*
 * Shows a countdown only if the current mission level is listed in levels, with the start seconds
 * taken from time at the same index. It ticks once per second. At zero it raises TimeRunOut, which
 * ends the game unless the mission was completed first, in which case it hides this object.
 */
using UnityEngine;
using System.Collections;
using System;
using UnityEngine.UI;

public class Timer : MonoBehaviour
{
    public Text timerText;
    public GameObject timerObj;
	public float residualTime;
	public bool  timerActive;
    public int[] levels;
    public float[] time;
    bool missionComplete;

	public event Action TimeRunOut;

	void Start () {
		timerText.gameObject.SetActive (false);
        timerObj.SetActive(false);
        timerActive = false;

        // If several entries match, the last matching index sets the start time.
        int level = -1;
		for (int i = 0; i < levels.Length; i++)
        {
			if (PlayerData.missionLevel == levels[i])
            {
                level = i;
                timerText.gameObject.SetActive(true);
                timerObj.SetActive(true);
                timerActive = true;
                TimeRunOut += OnTimeRunOut;
			}
		}

        if (level != -1)
        {
            StartCountDown(time[level]);
        }

        GameManager.instance.taskController.MissionCompleted += PlayerCompletedMission;
	}

	private void PlayerCompletedMission()
	{
		missionComplete = true;
	}
    
	void OnTimeRunOut()
    {
		if (!missionComplete)
        {
			GameManager.instance.GameOver();
		}
        else
        {
            gameObject.SetActive (false);
		}
	}

	public void StartCountDown(float seconds)
	{
		residualTime = seconds;
		var m = TimeSpan.FromSeconds(residualTime);
		// Shows minutes and seconds only: 125 s gives "02:05", and 3700 s gives "01:40" because
		// the hours are dropped.
		timerText.text = string.Format("{0:D2}:{1:D2}", m.Minutes, m.Seconds);
		StartCoroutine(CountDown());
	}

	IEnumerator CountDown()
	{
		// Counts down in whole seconds from any start value. A start of 2.5 goes 1.5, 0.5, then
		// -0.5, which UpdateText clamps to 0 before the loop ends.
		while(residualTime > 0)
		{
			yield return new WaitForSeconds(1);
			residualTime--;
			UpdateText();
		}

		TimeRunOut();
	}

	void UpdateText()
	{
		if(residualTime < 0)
		{
			residualTime = 0;
		}
		var m = TimeSpan.FromSeconds(residualTime);
		timerText.text = string.Format("{0:D2}:{1:D2}", m.Minutes, m.Seconds);
	}

	/// <summary>
	/// The loop reads residualTime on every tick, so added time lengthens a running countdown.
	/// </summary>
	public void AddTime(float amountOfTime)
	{
		residualTime += amountOfTime;
	}
}
