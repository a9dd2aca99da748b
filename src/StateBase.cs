using UnityEngine;

public class StateBase : MonoBehaviour {
	
	/// <summary>
	/// state info
	/// </summary>
	public StateEnum stateType;
	
	/// <summary>
	/// state associated UI
	/// </summary>
	public GameObject stateUI;
	
	/// <summary>
	/// state entered?
	/// </summary>
	bool _isActive = false;
	
	/// <summary>
	/// should this state provide a root
	/// if some other substate is used
	/// </summary>
	public bool disableGameRootCheck;
	
	/// <summary>
	/// if false the state is not set automatically on start
	/// </summary>
	public bool applyOnStart = true;
	
	/// <summary>
	/// make sure game is running
	/// </summary>
	void OnEnable(){
		// Without a GameRoot, loads build index 0 unless disableGameRootCheck is set. This check
		// runs on every enable.
		if (GameRoot.instance == null && !disableGameRootCheck){
			Debug.LogWarning("AUTOMATIC SWITCH TO FIRST SCENE");
			Application.LoadLevel(0);
		}
	}
	
	void Start (){
		// Registers with GameRoot only when one exists; otherwise the state is not applied here.
		if (applyOnStart && GameRoot.instance != null){		//LazyLoading
			GameRoot.SetState(this);
		}
	}
	
	#region Behaviourus
	
	/// <summary>
	/// Gets a value indicating whether this <see cref="StateBase"/> is active
	/// </summary>
	/// <value>
	/// <c>true</c> if is active; otherwise, <c>false</c>.
	/// </value>
	public bool isActive{
		get {
			return _isActive;
		}
	}
	
	/// <summary>
	/// Enters the state
	/// </summary>
	public virtual void EnterState(){
		_isActive = true;
	}
	
	/// <summary>
	/// Leaves the state.
	/// </summary>
	public virtual void LeaveState(){
		_isActive = false;
	}
	
	#endregion
}
