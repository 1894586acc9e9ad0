using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;

/// <summary>
/// Spawns lanes one unit apart along z, keeping 8 units ahead of the player. Each lane is a row of
/// tiles across x, and road lanes also start a vehicle-spawning coroutine.
/// </summary>
public class LaneSpawner : MonoBehaviour
{
    [Header("Lane vehicles prefabs")]
    public GameObject[] vehicles;

    [Header("Lane prefabs")]
    public GameObject[] grass;
    public GameObject[] road;
    public GameObject[] sidewalk;

    private enum laneType
    {
        grass, road, sidewalk
    }

    private enum direction
    {
        leftToRight, rightToLeft
    }


    /*
	 * Difficulty options
	 * These values are used in order ot increase the level of difficulty as the player progresses.
	*/

    [Header("Difficulty options")]
    [SerializeField]
    private float initialMinVehicleSpeed = 1;


    [SerializeField]
    private float initialMaxVehicleSpeed = 4;

    [SerializeField]
    private float maxVehicleSpeed = 6;

    [SerializeField]
    private float minVehicleSpeed = 2.6f;

    [SerializeField]
    private int minCarSpawnInterval = 4;

    [SerializeField]
    private int maxCarSpawnInterval = 10;

    /// <summary>
    /// The order must match laneType (0 grass, 1 road, 2 sidewalk), because the drawn index is cast
    /// straight to that enum.
    /// </summary>
    [Header("The weights for grass - road - sidewalk lanes in this order.")]
    public int[] laneWeights;

    [Header("The weights for grass components.")]
    public int[] grassComponentsWeight;

    [Header("The weights for sidewalk components.")]
    public int[] sidewalkComponetsWeight;

    // The width of each lane. All lanes have this width.
    private float laneWidth = 1;


    // The horizon vertical spawning distance for the next tile.
    private float verticalSpawnHorizon = 8;

    // The horizon horizontal spawning distance for the next tile.
    // There will tiles whose length is 2*this value.
    private float horizontalSpawnHorizon = 10;

    // The vertical position where the next lane instantiation will occur.
    private float nextLaneOffset;

    // The player, used to know how far ahead lanes must be spawned.
    public GameObject player;

    // Parent transform for tiles.
    public Transform spawnerParent;

    // An integer which symbolises the lane type grass, road or sidewalk.
    private laneType lane;

    private int currentScore;

    /*
	 * This value is used in order to incremental increase difficulty.
	 * Defines how close the difficulty is to inital value. (The higher the value is, the closer it is)
	*/
    private int levelOfDifficulty = 1;
    private int difficulty;

    // Component needed for stoping coroutines
    public GameController gameController;

    private int randomComponent;


    float horizontalSpawnIndex;

    Vector3 position;
    private GameObject laneComponentPrefab;
    private GameObject instantiatedLaneComponent;
    private Vector3 hPosition;


    private int spawnIntervalDifficulty;
    private float currentMaxVehicleSpeed;
    private float currentMinVehicleSpeed;
    private direction vehicleDirection;
    private float vehicleSpeed;
    private int randomDirection;
    private int spawnInterval;
    private int sum_of_weights;
    private int randomNr;


    void Start()
    {
        float playerStartPosition = player.transform.position.z;
        // Fills lanes from z = 0 to 8 units past the player's start before play begins. The lane
        // at offset 0 is always a sidewalk.
        while (playerStartPosition + verticalSpawnHorizon > nextLaneOffset)
        {

            if (nextLaneOffset == 0)
            {
                Spawn(sidewalk, 1, sidewalkComponetsWeight);
            }
            else
            {
                randomLane();
            }
            nextLaneOffset += laneWidth;
        }

        // The starting lanes divide the score by 1. From here on the divisor is 10 and grows from
        // there.
        levelOfDifficulty = 10;
    }

    void Update()
    {
        // At most one new lane per frame.
        if (nextLaneOffset < player.transform.position.z + verticalSpawnHorizon)
        {
            randomLane();
            nextLaneOffset += laneWidth;
        }
    }

