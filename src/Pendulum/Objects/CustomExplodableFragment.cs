/*
 * Pushes each explosion fragment on Start with the static collisionVelocity's x plus a random y in
 * ±5. DestroyFragment raises gravity, removes the collider and destroys the fragment after
 * duration.
 */
using UnityEngine;

namespace Pendulum.Objects
{

	public class CustomExplodableFragment : MonoBehaviour
	{

		public static Vector2 collisionVelocity;

		void Start()
		{
			float randomForceRange		= 5f;
			this.GetComponent<Rigidbody2D>().AddForce(new Vector2(collisionVelocity.x, Random.Range(-randomForceRange, randomForceRange)), ForceMode2D.Impulse);
		}

		public void DestroyFragment(float duration = 0.25f, float delay = 0.0f)
		{
			this.GetComponent<Rigidbody2D>().gravityScale	= 3;
			Destroy(this.GetComponent<PolygonCollider2D>());
			Destroy(this.gameObject, duration);
		}
	}

}
