using UnityEngine;

public class DesertRoad : MonoBehaviour
{
    bool speedChanged;
    int wheelsOnRoad;
    float carMaxSpeed, maxSpeedReduced;
    CarController carController;

     void Start()
    {
        // The car's limit is read once here, so carMaxSpeed is the value every later exit
        // restores.
        carController = FindObjectOfType<CarController>();
        carMaxSpeed = carController.maxSpeed;
        // Half the limit: a maxSpeed of 20 gives 20 - 10 = 10.
        maxSpeedReduced = carMaxSpeed - (carMaxSpeed / 2);
    }

    private void OnCollisionEnter2D(Collision2D other)
    {
        if (other.gameObject.tag == "Wheel")
            wheelsOnRoad++;
        // Only the first wheel to touch lowers the limit; later wheels just add to the count.
        if (other.gameObject.tag == "Wheel" && !speedChanged)
        {
            speedChanged = true;
            carController.maxSpeed = maxSpeedReduced;
        }
    }

    private void OnCollisionExit2D(Collision2D other)
    {
        // Full speed comes back only when the last wheel on the road leaves it.
        if (other.gameObject.tag == "Wheel" && --wheelsOnRoad == 0 && speedChanged)
        {
            speedChanged = false;
            carController.maxSpeed = carMaxSpeed;
        }
    }
}