    void randomLane()
    {
        currentScore = gameController.getScore();
        // Integer division: a score of 35 with levelOfDifficulty 10 gives 3.
        difficulty = currentScore / levelOfDifficulty;

        // The shift is cumulative, because it is applied again for every new lane while grass
        // would stay above 20. Example: {40, 30, 30} with difficulty 3 becomes {37, 33, 27}.
        if (laneWeights[0] - difficulty > 20)
        {
            laneWeights[0] = laneWeights[0] - difficulty; // decrease probability of spawning a grass lane
            laneWeights[1] = laneWeights[1] + difficulty; // increase probability of spawning a road lane
            laneWeights[2] = laneWeights[2] - difficulty; // decrease probability of spawning a sidewalk lane
        }

        /*
		 * Check if the difficulty should be increased
		 * We want this to take place gradually
		*/
        if (currentScore > 0 && currentScore % 10 == 0)
        {
            // This runs for every lane spawned while the score sits on a multiple of 10, so one
            // score value can raise the divisor several times.
            levelOfDifficulty += 10;
        }

        // Randomize the component to be spawned among grass - road - sidewalk
        randomComponent = generateRandomComponent(laneWeights);
        // Depends on laneType declaring grass, road, sidewalk in the same order as laneWeights.
        lane = (laneType)randomComponent;



        // Spawn the selected component on the Z-axis horizontally. 
        if (lane == laneType.road)
        {
            Spawn(road, 0, null);
        }
        if (lane == laneType.sidewalk)
        {
            Spawn(sidewalk, 1, sidewalkComponetsWeight);
        }
        if (lane == laneType.grass)
        {
            Spawn(grass, 1, grassComponentsWeight);
        }
    }

    /**
	 * Spawn a lane component horizontally.
	 * @obj is an array of objects prefabs from which one will be selected.
	 * The full array is used when we need to instantiate road components which can be any of the given prefabs.
	 * Otherwise, if possible form an array with 2 elements: one is the actual component( like 'grass top') and the second one is the it's 
	 * pair that shouldn't be at the end of the lane( like 'grass').
	 * @variance is used in the case when the vertical component is the grass and a grass with trees instead of grass needs to be sometimes spawned.
	 */
    void Spawn(GameObject[] obj, int variance, int[] weightsVector)
    {

        // Tiles run from x = -10 to +10 inclusive in steps of laneWidth, which gives 21 tiles per
        // lane.
        horizontalSpawnIndex = -horizontalSpawnHorizon;
        position = nextLaneOffset * Vector3.forward;
        laneComponentPrefab = null;
        instantiatedLaneComponent = null;

        while ((horizontalSpawnIndex <= horizontalSpawnHorizon))
        {
            hPosition = position + horizontalSpawnIndex * Vector3.right;


            // variance 0 (road) always places obj[0].
            if (variance != 0)
            {
                if (hPosition.x != 0)
                {
                    // Within 2 units of either edge (x ≤ -8 or ≥ 8) obj[1] is used, the centre
                    // tile uses obj[0], and the rest are drawn by weight. weightsVector must not
                    // have more entries than obj.
                    if (hPosition.x <= -horizontalSpawnHorizon + 2 || hPosition.x >= horizontalSpawnHorizon - 2)
                    {
                        laneComponentPrefab = obj[1];
                    }
                    else
                    {
                        laneComponentPrefab = obj[generateRandomComponent(weightsVector)];
                    }
                }
                else
                {
                    laneComponentPrefab = obj[0];
                }
            }
            else
            {
                laneComponentPrefab = obj[0];
            }

            // Keeps the prefab's own height rather than the lane's y.
            hPosition.y = laneComponentPrefab.transform.position.y;
            instantiatedLaneComponent = Instantiate(laneComponentPrefab, hPosition, laneComponentPrefab.transform.localRotation);
            instantiatedLaneComponent.transform.parent = spawnerParent;
            horizontalSpawnIndex = horizontalSpawnIndex + laneWidth;
        } // END WHILE

        // Generate randomly the cars on the road.
        if (instantiatedLaneComponent.tag == "RoadComponent")
        {
            //------ select the cars speed -------
            // higher difficulty -> more fast cars
            currentScore = gameController.getScore();
            // With the default settings, a score of 45 gives difficulty 4 and
            // spawnIntervalDifficulty 2, so speeds fall between 1 + 1 = 2 and 4 + 2 = 6.
            difficulty = currentScore / 10;
            spawnIntervalDifficulty = currentScore / 20;

            currentMaxVehicleSpeed = initialMaxVehicleSpeed + difficulty / 2f;
            currentMinVehicleSpeed = initialMinVehicleSpeed + difficulty / 4f;

            // Moderate growth of vehicles speed
            if (currentMaxVehicleSpeed > maxVehicleSpeed)
            {
                // Max speed reaches its cap of 6 at score 40. Min speed is capped at 2.6 from
                // score 70, where 1 + 7/4 = 2.75.
                currentMaxVehicleSpeed = maxVehicleSpeed;
            }
            if (currentMinVehicleSpeed > minVehicleSpeed)
            {
                currentMinVehicleSpeed = minVehicleSpeed;
            }

            // Choose a random speed in the interval min - max speed
            vehicleSpeed = Random.Range(currentMinVehicleSpeed, currentMaxVehicleSpeed);
            // -----------------------------------

            // Decide on spawn direction of the cars.
            //Randomly choose a vehicle driving direction to be left to right or right to left
            randomDirection = Random.Range(0, 2);
            // The integer Range excludes its upper bound, so this is 0 or 1.
            vehicleDirection = (direction)randomDirection;

            // higher difficulty -> more frequent cars
            spawnInterval = minCarSpawnInterval;
            // The upper bound is excluded: at score 40 the interval is 4 to 7 seconds. From score
            // 100 on it is always 4.
            if (maxCarSpawnInterval - spawnIntervalDifficulty > minCarSpawnInterval)
            {
                spawnInterval = Random.Range(minCarSpawnInterval, maxCarSpawnInterval - spawnIntervalDifficulty);
            }

            // Do the actual cars spawning on the current road component
            Coroutine coroutine = StartCoroutine(spawnVehicles(instantiatedLaneComponent, vehicles, vehicleSpeed, vehicleDirection, spawnInterval));
            // Handed to GameController, whose list PlayerCollision reads when the run ends.
            gameController.addCoroutine(coroutine);
        }

    }

