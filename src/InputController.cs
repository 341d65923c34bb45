/*
 * Stores button states set from outside and turns them into control values. CtrlsValues packs
 * steer into x, accel into y (0 or 1) and brake into z (-1 or 0). Steering comes from the
 * accelerometer when inputType is 0 and from buttons when it is 1. Any other type keeps the last
 * steerValue. After SetTutorialLvl, presses and steering are also reported to the Tutorial.
 */
using UnityEngine;

public class InputController : MonoBehaviour
{ 
	private int inputType;

	// Button state
	private bool accelerate;
	private bool brake;
	private bool leftSteer;
	private bool rightSteer;

	// Controls values
	private float brakeValue;
	private float steerValue;
	private float accelValue;

	// Tutorial mode
	private bool tutorialMode;
	private Tutorial tutorial;
	
	public int InputType
	{
		set
		{
			inputType = value;
		}
	}
	
	//Button state
	public bool Accelerate
	{
		set
		{
			accelerate = value;
			// The tutorial is notified on every assignment, including a release to false.
			if (tutorialMode) 
			{
				tutorial.AccelPressed ();
			}
		}
	}
	
	public bool Brake
	{
		set
		{
			brake = value;
			if (tutorialMode) 
			{
				tutorial.BrakePressed ();
			}
		}
	}
	
	public bool LeftSteer
	{
		set
		{
			leftSteer = value;
		}
	}
	
	public bool RightSteer
	{
		set
		{
			rightSteer = value;
		}
	}
	
	public float SteerValue
	{
		get
		{
			// Accelerometr
			if(inputType == 0)
			{
				// The tilt is doubled, and results under 0.07 (raw tilt under 0.035) are zeroed as
				// a dead zone.
				steerValue = Input.acceleration.x * 2;
				if(Mathf.Abs(steerValue) < 0.07f)
				{
					steerValue = 0;
				}
			}
			// Buttons
			else if(inputType == 1)
			{
				// If both buttons are held, left wins.
				if(leftSteer)
				{
					steerValue = -1;
				}
				else if(rightSteer)
				{
					steerValue = 1;
				}
				else
				{
					steerValue = 0;
				}
			}
			
			// If we play tutorial and steer rotation is in the proccess -- do tutorial steering state
			if(tutorialMode && Mathf.Abs (steerValue) > 0f)
			{
				tutorial.SteerRotate ();
			}
			
			return steerValue;
		}
	}
	
	public float BrakeValue
	{
		get
		{
			if(brake)
			{
				brakeValue = -1;
			}
			else
			{
				brakeValue = 0;
			}
			brakeValue = Mathf.Clamp(brakeValue, -1f, 0f);
			
			return brakeValue;
		}
	}
	
	public float AccelValue
	{
		get
		{
			if(accelerate)
			{
				accelValue = 1;
			}
			else
			{
				accelValue = 0;
			}
			accelValue = Mathf.Clamp01(accelValue);
			
			return accelValue;
		}
	}
	
	public void SetTutorialLvl(Tutorial _tutorial)
	{
		tutorialMode = true;
		tutorial = _tutorial;
	}
	
	private Vector3 ctrlsVector3;
	
	public Vector3 CtrlsValues()
	{
		ctrlsVector3.x = SteerValue;
		ctrlsVector3.y = AccelValue;
		ctrlsVector3.z = BrakeValue;
		
		return ctrlsVector3;
	}
}
