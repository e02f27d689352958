/*
 * Applies the saved skin and prepares the child fragment meshes on Start, then reacts to
 * collisions. The first spike hit while alive stops the ball's tweens and explodes it. After 0.05
 * s it hangs the joint ball's spring from the first fragment. A paddle hit pushes the ball toward
 * the centre and raises drag. Callers must assign the three actions before any hit, since they are
 * invoked without a null check.
 */
using UnityEngine;
using DG.Tweening;

using NORDETRO.Utils;

using Pendulum.Screens;







namespace Pendulum.Objects
{

	public class PendulumBall : MonoBehaviour
	{

		private Rigidbody2D pendulumBallBody;
		
		private Rigidbody2D jointBallBody;

		public Rigidbody2D replacementPieceBodyOnHit;

		private bool isAlive;

		public System.Action onSpikeHitAction;

		public System.Action onPaddleHitAction;

		public System.Action onRewardedPaddleHitAction;
		
		void Start ()
		{
			pendulumBallBody			= GetComponent<Rigidbody2D>();
			jointBallBody				= GameObjectManager.GetObjectByName("jointBall").GetComponent<Rigidbody2D>();
			isAlive						= true;

			// The saved skin index defaults to 0 and must lie within playerSkins.
			ChangeBallSprite(GameObjectManager.GetObjectByName("gameManager").GetComponent<SkinScreen>().playerSkins[PlayerPrefs.GetInt("playerSkin", 0)]);

			MeshRenderer[] fragmentRenderers	= GetComponentsInChildren<MeshRenderer>(true);
			
			foreach (MeshRenderer item in fragmentRenderers)
			{
				item.shadowCastingMode	= UnityEngine.Rendering.ShadowCastingMode.Off;
				item.receiveShadows		= false;
				item.lightProbeUsage		= UnityEngine.Rendering.LightProbeUsage.Off;
				item.reflectionProbeUsage = UnityEngine.Rendering.ReflectionProbeUsage.Off;
				// Fragments share the ball's physics material and get CustomExplodableFragment,
				// whose Start reads collisionVelocity.
				item.GetComponent<PolygonCollider2D>().sharedMaterial		= GetComponent<PolygonCollider2D>().sharedMaterial;
				item.GetComponent<Rigidbody2D>().interpolation 	= RigidbodyInterpolation2D.Interpolate;
				item.GetComponent<Rigidbody2D>().collisionDetectionMode	= CollisionDetectionMode2D.Discrete;
				item.GetComponent<Rigidbody2D>().sleepMode		= RigidbodySleepMode2D.StartAwake;
				item.gameObject.AddComponent<CustomExplodableFragment>();
			}
			
			// Needs at least one MeshRenderer child; the first fragment becomes the rope's new
			// end.
			replacementPieceBodyOnHit = fragmentRenderers[0].GetComponent<Rigidbody2D>();
		}

		public void ChangeBallSprite (Sprite newSprite)
		{
			GetComponent<SpriteRenderer>().sprite = newSprite;
			MeshRenderer[] fragmentRenderers	= GetComponentsInChildren<MeshRenderer>(true);
			foreach (MeshRenderer item in fragmentRenderers)
			{
				item.material.SetTexture("_MainTex", newSprite.texture);
			}
		}

		void OnCollisionEnter2D (Collision2D collisionInfo)
		{

			if (!isAlive)
				return;

			if (collisionInfo.gameObject.name.Contains("spike") || collisionInfo.gameObject.name.Contains("Spike"))
			{

				//Kill
				isAlive				= false;

				//Stop Tweens
				DOTween.Kill (this.gameObject, false);

				//Destroy
				Destroy (this.GetComponent<TrailRenderer> ());

				//Explode
				CustomExplodableFragment.collisionVelocity = collisionInfo.relativeVelocity;
				// collisionVelocity is set just before explode so the fragments' impulses use this
				// hit's velocity.
				this.GetComponent<Explodable>().explode(GameObjectManager.GetObjectByName("explodedFragments").transform);

				//Switch ball
				DOVirtual.DelayedCall(0.05f, () => {
					// Runs 0.05 s after the hit, unaffected by time scale.
					jointBallBody.GetComponent<SpringJoint2D>().connectedBody = replacementPieceBodyOnHit;
				}, true);

				onSpikeHitAction.Invoke();


			} else if (collisionInfo.gameObject.name.Contains("paddle") || collisionInfo.gameObject.name.Contains("Paddle")) {

				// Impulse of 10 toward x = 0 and 10 downward, e.g. at x = 2 the force is (-10,
				// -10).
				pendulumBallBody.AddForce(new Vector2(10 * (this.transform.localPosition.x >= 0 ? -1 : 1), -10), ForceMode2D.Impulse);
				// Killing by id stops an earlier drag ramp; the new one takes drag from 1 to 2
				// over 0.2 s.
				DOTween.Kill ("pendulumBallDrag");
				DOTween.To((float value) => {
					pendulumBallBody.drag = 1f + value;
				}, 0f, 1f, 0.2f).SetId("pendulumBallDrag").SetTarget (this.gameObject).SetLoops (1, LoopType.Yoyo);
				
				onPaddleHitAction.Invoke();

			}

			// A separate check, so a rewarded paddle also runs the paddle branch when its name
			// holds paddle.
			if (collisionInfo.gameObject.name.Contains("rewarded") || collisionInfo.gameObject.name.Contains("Rewarded"))
			{

				TweenManager.ScaleOut (collisionInfo.gameObject.transform.GetChild (0).gameObject, 0.5f);
				
				onRewardedPaddleHitAction.Invoke();
				
			}
		}

		public bool GetIsAlive()
		{
			return isAlive;
		}

		public void SetAlpha (float alpha)
		{
			// Alpha goes to shared materials, so every object using them changes too.
			Color newColor = GetComponent<SpriteRenderer>().sharedMaterial.color;
			newColor.a = alpha;
			GetComponent<SpriteRenderer>().sharedMaterial.color = newColor;

			Color newColorLine = GetComponent<LineRenderer>().sharedMaterial.color;
			newColorLine.a = alpha;
			GetComponent<LineRenderer>().sharedMaterial.color = newColorLine;

			Color newColorTrail = GetComponent<TrailRenderer>().sharedMaterial.color;
			newColorTrail.a = alpha;
			GetComponent<TrailRenderer>().sharedMaterial.color = newColorTrail;
		}
	}

}
