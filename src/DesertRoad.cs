using UnityEngine;

public class DesertRoad : MonoBehaviour
{
    bool speedChanged;
    float carMaxSpeed, maxSpeedReduced;
    CarController carController;

     void Start()
    {
        carController = FindObjectOfType<CarController>();
        carMaxSpeed = carController.maxSpeed;
        // Half of the starting top speed, e.g. 20 becomes 10.
        maxSpeedReduced = carMaxSpeed - (carMaxSpeed / 2);
    }

    private void OnCollisionEnter2D(Collision2D other)
    {
        if (other.gameObject.tag == "Wheel" && !speedChanged)
        {
            speedChanged = true;
            carController.maxSpeed = maxSpeedReduced;
        }
    }

    private void OnCollisionExit2D(Collision2D other)
    {
        // With two wheels, the first wheel to leave restores full speed even if the other still
        // touches the road.
        if (other.gameObject.tag == "Wheel" && speedChanged)
        {
            speedChanged = false;
            carController.maxSpeed = carMaxSpeed;
        }
    }
}
