/*
 * Passes animationState calls on to loadScript.finish, completing the truck loading.
 */
using UnityEngine;
using System;
[Serializable]
public class animHandler : MonoBehaviour
{
	 public loadTruck loadScript;
	 public  void animationState()
	 {
		loadScript.finish();
	 }
}
