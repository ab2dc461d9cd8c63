/*
 * Handles the HUD buttons of a level: pedal and transmission buttons write gasInput into vehicle
 * and brake torque into the two front wheel colliders, while the pause, done and failed paths play
 * HUD animations, disable control buttons, pause audio and start waitTime to freeze time once the
 * animation has run. fireDone also records the best time and next-level unlock in PlayerPrefs and,
 * when signed in, reports the score to the leaderboard whose id Start read from the levelData
 * resource. loadTruck can reassign vehicle, wheels and mainCamera during play.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System;
using System.Xml;
using System.IO;
using UnityEngine.Advertisements;
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using Prime31;
[Serializable]
public class controlScript : MonoBehaviour
{
	 public DriveScript vehicle;
	 public WheelCollider FrontLeftWheel;
	 public WheelCollider FrontRightWheel;
	 public GameObject hudHolder;

	 /// <summary>
	 /// Read only when gas is pressed, so toggling while the pedal is held changes direction at the
	 /// next press.
	 /// </summary>
	 bool reverse;
	 bool isPause;

	 private Image transmissionControl;
	 private Sprite forwardControl;
	 public Sprite reverseControl;
	 public Text timeText;
	 public Camera mainCamera;
	 public Camera headCamera;
	 public Transform mirrors;
	 public Transform mirrorsT;
	 public attachTrailer trailerScript;

	 GameObject[] controlBtns;
	 public Parkingspace parkingScript;
	 /// <summary>
	 /// Keeps the fail or finish ad to once per scene load.
	 /// </summary>
	 private bool oneTimeDisplay;

	 private string leaderBoardID;
	 private int allTimes;

	 /// <summary>
	 /// Together with finished, lets only the first of fireDone and fireFailed run.
	 /// </summary>
	 private bool failed;
	 private bool finished;

	 void Start()
	 {
		if(!AdMobAndroid.isInterstitialReady()) AdMobAndroid.requestInterstitial("ADMOB_INTERSTITIAL_UNIT_ID");

		// Time scale and audio pause outlast scene loads, so a restart or next level from a paused
		// screen would start frozen without this reset.
		Time.timeScale=1;
		AudioListener.pause=false;
		transmissionControl = GameObject.Find("btn_transmission").GetComponent<Image>();
		forwardControl = transmissionControl.sprite;
		controlBtns = GameObject.FindGameObjectsWithTag("controlButton");

		if(GameVars.isLoggedIn)
		{
			// Scans each level element; one whose id matches the scene name supplies its text as
			// leaderBoardID. When not signed in, leaderBoardID stays null.
			TextAsset textAsset = (TextAsset)Resources.Load("levelData");

			if(textAsset!= null)
			{
				XmlTextReader levelReader = new XmlTextReader(new StringReader(textAsset.text));

				while(levelReader.Read())
				{
					if(levelReader.NodeType == XmlNodeType.Element) 
					{
						if(levelReader.Name == "level")
						{
							if(levelReader.GetAttribute("id") == Application.loadedLevelName)
							{
								leaderBoardID = levelReader.ReadElementString();
							}
						}
					}
				}
			}
		}

		// These two levels open with the message panel, which closeMessage hides.
		if(Application.loadedLevelName =="level1") hudHolder.animation.Play("textDown"); 
		else if(Application.loadedLevelName == "level15") hudHolder.animation.Play("textDown"); 

	 }
	
	 public void transmissionControlClick()
	 {
		if(!reverse)
		{
			reverse = true;
			transmissionControl.sprite = reverseControl;
		}
		else
		{
			reverse = false;
			transmissionControl.sprite = forwardControl;
		}

	 }
	 /// <summary>
	 /// DriveScript multiplies torque by this value, so reverse drives backward.
	 /// </summary>
	 public void gasPedalDown()
	 {
		if(reverse)
		{
			vehicle.gasInput = -1;
		}
		else
		{
			vehicle.gasInput = 1;
		}
	 }
	 public void gasPedalUp()
	 {	
		vehicle.gasInput = 0;
	 }
	 /// <summary>
	 /// Brakes only the front wheels, with a fixed torque of 40.
	 /// </summary>
	 public void brakePedalDown()
	 {
		FrontLeftWheel.brakeTorque = 40;
		FrontRightWheel.brakeTorque = 40;
	 }
	 public void brakePedalUp()
	 {
		FrontLeftWheel.brakeTorque = 0;
	    FrontRightWheel.brakeTorque = 0;	
	 }
	 /// <summary>
	 /// Audio is paused before waitTime starts, so when the wait ends after hudHolder's default
	 /// clip length, time is stopped.
	 /// </summary>
	 public void pauseBtn()
	 {
		 AudioListener.pause = true;
		 foreach(GameObject controlButton in controlBtns ) controlButton.GetComponent<Button>().interactable = false;
		 hudHolder.animation.Play("pauseUpAnimation");
		 StartCoroutine(waitTime(hudHolder.animation.clip.length, false, false));
	 }

	 /// <summary>
	 /// A pending pause wait still finishes, but sees audio unpaused and leaves time running.
	 /// </summary>
	 public void pauseResumeBtn()
	 {
		 AudioListener.pause=false;
		 // With no delay, waitTime starts time again so the down animation can run.
		 StartCoroutine(waitTime(0, false, false));
		 hudHolder.animation.Play("pauseDownAnimation");
		 foreach(GameObject controlButton in controlBtns ) controlButton.GetComponent<Button>().interactable = true;
	 }

	 public void closeMessage()
	 {
		hudHolder.animation.Play("textUp");
	 }

	 public void restartBtn()
	 {
		Application.LoadLevel(Application.loadedLevel);
	 }

	 public void mainBtn()
	 {
		Application.LoadLevel(1);
	 }

	 public void fireDone()
	 {
		if(!failed && !finished)
		{
			hudHolder.animation.Play("doneUpAnimation");
			finished = true;
			Destroy(mainCamera.GetComponent<cameraRotation>());
			Destroy(headCamera.GetComponent<cameraRotation>());
			StartCoroutine(waitTime(hudHolder.animation.clip.length, false, true));
			AudioListener.pause = true;

			foreach(GameObject controlButton in controlBtns ) 
			{
				controlButton.GetComponent<Button>().interactable = false;
			}

			// Marks the next level as unlocked under a key named after it.
			PlayerPrefs.SetInt(parkingScript.nextLevelName, 1);
			
			var time = Time.timeSinceLevelLoad;

			// A stored 0 counts as no record; e.g. a first finish at 42.7 s stores 42, and a later
			// 40.2 s stores 40, since 42 > 40.2.
			if(PlayerPrefs.GetInt (Application.loadedLevelName + "_time", 0)==0)
			{
				PlayerPrefs.SetInt (Application.loadedLevelName + "_time", (int)time);
			}
			else if (PlayerPrefs.GetInt (Application.loadedLevelName + "_time", 0) > time)
			{
				PlayerPrefs.SetInt (Application.loadedLevelName + "_time", (int)time);
			}
			
			timeText.text = "Best Time: " +PlayerPrefs.GetInt (Application.loadedLevelName + "_time") + " sec";

			if(GameVars.isLoggedIn)
			{
				// Reports the stored best time, not this run's time.
				Social.ReportScore(PlayerPrefs.GetInt (Application.loadedLevelName + "_time"), leaderBoardID, OnSubmitScore);

				if(Application.loadedLevelName == "level1") Social.ReportProgress ("ACHIEVEMENT_ID_LEVEL1", 100.0f, OnSubmitAchievement);
				else if(Application.loadedLevelName == "level3") Social.ReportProgress ("ACHIEVEMENT_ID_LEVEL3", 100.0f, OnSubmitAchievement);
				else if(Application.loadedLevelName == "level5") Social.ReportProgress ("ACHIEVEMENT_ID_LEVEL5", 100.0f, OnSubmitAchievement);
				else if(Application.loadedLevelName == "level10") Social.ReportProgress ("ACHIEVEMENT_ID_LEVEL10", 100.0f, OnSubmitAchievement);
				else if(Application.loadedLevelName == "level15") Social.ReportProgress ("ACHIEVEMENT_ID_LEVEL15", 100.0f, OnSubmitAchievement);


			}
		}
	 }

	 public void nextBtn()
	 {
		Application.LoadLevel(parkingScript.nextLevelName);
	 }

	 /// <summary>
	 /// Same shutdown as fireDone without saving; waitTime receives failed so the fail ad counter
	 /// runs.
	 /// </summary>
	 public void fireFailed()
	 {
		if(!finished && !failed)
		{
			hudHolder.animation.Play("failedUpAnimation");
			failed = true;
			Destroy(mainCamera.GetComponent<cameraRotation>());
			Destroy(headCamera.GetComponent<cameraRotation>());
			StartCoroutine(waitTime(hudHolder.animation.clip.length, true, false));
			AudioListener.pause = true;
			foreach(GameObject controlButton in controlBtns ) 
			{
				controlButton.GetComponent<Button>().interactable = false;
			}
		}
	}

	public void cameraBtn()
	{
		// Mirror objects show only in the head camera view.
		if(mainCamera.gameObject.activeSelf)
		{
			mainCamera.gameObject.SetActive(false);
			headCamera.gameObject.SetActive(true);
			mirrors.gameObject.SetActive(true);
			mirrorsT.gameObject.SetActive(true);
		}
		else
		{
			mirrors.gameObject.SetActive(false);
			mirrorsT.gameObject.SetActive(false);

			headCamera.gameObject.SetActive(false);
			mainCamera.gameObject.SetActive(true);
		}
	}
	 /// <summary>
	 /// Sets the time scale after the delay: stopped while audio is paused, else running. A call
	 /// made while another is still waiting is dropped.
	 /// </summary>
	 IEnumerator waitTime(float time, bool failed,  bool finished)
	 {
		if(!isPause)
		{
			isPause = true;
			yield return new WaitForSeconds(time);

			// Time follows the audio pause, so a resume pressed during the wait is not undone.
			Time.timeScale = AudioListener.pause ? 0 : 1;
		
			if(failed)
			{
				if(!oneTimeDisplay)
				{
					// e.g. from a count of 0, failures count 1, then 2, and the third shows the ad
					// and resets to 0.
					if(GameVars.timesFailed > 1)
					{

						Advertisement.Show();

						GameVars.timesFailed = 0;
					}
					else
					{
						GameVars.timesFailed++;
					}

					// Set even when no ad was shown, so only the first fail result per scene load
					// touches the counter.
					oneTimeDisplay = true;
				}
			}
			else if(finished)
			{
				if(!oneTimeDisplay)
				{
					AdMobAndroid.displayInterstitial();
					
					oneTimeDisplay = true;
				}
			}
			 isPause = false;
		}
	}
	 /// <summary>
	 /// Requests a rewarded video; handleShowResult unlocks and loads the next level only when it
	 /// plays to the end.
	 /// </summary>
	 public void skipBtn()
	 {
		ShowOptions options = new ShowOptions();
		options.resultCallback = handleShowResult;

		Advertisement.Show("rewardedVideo", options);
	 }

	 private void handleShowResult(ShowResult result)
     {
		if (result == ShowResult.Finished) 
		{
			PlayerPrefs.SetInt (parkingScript.nextLevelName, 1);
			Application.LoadLevel(parkingScript.nextLevelName);
		}
     }

	 /// <summary>
	 /// Score and achievement callbacks ignore the result.
	 /// </summary>
	 public void OnSubmitScore(bool result)
	 {
	}

	 public void OnSubmitAchievement(bool result)
	{
	}
	
}
