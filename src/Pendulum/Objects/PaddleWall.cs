/*
 * On its first collision with the object named pendulumBall, the wall moves 0.45 away from x = 0
 * with a bouncing ease.
 */
using UnityEngine;
using DG.Tweening;

namespace Pendulum.Objects
{

	public class PaddleWall : MonoBehaviour
	{

		bool isHit = false;

		void OnCollisionEnter2D (Collision2D collisionInfo)
		{

			if ("pendulumBall" == collisionInfo.gameObject.name && !isHit)
			{

				isHit = true;
				this.transform.DOLocalMoveX(this.transform.localPosition.x - (this.transform.localPosition.x >= 0 ? -0.45f : 0.45f), 0.5f).SetEase(Ease.OutBounce, 2);

			}

		}

	}

}
