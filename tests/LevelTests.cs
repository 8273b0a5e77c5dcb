/*
 * Builds level scenes in the stub engine and checks how driving, coins and the finish line behave.
 * BuildLevel loads a scene and sets up the UIManager, a Canvas whose CarInput is driven by gas and
 * brake event triggers, and a tagged car with a sprite, a collider, a coin counter and one
 * WheelJoint2D per wheel. Each level test runs FirstFrame before acting. It then presses triggers,
 * sends collision messages and calls Host.Update, and reads back the joints, sounds, PlayerPrefs
 * and Android calls. The last test uses only UserData, with no scene.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class LevelTests : SceneTest
{
    CarController car;
    CarInput input;
    EventTrigger gas, brake;
    GameObject[] wheels;

    /// <summary>
    /// Read from the car each time, so every assert sees the joints' current motor state;
    /// BuildLevel adds one joint per wheel.
    /// </summary>
    WheelJoint2D[] Joints => car.GetComponents<WheelJoint2D>();

    // A level: its UIManager, the Canvas with the gameplay buttons, and the car with its wheels.
    void BuildLevel(string scene)
    {
        // Set before the scene loads so the level runs under the USA theme; the finish test later
        // reads the USA unlock key.
        PlayerPrefs.SetString("SelectedTheme", "USA");
        SceneManager.LoadScene(scene);
        MakeUIManager();
        input = Make<Canvas>("Canvas").gameObject.AddComponent<CarInput>();
        gas = GameplayButton("Gas", input.PressGas, input.ReleaseGas);
        brake = GameplayButton("Brake", input.PressBrake, input.ReleaseBrake);
        car = Make<CarController>("Car", tag: "PlayerBody");
        car.gameObject.AddComponent<Rigidbody2D>();
        car.gameObject.AddComponent<AudioSource>();
        car.gameObject.AddComponent<CoinManager>();
        // The order is drive, jump, happy; the finish test expects the car's SpriteRenderer to end
        // on the one named happy.
        car.carSprites = new[] { new Sprite { name = "drive" }, new Sprite { name = "jump" }, new Sprite { name = "happy" } };
        Make<SpriteRenderer>("Sprite", car.gameObject);
        // The car has no Collider2D of its own, so car.GetComponentInChildren<Collider2D>() looks
        // past the car and its Sprite child and returns this Player collider.
        Make<Collider2D>("Player", car.gameObject, "Player");
        // The wheels are not children of the car; they are tagged Wheel and stand on their own.
        wheels = new[] { Go("Wheel", tag: "Wheel"), Go("Wheel", tag: "Wheel") };
        foreach (GameObject wheel in wheels)
        {
            wheel.AddComponent<Rigidbody2D>();
            car.gameObject.AddComponent<WheelJoint2D>();
        }
    }

    EventTrigger GameplayButton(string name, UnityAction press, UnityAction release)
    {
        // Each button sits under the Canvas with the ButtonGameplay tag, and the finish test
        // expects it to be disabled and its EventTrigger removed.
        EventTrigger trigger = Make<Button>(name, input.gameObject, "ButtonGameplay").gameObject.AddComponent<EventTrigger>();
        // Entry 0 is PointerDown and entry 1 is PointerUp, so the indexes below add press to the
        // down entry and release to the up entry.
        trigger.triggers.Add(new EventTrigger.Entry { eventID = EventTriggerType.PointerDown });
        trigger.triggers.Add(new EventTrigger.Entry { eventID = EventTriggerType.PointerUp });
        trigger.triggers[0].callback.AddListener(press);
        trigger.triggers[1].callback.AddListener(release);
        return trigger;
    }

    [Fact]
    public void GasAndBrakeDriveTheWheelsAndTheDesertRoadHalvesTheSpeed()
    {
        BuildLevel("EgyptLevel2");
        DesertRoad road = Make<DesertRoad>("Road");
        FirstFrame();
        Assert.All(Joints, joint => Assert.False(joint.useMotor));
        gas.OnPointerDown();
        Host.Update();
        // Gas drives every joint's motor at -20 and brake drives it at +20; releasing both turns
        // the motors off.
        Assert.All(Joints, joint => Assert.True(joint.useMotor && joint.motor.motorSpeed == -20f));
        gas.OnPointerUp();
        brake.OnPointerDown();
        Host.Update();
        Assert.All(Joints, joint => Assert.True(joint.useMotor && joint.motor.motorSpeed == 20f));
        brake.OnPointerUp();
        Host.Update();
        Assert.All(Joints, joint => Assert.False(joint.useMotor));

        gas.OnPointerDown();
        // SendMessage goes through Host.Call, so the road's collision handler runs even if it is
        // private.
        road.SendMessage("OnCollisionEnter2D", new Collision2D { gameObject = wheels[0] });
        Host.Update();
        // While wheel 0 touches the road, the gas speed of -20 is halved to -10; after the exit
        // message it returns to -20.
        Assert.Equal(-10f, Joints[0].motor.motorSpeed);
        road.SendMessage("OnCollisionExit2D", new Collision2D { gameObject = wheels[0] });
        Host.Update();
        Assert.Equal(-20f, Joints[0].motor.motorSpeed);
    }

    [Fact]
    public void ACoinTheCarTouchesCountsOnceAndDisappears()
    {
        BuildLevel("USALevel1");
        Collider2D coin = Make<Collider2D>("Coin", tag: "Coin");
        FirstFrame();
        // The same coin is entered twice, yet it counts once: the coin total is 1, the coin is
        // deactivated and the coin sound plays once.
        car.SendMessage("OnTriggerEnter2D", coin);
        car.SendMessage("OnTriggerEnter2D", coin);
        Assert.Equal(1, car.GetComponent<CoinManager>().coinsCollected);
        Assert.Equal(1, Coins);
        Assert.False(coin.gameObject.activeSelf);
        Assert.Single(Sounds, "coinSound");
    }

    [Fact]
    public void TheFinishLineEndsTheLevelAndUnlocksTheNextOne()
    {
        BuildLevel("USALevel3");
        Text levelText = Make<Text>("LevelText", tag: "LevelText");
        PauseButton pause = Make<PauseButton>("Pause");
        pause.gameObject.AddComponent<Button>();
        pause.panelOverlay = Go("Overlay");
        pause.panelCompleted = Go("Completed");
        pause.panelCompleted.AddComponent<Animator>();
        Make<Text>("Coins", pause.panelCompleted);
        pause.panelOverlay.SetActive(false);
        pause.panelCompleted.SetActive(false);
        EndLevel finish = Make<EndLevel>("Finish");
        finish.fireworks = Make<ParticleSystem>("Fireworks");
        finish.fireworks.gameObject.SetActive(false);
        finish.flagAnimation = Make<Animator>("Flag");
        // Set before the finish so the completed panel can show "x 2".
        car.GetComponent<CoinManager>().coinsCollected = 2;
        FirstFrame();
        // The 3 matches the scene name USALevel3.
        Assert.Equal("关卡 3", levelText.text);
        // Gas is still held when the car crosses, so the asserts show that the finish releases it
        // and stops the motors.
        gas.OnPointerDown();

        Collider2D player = car.GetComponentInChildren<Collider2D>();
        finish.SendMessage("OnTriggerEnter2D", player);
        Assert.False(pause.enabled || pause.GetComponent<Button>().enabled || gas.GetComponent<Button>().enabled);
        Assert.Null(gas.GetComponent<EventTrigger>());
        Assert.False(input.gasPressed);
        Assert.False(car.enabled);
        Assert.All(Joints, joint => Assert.False(joint.useMotor));
        Assert.All(wheels, wheel => Assert.Equal(RigidbodyConstraints2D.FreezeAll, wheel.GetComponent<Rigidbody2D>().constraints));
        Assert.True(finish.fireworks.gameObject.activeSelf && finish.flagAnimation.enabled);
        // Button sounds are filtered out, so the list holds only the clapping and the two jump
        // sounds, in that order.
        Assert.Equal(new[] { "clappingSound", "jumpSound", "jumpSound" }, Sounds.Where(s => s != "buttonSound"));
        Assert.Equal("happy", car.GetComponentInChildren<SpriteRenderer>().sprite.name);
        Assert.True(pause.panelOverlay.activeSelf && pause.panelCompleted.activeSelf);
        Assert.Equal("x 2", TextOf(pause.panelCompleted));
        Assert.Equal(new[] { "runningTrigger(False)", "showRateCenter(5)" }, Android);
        // Finishing the third USA level leaves 4 stored as unlocked.
        Assert.Equal(4, PlayerPrefs.GetInt("LevelsUnlockedUSA"));

        // A second crossing is ignored: the clapping sound stays single.
        finish.SendMessage("OnTriggerEnter2D", player);
        Assert.Single(Sounds, "clappingSound");
    }

    [Fact]
    public void LevelProgressOnlyGrows()
    {
        PlayerPrefs.SetInt("LevelsUnlockedUSA", 4);
        // Constructed only so that UserData.instance is set before LoadConfiguration is called on
        // it.
        new UserData();
        UserData.instance.LoadConfiguration();
        // Unlocking with 0 leaves the stored 4 in place; with 3 the value rises to 5, so progress
        // never goes down.
        UserData.instance.UnlockLevel("USA", 0);
        Assert.Equal(4, PlayerPrefs.GetInt("LevelsUnlockedUSA"));
        UserData.instance.UnlockLevel("USA", 3);
        Assert.Equal(5, PlayerPrefs.GetInt("LevelsUnlockedUSA"));
    }
}
