using UnityEngine; 


/// <summary>
/// Has no behaviour of its own.
/// </summary>
public class ActivateOnDeath : MonoBehaviour
{
	void Start()
	{

	}
	
	// Update is called once per frame
	void Update()
	{
	
	}
}
