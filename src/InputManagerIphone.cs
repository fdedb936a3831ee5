/*
 * Turns player input into throttle and steer values each frame. On mobile, the touch flags acc and
 * braking ease throttle toward plus or minus 1 and device tilt sets steer; elsewhere the keyboard
 * axes set both. The touch version clears acc and braking after reading them, so they must be
 * raised again every frame.
 */
using UnityEngine;

public class InputManagerIphone : Singleton<InputManagerIphone>
{
	
    // Будем хранить здесь значения входных данных
	
	private bool keyboardSteeringInputRightNow;
	private bool keyboardThrottlingInputRightNow;
	public float smoothTime = 0.5f;
 
	public float throttle{get; private set;}
	public float steer { get; private set; }

	public float camSteer { get; private set;}

	public bool acc {get;set;}
	public bool braking {get;set;}

    void Update()
    {
		if(Application.isMobilePlatform)
		{
			throttleFunctionTouchButtonsVersion();
			steerFunctionAccelerometerVersion();
		}
		else
		{
			throttleAndSteerKeyboardVersion();
		}
	}
		

    /// <summary>
    /// Keyboard throttle is skipped while a touch flag is set. A vertical axis beyond ±0.3 marks
    /// keyboard throttling, which makes the touch version return early.
    /// </summary>
    public void throttleAndSteerKeyboardVersion()

    {
		if(acc == false && braking == false)
		{
			throttle =  Input.GetAxis("Vertical");
			if(Input.GetAxis("Vertical") < -0.3 || Input.GetAxis("Vertical") > 0.3)
				keyboardThrottlingInputRightNow = true;
			else
				keyboardThrottlingInputRightNow = false;

			
		}
		
		steer= Input.GetAxis("Horizontal");
		
    }	

	public void steerFunctionAccelerometerVersion()

	{
      
      	if(keyboardSteeringInputRightNow) return;

		float accelX = Input.acceleration.x;
		float dummy = 0;


		// With sensitivity 0.5, deadArea is Lerp(0.5, 0.5, 0.9) = 0.5, so a tilt of 0.25 gives a
		// steer of 0.5, which becomes 1 after the doubling below.
		float deadArea =Mathf.Lerp(1-Singleton<scene_manager_script>.Instance.sensitivity, 0.5f,0.9f);
		
		
		// A tilt within ±0.05 is a dead zone and gives no steer.
		if(accelX<-0.05 || accelX>0.05)
		{
			steer = Mathf.Clamp(accelX,-deadArea, deadArea) * (1/deadArea);
		}
		else
		{
			steer= 0;
		}
		 
		// After doubling, steer can reach ±2.
		steer *= 2; 
		camSteer = Mathf.SmoothDamp(camSteer,steer, ref dummy, 4 * Time.deltaTime);
	}
	
	public void throttleFunctionTouchButtonsVersion()

	{
		
		if(keyboardThrottlingInputRightNow) return;
		
		float dt = 4.0f;
		float dummy = 0;
		
		if (braking)
		{
			
			throttle = Mathf.SmoothDamp(throttle, -1, ref dummy, dt * Time.deltaTime);
		}
		else if ( acc )
		{
			
			throttle = Mathf.SmoothDamp(throttle, 1, ref dummy, dt * Time.deltaTime);
		}
		else
		{
			throttle = 0;
		}
		// The flags are used up here; the buttons must raise them again next frame or throttle
		// drops to 0.
		acc = false;
		braking = false;
	}

}
