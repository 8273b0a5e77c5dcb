using UnityEngine;

// The gameplay buttons' EventTriggers call these on press and release.
public class CarInput : MonoBehaviour
{
	public bool gasPressed;
	public bool brakePressed;

	public void PressGas ()
	{
		gasPressed = true;
	}

	public void ReleaseGas ()
	{
		gasPressed = false;
	}

	public void PressBrake ()
	{
		brakePressed = true;
	}

	public void ReleaseBrake ()
	{
		brakePressed = false;
	}

	public void ReleaseGasBrake ()
	{
		gasPressed = false;
		brakePressed = false;
	}
}
