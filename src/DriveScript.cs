/*
 * Turns gasInput and steeringInput into wheel torque and steering each frame. Update sets sideways
 * friction for all four wheels, scales drag with speed, derives EngineRPM from the front wheels
 * and current gear, lets ShiftGears change gear, then applies front-wheel torque and steer angle.
 */
using UnityEngine;
using System;
[Serializable]
public class DriveScript : MonoBehaviour {
	 public WheelCollider FrontLeftWheel;
	 public WheelCollider FrontRightWheel;
	 public WheelCollider BackLeftWheel;
	 public WheelCollider BackRightWheel;
	
	 public float[] GearRatio;
	 public int CurrentGear;
	
	 public int gasInput;
	 public bool brakeInput;
	 public TouchSteering steeringInput;
	
	 public controlScript ingame;

	 public Transform centerOfM;

	 public float EngineTorque;
	 public float MaxEngineRPM;
	 public float MinEngineRPM;
	 public float EngineRPM;
	
	 public DriveScript()
	 {
		EngineTorque=600.0F;
		MaxEngineRPM=3000.0F;
		MinEngineRPM=1000.0F;
	 }
	 public virtual void Awake()
	 {
		// Avoid the iDevice to Sleep.
		Screen.sleepTimeout=-1;
	 }
	
	 public virtual void Start()
	 {
		// centerOfMass is in this body's local space, so centerOfM's localPosition matches it when
		// centerOfM is a direct child.
		GetComponent<Rigidbody>().centerOfMass = centerOfM.localPosition;
	 }
	
	 public virtual void Update()
	 {
		WheelFrictionCurve friction;

		// Reads the angle set at the end of the previous Update: any nonzero angle gives stiffness
		// 1, straight wheels get 20.
		if(FrontLeftWheel.steerAngle>0 || FrontLeftWheel.steerAngle<0) 
		{
			friction = FrontLeftWheel.sidewaysFriction;
			friction.stiffness=1;
			FrontLeftWheel.sidewaysFriction = friction;
			friction = FrontRightWheel.sidewaysFriction;
			friction.stiffness=1;
			FrontRightWheel.sidewaysFriction = friction;
			friction = BackLeftWheel.sidewaysFriction;
			friction.stiffness=1;
			BackLeftWheel.sidewaysFriction = friction;
			friction = BackRightWheel.sidewaysFriction;
			friction.stiffness=1;
			BackRightWheel.sidewaysFriction = friction;
		}
		else
		{
			friction = FrontLeftWheel.sidewaysFriction;
			friction.stiffness=20;
			FrontLeftWheel.sidewaysFriction = friction;
			friction = FrontRightWheel.sidewaysFriction;
			friction.stiffness=20;
			FrontRightWheel.sidewaysFriction = friction;
			friction = BackLeftWheel.sidewaysFriction;
			friction.stiffness=20;
			BackLeftWheel.sidewaysFriction = friction;
			friction = BackRightWheel.sidewaysFriction;
			friction.stiffness=20;
			BackRightWheel.sidewaysFriction = friction;	
		}
		
		//Drag input to velocity ratio.
		GetComponent<Rigidbody>().drag=GetComponent<Rigidbody>().velocity.magnitude / 20.0F;
		
		// e.g. front wheels at 300 and 320 rpm in ratio 4 give 1240.
		EngineRPM = (FrontLeftWheel.rpm + FrontRightWheel.rpm)/2 * GearRatio[CurrentGear];

		ShiftGears();
		
		// Only the front wheels are driven; e.g. 600 / 4 = 150 at full gas.
		FrontLeftWheel.motorTorque = (EngineTorque / GearRatio[CurrentGear]) * gasInput;
		FrontRightWheel.motorTorque = (EngineTorque / GearRatio[CurrentGear]) * gasInput;

		FrontLeftWheel.steerAngle = 45 * steeringInput.normalizedTurn; //45 = steering angle
		FrontRightWheel.steerAngle = 45 * steeringInput.normalizedTurn;
	 }

	 public virtual void ShiftGears()
	 {
		var AppropriateGear = 0;
		
		// Picks the first index whose ratio keeps front-left rpm times ratio under MaxEngineRPM,
		// else keeps the gear; e.g. ratios {4,3,2} at 800 rpm: 3200 fails, 2400 passes, gear 1.
		if (EngineRPM >= MaxEngineRPM)
		{
			AppropriateGear = CurrentGear;
			for(int i = 0 ; i < GearRatio.Length; i ++ ) 
			{
				if (FrontLeftWheel.rpm * GearRatio[i] < MaxEngineRPM)
				{
					AppropriateGear = i;
					break;
				}
			}
			CurrentGear = AppropriateGear;
		}
		
		// Uses the EngineRPM from before any shift above. With negative wheel rpm no product
		// exceeds MinEngineRPM, so the gear is kept.
		if (EngineRPM <= MinEngineRPM)
		{
			AppropriateGear = CurrentGear;
			for(var j = GearRatio.Length-1 ; j >= 0; j -- ) 
			{
				if (FrontLeftWheel.rpm * GearRatio[j]  > MinEngineRPM )
				{	
					AppropriateGear = j;
					break;
				}
			}
			CurrentGear = AppropriateGear;
		}
	 }
}
