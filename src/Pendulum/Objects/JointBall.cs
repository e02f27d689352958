/*
 * Each frame draws the rope between this ball and its spring joint's connected body, placing both
 * ends one unit further along z than the ball.
 */
using UnityEngine;

namespace Pendulum.Objects
{

	public class JointBall : MonoBehaviour
	{

		private SpringJoint2D joint;

		private LineRenderer jointLineRenderer;
		
		void Start ()
		{
			joint							= GetComponent<SpringJoint2D>();
			jointLineRenderer				= GetComponent<LineRenderer>();
		}

		void Update ()
		{
			if (jointLineRenderer != null && joint != null && joint.connectedBody != null)
			{
				Vector3 ballPosition	= transform.localPosition;
				Vector3 connectedBodyPosition	= joint.connectedBody.transform.localPosition;
				ballPosition.z		= transform.localPosition.z + 1;
				connectedBodyPosition.z		= transform.localPosition.z + 1;
				
				jointLineRenderer.SetPositions(new Vector3[]
				{
					ballPosition, connectedBodyPosition
				});
				// Spacing grows with length, e.g. 6 units gives 0.5; sharedMaterial changes every
				// user of it.
				jointLineRenderer.sharedMaterial.SetFloat("_Spacing", Vector2.Distance(ballPosition, connectedBodyPosition) / 12);
			}
		}
	}

}
