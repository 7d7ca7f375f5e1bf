/*
 * Moves an item along an arc from one point to another with star particles, then stops.
 */
using UnityEngine;
using System.Collections;

namespace TimeManagerEngine
{
	public class EffectItemFly : EffectBase
	{

		public ParticleSystem starParticles;
		public Obstacle obstacle;

		public void Play(Vector3 from, Vector3 to, ObjectType type)
		{
			base.Play();
			obstacle.Init(type);
			StartCoroutine(Flying(from, to));
		}

		IEnumerator Flying(Vector3 from, Vector3 to)
		{
			from.z = to.z;
			Vector3 fly_direction = to - from;
			float distance = fly_direction.magnitude;
			fly_direction.Normalize();
			Vector3 middle_pnt = from + fly_direction * (distance / 2f);
			// The control point sits at the midpoint of the path, raised to 100 units above the
			// higher end.
			middle_pnt.y = Mathf.Max(from.y, to.y) + 100;
			float curr_distance = 0;

			Vector3 currValue = Vector3.zero;
			Vector3 currPos = Vector3.zero;

			starParticles.Play();
			// Each frame the item advances 350 × guiDTime. For example, a distance of 700 with
			// guiDTime 0.02 takes 100 frames. The last step can push t past 1 before the position
			// snaps to the end point; a zero distance skips the loop.
			while (curr_distance < distance)
			{
				currValue = fly_direction * 350 * wqGlobalSingletonBehaviour<AppTimer>.Instance.guiDTime;

				curr_distance += currValue.magnitude;

				currPos = GetCurveValue(from, middle_pnt, to, curr_distance / distance);
				transform.position = currPos;
				yield return 0;
			}
			transform.position = to;
			yield return new WaitForSeconds(0.15f);

			starParticles.Stop();
			Stop();
		}

		/// <summary>
		/// Quadratic Bézier blend of the three points. For example, t = 0.5 gives 0.25·p0 + 0.5·p1
		/// + 0.25·p2.
		/// </summary>
		private static Vector3 GetCurveValue(Vector3 _p0, Vector3 _p1, Vector3 _p2, float _t)
		{
			return ((_p0 * ((1.0f - _t) * (1.0f - _t))) + (_p1 * (2.0f * _t * (1.0f - _t)))) + (_p2 * (_t * _t));
		}
	}
}
