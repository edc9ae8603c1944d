/*
 * Credits a snake for targets its mesh collider hits: a Target-tagged object not yet eaten adds
 * its score to the owning snake and is despawned with that snake's skin properties.
 */
using UnityEngine;
using DalraVo.TransportLayer;
using Sirenix.OdinInspector;
using CodeStage.AntiCheat.ObscuredTypes;
using DG.Tweening;

public class MeshColliderDetector : MonoBehaviour
{
	Snake ownerSnake;

	Snake collidedSnake;
	Target collidedTarget;

	void Awake()
	{
		// GetComponentInChildren also checks the parent itself, so the snake may sit on the parent
		// or on any of its children.
		ownerSnake = transform.parent.GetComponentInChildren<Snake>();
	}

	void OnCollisionEnter(Collision collision)
	{
		if (collision.gameObject.CompareTag("Target"))
		{
			collidedTarget = collision.gameObject.GetComponent<Target>();
			if (collidedTarget != null && !collidedTarget.isEaten)
			{
				ownerSnake.AddEatScore(collidedTarget.eatScore, false, false);
				collidedTarget.Despawn(ownerSnake.equippedSkin.properties, true);
			}
		}
	}
}
