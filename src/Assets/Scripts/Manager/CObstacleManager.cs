/*
 * Keeps a pooled set of obstacles from one prefab. Awake places one obstacle at each descendant
 * transform's position, and while the object is enabled a coroutine spawns another every 3 s as
 * long as fewer than seven are live. Callers must return obstacles through destroy, or the live
 * count never drops and spawning stops.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CObstacleManager : CSingletonMonobehaviour<CObstacleManager>
{
	[SerializeField] private GameObject prefab_obstacle_cube;
	
	private CGameObjectpool<GameObject> pool_obstacles;
	private List<GameObject> live_objects;

	void Awake()
	{
		pool_obstacles = new CGameObjectpool<GameObject>(5, prefab_obstacle_cube, (original) =>
		{
            GameObject clone = Instantiate(original) as GameObject;
			clone.SetActive(false);
			return clone;
		});

		live_objects = new List<GameObject>();

		// This list is taken before any obstacle is generated, and it contains this transform
		// itself, which is skipped; a descendant's localPosition is copied as is, even for deeper
		// levels.
		var transforms = GetComponentsInChildren<Transform>();
		for (int i = 0; i < transforms.Length; ++i)
		{
			if (transforms[i] == transform)
			{
				continue;
			}

			var obstacle = generate();
			obstacle.transform.localPosition = transforms[i].localPosition;
		}
	}

	void OnEnable()
	{
		StartCoroutine(routine_generate());
	}

	IEnumerator routine_generate()
	{
		while (true)
		{
			// Yielding one frame before the count check keeps the loop from spinning while seven
			// or more are live.
			yield return null;

			if (live_objects.Count >= 7)
			{
				continue;
			}

			generate();

			yield return new WaitForSeconds(3f);
		}
	}

	public GameObject generate()
	{
		var obstacle = pool_obstacles.pop().GetComponent<CObstacleMovement>();
		live_objects.Add(obstacle.gameObject);
		
		obstacle.transform.parent = transform;
        var randomScale = Random.Range(7.0f, 10.0f);
        obstacle.transform.localScale = new Vector3(randomScale, randomScale, randomScale);
        obstacle.gameObject.SetActive(true);

		obstacle.apply_random_value();

		return obstacle.gameObject;
	}

	public void destroy(GameObject obstacle)
	{
		// Removes the obstacle from the live list, which lets the spawner create a new one, and
		// returns it to the pool inactive.
		live_objects.Remove(obstacle);

		obstacle.SetActive(false);
		pool_obstacles.push(obstacle);
	}
}
