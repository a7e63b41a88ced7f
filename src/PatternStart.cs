/*
 * Marks the start of a floor pattern. When an object with a Controller enters the trigger, it logs
 * a pattern-enter event with the id of the pattern at this z, then despawns itself to the Floor
 * pool.
 */
using UnityEngine;
using System.Collections.Generic;

public class PatternStart : MonoBehaviour 
{
	void OnTriggerEnter(Collider other)
	{
		Controller control = other.gameObject.GetComponent<Controller>();
		if(control != null)
		{
			string patternId = FloorGenerator.Instance.GetPatternIdAtPosition(transform.position.z);


			Dictionary<string,string> parameters = new Dictionary<string, string>();
			parameters.Add(StatisticsManager.patternId, patternId);			
			StatisticsManager.logEventWithParameters(StatisticsManager.patternEnter, parameters);
			PoolManagerHelper.Despawn(transform);
		}
	}
}
