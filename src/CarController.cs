/*
 * Drives every WheelJoint2D on the car from the scene's CarInput each frame; gas wins when both
 * pedals are held. CarJump adds an upward impulse. Start must run before Update, which fills the
 * fields.
 */
using UnityEngine;

public class CarController : MonoBehaviour
{
	public float maxSpeed = 20f;
	public float jumpForce = 10f;
	public Sprite[] carSprites;

	private Rigidbody2D body;
	private WheelJoint2D[] wheelJoints;
	private CarInput carInput;

	void Start ()
	{
		body = GetComponent<Rigidbody2D> ();
		wheelJoints = GetComponents<WheelJoint2D> ();
		carInput = FindObjectOfType<CarInput> ();
	}

	void Update ()
	{
		foreach (WheelJoint2D wheelJoint in wheelJoints) {
			JointMotor2D motor = wheelJoint.motor;
			// A negative motor speed turns the wheels clockwise, which drives the car forward.
			if (carInput.gasPressed) {
				motor.motorSpeed = -maxSpeed;
			} else if (carInput.brakePressed) {
				motor.motorSpeed = maxSpeed;
			}
			wheelJoint.motor = motor;
			// With no pedal held the motor is turned off, though it keeps its last speed.
			wheelJoint.useMotor = carInput.gasPressed || carInput.brakePressed;
		}
	}

	public void CarJump ()
	{
		body.AddForce (Vector2.up * jumpForce, ForceMode2D.Impulse);
		SoundManager.instance.PlayJumpSound ();
	}
}