    /*
	 * Generate the next lane element based on the intial propabilities
	 * The weightsVector contains the probability (in this order) for generating [grass - grass with trees, grass with pools], [road], [sidewalk]
	*/
    int generateRandomComponent(int[] weightsVector)
    {
        /*
		 * Randomly generate a number in the interval [0, sum_of_weights] where sum_of_weights is the sum of all weights of weightsVector
		 * Then, determine the lane accorading to the probabilities of the weightsVector (how we distribuite the interval [sum_of_weights, sum_of_weights])
		 * to the 3 cases {grass, road, sidewalk}
		*/

        sum_of_weights = 0;
        for (int i = 0; i < weightsVector.Length; i++)
        {
            sum_of_weights += weightsVector[i];
        }

        // The result lies in 0 to sum-1. With {37, 33, 27} (sum 97): 0–36 gives grass, 37–69 road
        // and 70–96 sidewalk.
        randomNr = Random.Range(0, sum_of_weights);
        for (int i = 0; i < weightsVector.Length; i++)
        {
            if (randomNr < weightsVector[i])
            {
                return i;
            }
            randomNr -= weightsVector[i];
        }

        // Reached when the weights sum to 0 or less, for example when all weights are 0.
        return 0;
    }


    /// <summary>
    /// True only for a destroyed object that is still referenced. A plain null reference returns
    /// false.
    /// </summary>
    public bool IsDestroyed(GameObject gameObject)
    {
        // UnityEngine overloads the == opator for the GameObject type
        // and returns null when the object has been destroyed, but 
        // actually the object is still there but has not been cleaned up yet
        // if we test both we can determine if the object has been destroyed.
        return gameObject == null && !object.ReferenceEquals(gameObject, null);
    }

    // Generate cars on the road with random speed, direction and intervals
    private IEnumerator spawnVehicles(GameObject laneComponent, GameObject[] vehicles, float speed, direction vehicleDirection, float spawnInterval)
    {
        yield return new WaitForSeconds(0.5f);

        // Runs until the lane tile it was given is destroyed.
        while (!IsDestroyed(laneComponent))
        {
            //Randomly choose an integer between 0 and 9 with uniform distribution
            int spawnProbability = Random.Range(0, 10);

            // A draw of 0–6 spawns a car, so each tick has a 70% chance. Cars enter at x = ±10,
            // the lane's edge.
            if (vehicleDirection == direction.leftToRight && spawnProbability < 7) // Car moving in the +x direction - right
            {
                GameObject vehicle = Instantiate(vehicles[Random.Range(0, vehicles.Length)], new Vector3(-horizontalSpawnHorizon, 0.05f, laneComponent.transform.position.z), Quaternion.identity);
                vehicle.transform.Rotate(0, 90, 0);
                vehicle.GetComponent<VehicleMover>().setSpeed(speed);

            }

            if (vehicleDirection == direction.rightToLeft && spawnProbability < 7) // Car moving in the -x direction - left
            {
                GameObject vehicle = Instantiate(vehicles[Random.Range(0, vehicles.Length)], new Vector3(horizontalSpawnHorizon, 0.05f, laneComponent.transform.position.z), Quaternion.identity);
                vehicle.transform.Rotate(0, -90, 0);
                // A negative speed moves the car toward -x.
                vehicle.GetComponent<VehicleMover>().setSpeed(-speed);
            }
            yield return new WaitForSeconds(spawnInterval);

        }

    }
}
