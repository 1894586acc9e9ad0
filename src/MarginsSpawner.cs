/*
 * After a half-second delay, spawns the left and right mountain prefabs and a row of forward
 * planes along z.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MarginsSpawner : MonoBehaviour
{
	[SerializeField] private GameObject leftMountainsPrefab;
	[SerializeField] private GameObject rightMountainsPrefab;
	[SerializeField] private GameObject forwardPlanePrefab;

    // Start is called before the first frame update
    void Start()
    {
        StartCoroutine(Spawner());
    }

	IEnumerator Spawner()
	{
		yield return new WaitForSeconds(0.5f);
		Instantiate(leftMountainsPrefab);
		Instantiate(rightMountainsPrefab);
		// The inclusive bound with steps of 100 gives six planes, at z = 0, 100, 200, 300, 400 and
		// 500, each one unit below the origin.
		for (float i = 0; i <= 500; i += 100)
		{
			Instantiate(forwardPlanePrefab, new Vector3(0, -1, i), Quaternion.Euler(new Vector3(90, 0, 0)));
		}
	}
}
