/*
 * Handles an egg falling back onto the starting platform after a game has started. It re-enables
 * the last nest, charges a life or ends the game, and clears the started flag so the handling runs
 * once per start.
 */
using UnityEngine;

public class StartingPlatformScript : MonoBehaviour
{

	public GameObject canvas;

	public void OnCollisionEnter(Collision col)
	{
		
		if (col.gameObject.tag == "egg" && EggScript.isGameStarted)
		{
			if (EggScript.lastPlatform)
			{
				EggScript.lastPlatform.SetActive(true);
			}
			if (EggScript.isPlatformCollision)
			{
				EggScript.lastPlatform.GetComponent<BoxCollider>().isTrigger = true;
			}

			if (EggScript.totalBowlsCovered == 1)
			{
				EggScript.totalBowlsCovered--;
			}

			if (EggScript.totalLifes > 0)
			{
				col.gameObject.transform.rotation = Quaternion.identity;
				col.gameObject.transform.parent = canvas.transform;
				EggScript.totalLifes--;
				EggScript.isJumping = false;
				col.gameObject.GetComponent<Rigidbody>().Sleep();
			}
			else
			{
				EggScript.isGameOver = true;
			}
			
			EggScript.isGameStarted = false;
		}
	}
}
