/*
 * Records an egg landing in a nest when it enters the trigger from above. It adds 10 points,
 * stores the nest as the respawn point and attaches the egg to the nest's parent so the egg moves
 * with it.
 */
using UnityEngine;

public class NestPlatformScript : MonoBehaviour
{

	public BoxCollider nestPlatformCollider;
	private void OnTriggerEnter(Collider col)
	{
		if (col.gameObject.tag == "egg" && col.gameObject.transform.position.y > this.transform.position.y)
		{
			EggScript.isPlatformCollision = true;
			SoundManagerScript.EggInBowlAudioSource.Play();
			col.gameObject.GetComponent<Rigidbody>().Sleep();
			// Making the collider solid lets the egg rest on the nest.
			nestPlatformCollider.isTrigger = false;
			EggScript.totalBowlsCovered++;
			EggScript.lastPlatform = this.gameObject;
			EggScript.score += 10;
			col.gameObject.transform.rotation = Quaternion.identity;
			EggScript.isJumping = false;
			col.gameObject.transform.parent = this.transform.parent;
		}
	}
}
