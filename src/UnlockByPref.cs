/*
 * Keeps a button locked until an integer pref reaches minUnlockValue and toggles the locked and
 * unlocked object sets to match. It rechecks on Start and whenever the watched pref changes while
 * enabled.
 */
using UnityEngine;

public class UnlockByPref : MonoBehaviour 
{
	public bool locked {get; private set;}
	public PlayerPrefsExt.PrefKeys prefKey;
	public int minUnlockValue;

	public GameObject[] showWhenLocked;
	public GameObject[] showWhenUnlocked;

	private void OnEnable()
	{
		PlayerPrefsExt.onPrefChanged += HandleonPrefChanged;
	}

	private void OnDisable()
	{
		PlayerPrefsExt.onPrefChanged -= HandleonPrefChanged;
	}

	private void HandleonPrefChanged (PlayerPrefsExt.PrefKeys key, string newValue)
	{
		if (key == prefKey) 
		{
			UpdateState ();
		}
	}

	private void Start()
	{
		UpdateState ();
	}

	private void UpdateState()
	{
		int currentValue = PlayerPrefsExt.GetInt (prefKey, 0);

		UIButton button = GetComponent<UIButton> ();

		// A missing pref reads as 0, so any positive threshold starts locked; a value of 2 with a
		// minimum of 3 stays locked.
		locked = currentValue < minUnlockValue;
		button.isEnabled = !locked;

		foreach(GameObject show in showWhenLocked)
		{
			show.SetActive(locked);
		}

		foreach(GameObject hide in showWhenUnlocked)
		{
			hide.SetActive(!locked);
		}
	}
}
