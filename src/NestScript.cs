/*
 * Moves a nest sideways at a random speed and reverses at walls tagged leftwall or rightwall.
 * Reaching the bottom wall hides the nest and activates its child collider as a trigger.
 */
using UnityEngine;
using Random = System.Random;

public class NestScript : MonoBehaviour
{

	private Collider leftWallCollider;

	private Collider rightWallCollider;

	public BoxCollider childObject;

	private float moveSpeed;

	private int platformDirection = 1;

	private Random random = new Random();

	private int select;

	private void OnTriggerEnter(Collider col)
	{
		if (col.gameObject.tag == "leftwall")
		{
			platformDirection = 1;
		}

		if (col.gameObject.tag == "rightwall")
		{
			platformDirection = -1;
		}

		if (col.gameObject.tag == "bottomwall")
		{
			childObject.isTrigger = true;
			childObject.gameObject.SetActive(true);
			gameObject.SetActive(false);
		}
	}

	void OnEnable()
	{
		select = random.Next(0,2);
		switch (select)
		{
			case 0:
				platformDirection = 1;
				break;
			case 1:
				platformDirection = -1;
				break;
		}

		// The upper bound of Next is exclusive, so the speed is 80 to 149 units per second.
		moveSpeed = random.Next(80, 150);
	}

    private void Start()
    {
	    // Unity calls OnEnable before Start on the first activation, so this draw replaces that
	    // one and the first speed is 80 to 99.
	    select = random.Next(0,2);
	    switch (select)
	    {
		    case 0:
			    platformDirection = 1;
			    break;
		    case 1:
			    platformDirection = -1;
			    break;
	    }

	    moveSpeed = random.Next(80, 100);
    }

    private void Update()
    {
	    transform.Translate((moveSpeed * platformDirection) * Time.deltaTime, 0f, 0f);
    }
}
