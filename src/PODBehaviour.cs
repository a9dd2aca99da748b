/*
 * Runs the escape pod. At start it parents the player to spawnPoint and hides the timer and light.
 * A mission start press unparents the player, pushes them for the first half of movementTime, and
 * starts play when movementTime ends. Update shows podTimeLeft as mm:ss, and walking in after the
 * time runs out reports a pod entry. Without GameRoot the pod destroys itself.
 */
using UnityEngine;

public class PODBehaviour : MonoBehaviour
{
	[SerializeField]
	protected Transform spawnPoint;
	public TextMesh timerLabel;
	public Light indicationLight;

	private float lastProcessedTime = 0;

	//--------------------------------------------------------------------------------
	// Inspector settings
	//--------------------------------------------------------------------------------

	public Vector3 movementForce;
	public float movementTime;

	//--------------------------------------------------------------------------------
	// Life cycle methods
	//--------------------------------------------------------------------------------

	private float movementStartTime = 0;
	private bool isMoving = false;

	// Use this for initialization
	void Start ()
	{
		if (GameRoot.instance != null)
		{
			// Parenting keeps the player riding inside the pod until ExitPOD.
			GameRoot.Player.parent = spawnPoint;
		}
		else
		{
			Destroy(gameObject);
		}

		timerLabel.gameObject.SetActive(false);
		indicationLight.gameObject.SetActive(false);
		GameState.instance.onMissionStartPressed += HandleonMissionStartPressed;
	}

	void HandleonMissionStartPressed()
	{
		GameState.instance.onMissionStartPressed -= HandleonMissionStartPressed;
		ExitPOD();
	}
	
	public void OnPODLandingComplete()
	{
	}

	public void OnDoorOpened()
	{
		// The mission list's start press leads to ExitPOD through the handler added in Start.
		GameState.instance.ShowMissionList();
	}

	void OnTriggerEnter(Collider other)
	{
		if(GameRoot.instance != null && !GameRoot.Game.controlsLocked)
		{
			if (other.gameObject.tag == "Player")
			{
				// Entry counts only once the timer has run out and controls are unlocked.
				if (GameState.instance.podTimeLeft <= 0)
				{
					GameRoot.Game.ReportPODEnter();
					
				}
			}
		}
	}

	void Update()
	{
		if(GameRoot.instance != null)
		{

			float newTime = GameState.instance.podTimeLeft;
			// The label is rewritten only when the time changes.
			if (lastProcessedTime != newTime)
			{
				// The label and a red light appear on the first change seen while controls are
				// unlocked.
				if(timerLabel.gameObject.activeSelf == false && !GameRoot.Game.controlsLocked)
				{
					timerLabel.gameObject.SetActive(true);
					indicationLight.gameObject.SetActive(true);
					indicationLight.color = Color.red;
				}

				if (newTime == 0)
				{
					indicationLight.color = Color.green;
					timerLabel.text = "Enter POD\nto escape";
				}
				else
				{
					// For example, 125.7 seconds gives 2 minutes and 5 seconds, shown as 02:05.
					int mins = Mathf.FloorToInt(newTime / 60);
					int secs = Mathf.FloorToInt(newTime - (mins * 60));
					string time = mins.ToString("D2") + ":" + secs.ToString("D2");
					timerLabel.text = string.Format("Escape in\n{0}", time);
				}
			}
			lastProcessedTime = newTime;
		}
	}

	//--------------------------------------------------------------------------------
	// Exit pod
	//--------------------------------------------------------------------------------

	void FixedUpdate()
	{
		if(isMoving)
		{
			// With movementTime 2, force is applied for 1 s and play starts at 2 s.
			// ForceMode.Acceleration ignores the player's mass.
			if((Time.time - movementStartTime) <= movementTime * 0.5f)
			{
				GameRoot.Player.rigidbody.AddForce(movementForce, ForceMode.Acceleration);
			}

			if((Time.time - movementStartTime) >= movementTime)
			{
				isMoving = false;
				OnMovementComplete();
			}

		}
	}

	public void ExitPOD()
	{
		Player player = GameRoot.Game.player;
		
		// Unparenting lets the player move freely under physics.
		player.transform.parent = null;
		isMoving = true;
		movementStartTime = Time.time;
	}

	private void OnMovementComplete()
	{
		GameState.instance.StartPlaying();
	}
}
