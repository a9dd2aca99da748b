/*
 * Marks an object as worth points. While enabled it listens for its DamageManager's death event,
 * and on death it reports itself to GameManager, which looks up its score here by object type.
 */
using UnityEngine;

public enum ScoringObjectType
{
	Egg,
	Gastaroid,
	Larva,
	Boss1,
	Boss2
}

[RequireComponent(typeof(Collider))]
public class ScoringObject : MonoBehaviour {

	public ScoringObjectType objectType;

	private float effectCooldownTimer;

	private void OnEnable()
	{
		DamageManager damageManager = GetComponent<DamageManager>();
		
		// An object without a DamageManager never reports a death.
		if(damageManager != null)
		{
			damageManager.onDeath += HandleonDeath;
		}		
	}
	
	private void OnDisable()
	{
		DamageManager damageManager = GetComponent<DamageManager>();
		
		if(damageManager != null)
		{
			damageManager.onDeath -= HandleonDeath;
		}
	}
	

	private void HandleonDeath (GameObject target)
	{
		Debug.Log("Scoring object dead");
		
		if(GameRoot.instance != null)
		{			
			GameRoot.Game.DestroyedScoringObject(this);			
		}
	}
	
	public static string GetObjectNameByType(ScoringObjectType objectType)
	{
		return "Something";
	}
	
	public static int GetScoreForObject( ScoringObjectType objectType)
	{
		// Egg is worth 5, Larva 10 and Gastaroid 20; every other type, including both bosses, is
		// worth 1.
		switch(objectType)
		{
		case ScoringObjectType.Egg:
			return 5;
		case ScoringObjectType.Gastaroid:
			return 20;
		case ScoringObjectType.Larva:
			return 10;
		default: 
			return 1;
		}
	}
}
