/*
 * Moves a vehicle along its local z axis each frame while the game is not over, sets its first
 * sound's volume by z distance to the player, and plays its second sound once as it comes level
 * with the player. Speed is set from outside through setSpeed or the property. The player and the
 * GameController are found by tag in Start, so both must exist by then.
 */
using UnityEngine;

public class VehicleMover : MonoBehaviour
{
	public float speed { get; set; }

	Transform _transform;

	AudioSource[] audioSource;
    GameObject player;
    GameObject gameControllerObject;
    GameController gameController;
    AudioSource carSound;
    AudioSource hornSound;

    float prevFrameDistance;
    float currentFrameDistance;
    float offset;
    float volume;
    bool hornAction = true;

    private void Awake()
	{
		_transform = transform;
	}

    void Start()
    {
        // The order of AudioSource components matters: index 0 gets the distance-based volume and
        // index 1 is played as the horn.
        audioSource = gameObject.GetComponents<AudioSource>();
        player = GameObject.FindGameObjectWithTag("Player");
        gameControllerObject = GameObject.FindGameObjectWithTag("GameController");
        gameController = gameControllerObject.GetComponent<GameController>();
    }

    void Update()
    {
		if (!gameController.gameOver)
		{
			if (speed > 0)
			{
				_transform.Translate(Vector3.forward * speed * Time.deltaTime);
			}
			else
			{
				// A negative speed times back is a forward step, so the vehicle moves forward at
				// the size of speed either way; speed -8 moves 8 units per second forward.
				_transform.Translate(Vector3.back * speed * Time.deltaTime);
			}
		}
        
        // Last frame's x gap is kept before the new one is measured at the end of Update, so the
        // horn test can tell whether the gap is shrinking.
        prevFrameDistance = currentFrameDistance;
        offset = Mathf.Abs(player.transform.position.z - gameObject.transform.position.z);
        // Loudest (0.1) level with the player, silent from 15 away: an offset of 6 gives
        // 9 * 0.1 / 15 = 0.06.
        volume = ((15 - offset)*0.1f) / 15;
        audioSource[0].volume = volume;
        if (gameController.gameOver) {
            audioSource[0].volume = 0f;
        }
        else if (gameController.gamePaused) {
            audioSource[0].volume = 0f;
        } else {
            audioSource[0].volume = volume;
        }
        currentFrameDistance  = Mathf.Abs(gameObject.transform.position.x - player.transform.position.x);

        // Needs the same rounded z, an x gap under half the speed (speed 10 means under 5 units)
        // and a closing gap; clearing hornAction stops later plays.
        if (Mathf.Round(gameObject.transform.position.z) == Mathf.Round(player.transform.position.z) && (currentFrameDistance < Mathf.Abs(0.5f*speed)) && (prevFrameDistance > currentFrameDistance) && hornAction)
        {
            audioSource[1].Play();
            hornAction = false;
        }
    }

    public void setSpeed(float newSpeed)
	{
		speed = newSpeed;
	}

	public float getSpeed()
	{
		return speed;
	}
}
