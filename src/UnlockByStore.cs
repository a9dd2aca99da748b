/*
 * Gates UI on a store item. On enable it unlocks if the item is already bought, then shows or
 * hides the locked and unlocked object sets, and it listens for purchases of that item to unlock
 * while running. Clicking while locked starts a purchase unless the item is virtual.
 */
using UnityEngine;

public class UnlockByStore : MonoBehaviour
{
	public bool isLocked { get { return _locked; } }
	/// <summary>
	/// This only ever goes from locked to unlocked; nothing in the code sets it back.
	/// </summary>
	private bool _locked = true;
	public bool forceLocked;

	public GameObject[] showWhenLocked;
	public GameObject[] showWhenUnlocked;
	public UIWidget[] fadeOutWhenLocked;

	public StoreItemType unlockingStoreItem;
	public bool hideWhenUnlocked;

	private void OnEnable()
	{
		CheckState ();
		ProcessState ();

		GameRoot.Store.onPurchaseSuccessful += HandleonPurchaseSuccessful;
	}

	private void HandleonPurchaseSuccessful (string productId)
	{
		StoreItem expectedItem = GameRoot.Store.FindItemByType (unlockingStoreItem);
		// The item is looked up again on each event, so the id compared is always the store's
		// current entry for this type.
		if (productId == expectedItem.itemID) 
		{
			Debug.Log ("UnlockableItem " + gameObject.name + " > unlock by -> " + unlockingStoreItem);
			_locked = false;
			ProcessState ();
		}
	}

	private void CheckState()
	{
		if (_locked) 
		{
			StoreItem expectedItem = GameRoot.Store.FindItemByType (unlockingStoreItem);
			if (expectedItem.isBought) 
			{
				Debug.Log ("UnlockableItem " + gameObject.name + " > unlock by -> " + unlockingStoreItem);
				_locked = false;
			}
		}
	}

	private void ProcessState()
	{
		foreach(GameObject show in showWhenLocked)
		{
			show.SetActive(_locked);
		}

		foreach(GameObject hide in showWhenUnlocked)
		{
			hide.SetActive(!_locked);
		}

		if (hideWhenUnlocked && !_locked) 
		{
			gameObject.SetActive(false);
		}
	}

	private void OnDisable()
	{
		GameRoot.Store.onPurchaseSuccessful -= HandleonPurchaseSuccessful;
	}

	private void OnClick()
	{
		if (_locked) 
		{
			StoreItem expectedItem = GameRoot.Store.FindItemByType (unlockingStoreItem);
			if (!expectedItem.isVirtual) 
			{
				GameRoot.Store.Purchase (unlockingStoreItem);
			}
		}
	}
}
