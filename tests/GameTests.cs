/*
 * Drives the game scripts through Level: each test builds level1, feeds it the same text commands
 * standard input would, and checks script fields, stub globals and reported scores. The
 * constructor runs before every test and clears the static state that outlives a level: stored
 * prefs, login and failure count, ad counters and the Social lists. All tests share that state,
 * which is why parallel runs are switched off. Time.timeScale is not reset here, because the level
 * itself restores it at start.
 */
using System.Reflection;
using UnityEngine;
using UnityEngine.Advertisements;
using Prime31;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class GameTests
{
	public GameTests()
	{
		PlayerPrefs.DeleteAll();
		GameVars.isLoggedIn = false;
		GameVars.timesFailed = Advertisement.shown = AdMobAndroid.shown = 0;
		Social.scores.Clear();
		Social.achievements.Clear();
	}

	static Level Play(params string[] commands)
	{
		var level = new Level("level1");
		// Every command must be known, so a misspelt one fails the test.
		foreach (var command in commands) Assert.True(level.Do(command));
		return level;
	}

	[Fact]
	public void GasDrivesAndSteersTheFrontWheelsAndGearsShift()
	{
		// Three frames at 500 rpm roll the model 500 × 6 × 0.1 = 300 degrees each, hence 900. 500
		// rpm in gear 0 gives 500 × 4 = 2000, and a 100 pixel drag is half lock, 22.5 degrees.
		var level = Play("gasPedalDown", "rpm 500", "steer 100", "wait 0.1");
		var wheel = level.pickup.FrontLeftWheel;
		Assert.Equal(150, wheel.motorTorque);
		Assert.Equal(2000, level.pickup.EngineRPM);
		Assert.Equal(22.5f, wheel.steerAngle);
		Assert.Equal(1, wheel.sidewaysFriction.stiffness);
		var turn = wheel.GetComponent<WheelAlignmentScript>().wheelModel.localEulerAngles;
		Assert.Equal((900, 22.5f), (turn.x, turn.y));
		level.Do("steer");
		level.Do("rpm 1000");
		Assert.Equal(20, wheel.sidewaysFriction.stiffness);
		Assert.Equal(2, level.pickup.CurrentGear);
	}

	[Fact]
	public void ShiftGearsPicksTheGearThatFitsOrKeepsTheCurrent()
	{
		var level = Play("rpm 2000");
		Assert.Equal(0, level.pickup.CurrentGear);
		level.Do("rpm 1000");
		level.Do("rpm 400");
		Assert.Equal(1, level.pickup.CurrentGear);
		level.Do("rpm 100");
		Assert.Equal(1, level.pickup.CurrentGear);
	}

	[Fact]
	public void ReverseSwapsTheSpriteAndGasDrivesBackwards()
	{
		var level = Play("transmissionControlClick", "gasPedalDown");
		Assert.Same(level.control.reverseControl, level.buttons["transmissionControlClick"].image.sprite);
		Assert.Equal(-150, level.pickup.FrontLeftWheel.motorTorque);
	}

	[Fact]
	public void BrakeHoldsTheFrontWheelsWhilePressed()
	{
		var level = Play("brakePedalDown");
		Assert.Equal(40, level.pickup.FrontLeftWheel.brakeTorque);
		level.Do("brakePedalUp");
		Assert.Equal(0, level.pickup.FrontLeftWheel.brakeTorque);
	}

	[Fact]
	public void LevelStartsUnpausedWithItsLeaderboard()
	{
		// Both are left as a pause would leave them, so the assertions show that starting a level
		// undoes them.
		Time.timeScale = 0;
		AudioListener.pause = GameVars.isLoggedIn = true;
		var level = Play();
		Assert.Equal(1, Time.timeScale);
		Assert.False(AudioListener.pause);
		Assert.Equal("textDown", level.control.hudHolder.animation.playing);
		// leaderBoardID is private, so it is read by reflection.
		Assert.Equal("LEADERBOARD_ID_LEVEL1", typeof(controlScript).GetField("leaderBoardID", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(level.control));
	}

	[Fact]
	public void PauseFreezesTimeAfterItsClipAndResumeBringsItBack()
	{
		// Pressed at clock 0.1: at 0.7 time still runs, and at 1.2 it has stopped, after the
		// one-second clip.
		var level = Play("pauseBtn", "wait 0.5");
		Assert.False(level.buttons["gasPedalDown"].interactable);
		Assert.Equal(1, Time.timeScale);
		level.Do("wait 0.5");
		Assert.Equal(0, Time.timeScale);
		level.Do("pauseResumeBtn");
		Assert.Equal(1, Time.timeScale);
		Assert.False(AudioListener.pause);
		Assert.True(level.buttons["gasPedalDown"].interactable);
	}

	[Fact]
	public void ResumeWhileThePauseWaitsKeepsTimeRunning()
	{
		Play("pauseBtn", "pauseResumeBtn", "wait 1");
		Assert.Equal(1, Time.timeScale);
	}

	[Fact]
	public void CameraButtonSwitchesToTheHeadCameraAndMirrorsAndBack()
	{
		// cameraBtn starts hidden, so it needs board and ramp before it does anything.
		var level = Play("board", "ramp", "cameraBtn");
		Assert.False(level.control.mainCamera.gameObject.activeSelf);
		Assert.True(level.control.headCamera.gameObject.activeSelf);
		Assert.True(level.control.mirrors.gameObject.activeSelf);
		level.Do("cameraBtn");
		Assert.True(level.control.mainCamera.gameObject.activeSelf);
		Assert.False(level.control.headCamera.gameObject.activeSelf || level.control.mirrors.gameObject.activeSelf);
	}

	[Fact]
	public void HitchJoinsTheTrailerOnceAndDropsItsSoundASecondLater()
	{
		// The second hitch changes nothing. With the truck at the origin and heading 0, the camera
		// stands 15 behind the midpoint at z -5.5, so at -20.5.
		var level = Play("board", "ramp", "hitch", "hitch");
		Assert.Same(level.trailer.GetComponent<Rigidbody>(), level.hitch.GetComponent<CharacterJoint>().connectedBody);
		Assert.False(level.support.activeSelf || level.truckPlace.activeSelf);
		Assert.Equal(-5.5f, level.midPoint.transform.localPosition.z);
		var rotation = level.loader.truckCamera.GetComponent<cameraRotation>();
		Assert.Equal(new[] { 15f, 15, 17 }, new[] { rotation.distance, rotation.min, rotation.max });
		Assert.Equal(-20.5f, rotation.transform.position.z);
		Assert.NotNull(level.hitch.GetComponent<AudioSource>());
		level.Do("wait 1");
		Assert.Null(level.hitch.GetComponent<AudioSource>());
	}

	[Fact]
	public void LoadingThePickupHandsTheControlsToTheTruck()
	{
		var level = Play("board");
		Assert.Same(level.truck, level.control.vehicle);
		Assert.Same(level.truck.FrontLeftWheel, level.control.FrontLeftWheel);
		Assert.Same(level.trailer.transform, level.pickup.transform.parent);
		Assert.Null(level.pickup.GetComponent<Rigidbody>());
		Assert.Equal("backAnim", level.ramp.animation.playing);
		level.Do("ramp");
		level.Do("gasPedalDown");
		Assert.Equal(1000, level.trailer.GetComponent<Rigidbody>().mass);
		Assert.Equal(-0.5f, level.trailer.GetComponent<Rigidbody>().centerOfMass.y);
		Assert.True(level.loader.trailerWheels[0].GetComponent<trailerWheelAlignment>().enabled);
		Assert.Equal(150, level.truck.FrontLeftWheel.motorTorque);
		// A collision of the trailer fails the run just as one of the vehicle would.
		level.trailer.SendMessage("OnCollisionEnter", new Collision());
		Assert.Equal("failedUpAnimation", level.control.hudHolder.animation.playing);
	}

	[Fact]
	public void ThreeTruckTriggersLoadNothing()
	{
		var level = Play();
		for (int i = 0; i < 3; i++) level.loader.gameObject.SendMessage("OnTriggerEnter", level.truckTriggers[i].GetComponent<Collider>());
		level.Do("wait 0.1");
		Assert.Same(level.pickup, level.control.vehicle);
	}

	[Fact]
	public void ParkingFinishesTheRunAndReportsIt()
	{
		GameVars.isLoggedIn = true;
		// About three seconds on the clock when parking are shown and reported as 3; a second
		// later time has stopped and one interstitial has been shown.
		var level = Play("wait 3", "park");
		Assert.Equal(1, PlayerPrefs.GetInt("level2"));
		Assert.Equal("Best Time: 3 sec", level.control.timeText.text);
		Assert.Equal(1, Time.timeScale);
		level.Do("wait 1");
		Assert.Equal(0, Time.timeScale);
		Assert.Equal(1, AdMobAndroid.shown);
		Assert.Equal(new[] { "LEADERBOARD_ID_LEVEL1=3" }, Social.scores);
		Assert.Equal(new[] { "ACHIEVEMENT_ID_LEVEL1=100" }, Social.achievements);
	}

	[Fact]
	public void BestTimeIsKeptUnlessTheRunIsQuicker()
	{
		// A stored 5 s loses to the 3 s run; a stored 2 s is kept.
		foreach (var (stored, kept) in new[] { (5, 3), (2, 2) })
		{
			PlayerPrefs.SetInt("level1_time", stored);
			Play("wait 3", "park");
			Assert.Equal(kept, PlayerPrefs.GetInt("level1_time"));
		}
	}

	[Fact]
	public void CrashFailsTheRunAndEveryThirdFailureShowsAnAd()
	{
		// timesFailed outlives each new level, so only the third crash shows a Unity Ads ad and
		// the count starts over.
		for (int i = 0; i < 3; i++)
		{
			Assert.Equal(0, Advertisement.shown);
			Play("crash", "wait 1");
			Assert.Equal(0, Time.timeScale);
		}
		Assert.Equal(1, Advertisement.shown);
		Assert.Equal(0, GameVars.timesFailed);
	}

	[Fact]
	public void DoneAndFailedShutEachOtherOut()
	{
		// Whichever comes first wins: a crashed run cannot be parked into level2, and a parked run
		// cannot then fail.
		Assert.Equal("failedUpAnimation", Play("crash", "park").control.hudHolder.animation.playing);
		Assert.Equal(0, PlayerPrefs.GetInt("level2"));
		Assert.Equal("doneUpAnimation", Play("park", "crash").control.hudHolder.animation.playing);
	}

	[Fact]
	public void RestartMainAndNextAskForTheirLevels()
	{
		// Level1 has build index 2 and the main menu index 1, while next asks by name.
		var level = Play("restartBtn");
		Assert.Equal(2, Application.levelAsked);
		level.Do("mainBtn");
		Assert.Equal(1, Application.levelAsked);
		level.Do("nextBtn");
		Assert.Equal("level2", Application.levelAsked);
	}

	[Fact]
	public void OnlyAWatchedVideoSkipsTheLevel()
	{
		// Without watch, Advertisement.result stays Failed, so no level is asked; watch sets it to
		// Finished for the next show.
		Play("skipBtn");
		Assert.Null(Application.levelAsked);
		Play("watch", "skipBtn");
		Assert.Equal(1, PlayerPrefs.GetInt("level2"));
		Assert.Equal("level2", Application.levelAsked);
	}
}
