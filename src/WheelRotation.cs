using UnityEngine;

public class WheelRotation : MonoBehaviour 
{
	private VehicleMover vehicleMoverComponent;
	private float speed;

	private GameObject gameControllerObject;
	private GameController gameController;

	// Use this for initialization
	void Start() 
	{
		vehicleMoverComponent = GetComponentInParent<VehicleMover>();
		gameControllerObject = GameObject.FindGameObjectWithTag("GameController");
		gameController = gameControllerObject.GetComponent<GameController>();
		
	}
	
	// Update is called once per frame
	void Update() 
	{
		speed = vehicleMoverComponent.getSpeed();
		// speed × deltaTime is the distance moved this frame. Dividing it by the 0.2 radius gives
		// radians. Example: speed 4 and dt 0.02 give 0.08 / 0.2 = 0.4 rad, about 22.9°.
		float distanceThisFrame = speed * Time.deltaTime; // distance traveled in this frame
		float wheelRadius = 0.2f; // radius of the wheel
		float angleInRadians = distanceThisFrame / wheelRadius;
		float rotationAngle = angleInRadians * Mathf.Rad2Deg;
		
		if(!gameController.gameOver)
		{
			// rotationAngle already has the sign of speed, so the else branch makes a leftward
			// car's angle positive. Both directions therefore spin the same way about the wheel's
			// local x.
			if(speed > 0)
			{
				transform.Rotate(rotationAngle, 0, 0);
			}
			else
			{
				transform.Rotate(-1 * rotationAngle, 0, 0);
			}
		}
		
	}
}
