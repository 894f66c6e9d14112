/*
 * Counts down effectDuration seconds from each enable, then stops the attached particle system and
 * its children and disables any CFX3_Demo_Translate on the same object.
 */
using UnityEngine;

[RequireComponent(typeof(ParticleSystem))]
public class CFX3_AutoStopLoopedEffect : MonoBehaviour
{
	public float effectDuration = 2.5f;
	float d = 0;

	void OnEnable()
	{
		d = effectDuration;
	}

	void Update()
	{
		if (d > 0)
		{
			d -= Time.deltaTime;
			if (d <= 0)
			{
				GetComponent<ParticleSystem>().Stop(true);
				var ts = gameObject.GetComponent<CFX3_Demo_Translate>();
				if (ts != null) ts.enabled = false;
			}
		}
	}
}
