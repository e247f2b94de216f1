/*
 * Respawns an egg that falls into this trigger: after 0.8 seconds it plays the spawn sound, puts
 * the egg 41 units above the last nest it landed on and charges a life or ends the game.
 */
using System.Collections;
using UnityEngine;

public class EggFallDetectionScript : MonoBehaviour
{

	public BoxCollider eggFallDetectionCollider;
	
	/// <summary>
	/// Unity runs an IEnumerator trigger handler as a coroutine, so the wait below does not hold up
	/// other updates.
	/// </summary>
	private IEnumerator OnTriggerEnter(Collider col)
	{
		if (col.gameObject.tag == "egg")
		{
			col.gameObject.transform.rotation = Quaternion.identity;
			eggFallDetectionCollider.isTrigger = true;
			yield return new WaitForSeconds(0.8f);
			SoundManagerScript.EggSpawnAudioSource.Play();
			EggScript.isEggFalling = false;
			col.isTrigger = false;
			col.gameObject.GetComponent<Rigidbody>().velocity = Vector3.zero;
			col.gameObject.transform.position = EggScript.lastPlatform.transform.position + new Vector3(0f,41f,0f);
			col.gameObject.transform.parent = EggScript.lastPlatform.transform.parent;
			EggScript.isJumping = false;
			// At zero lives nothing is deducted, and the game-over flag is set instead.
			if (EggScript.totalLifes > 0)
			{
				EggScript.totalLifes--;
			}
			else
			{
				EggScript.isGameOver = true;
			}
		}
	}
}
