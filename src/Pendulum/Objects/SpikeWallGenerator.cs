/*
 * Builds a spike row under this object on Start from the SpikePrefab resource. It places an
 * optional spike at the origin, then pairs mirrored at ±(i · spikeOffsetX + initialOffsetX). E.g.
 * offsets 1 and 0.5 with count 2 give ±1 and ±1.5. Every name contains spike, the text
 * PendulumBall checks.
 */
using UnityEngine;

namespace Pendulum.Objects
{

	public class SpikeWallGenerator : MonoBehaviour
	{

		public float initialOffsetX;
		
		public float spikeOffsetX;
		
		public float spikeCountInOneDirection;
		
		public bool spikeOnMiddle;
		
		void Start ()
		{
			if (spikeOnMiddle)
			{
				GameObject spikePrefab = Instantiate (Resources.Load("Prefabs/SpikePrefab"), this.transform) as GameObject;
				spikePrefab.name		= this.name + "-spike-middle";
				spikePrefab.transform.localPosition = new Vector3(0,0,0);
				spikePrefab.transform.localEulerAngles = Vector3.zero;
			}
			// A fractional count rounds up, e.g. 2.5 runs i = 0, 1, 2.
			for (int i = 0; i < spikeCountInOneDirection; i++)
			{
				GameObject spikePrefabForRight = Instantiate (Resources.Load("Prefabs/SpikePrefab"), this.transform) as GameObject;
				// Numbers come from childCount after adding, so with no prior children and a
				// middle spike the first pair gets 2 and 3.
				spikePrefabForRight.name		= this.name + "-spike-" + this.transform.childCount;

				GameObject spikePrefabForLeft = Instantiate (Resources.Load("Prefabs/SpikePrefab"), this.transform) as GameObject;
				spikePrefabForLeft.name		= this.name + "-spike-" + this.transform.childCount;

				float thisOffsetX				= i * spikeOffsetX + initialOffsetX;
				
				spikePrefabForRight.transform.localPosition = new Vector3(-thisOffsetX, 0, 0);
				spikePrefabForRight.transform.localEulerAngles = Vector3.zero;

				spikePrefabForLeft.transform.localPosition = new Vector3(thisOffsetX, 0, 0);
				spikePrefabForLeft.transform.localEulerAngles = Vector3.zero;
			}
		}
	}

}
