/*
 * Shows the running promo pack's vip and gold amounts and its countdown, and hides its own game
 * object when no promo should be shown. Refresh reads the pack from the promo pack manager and
 * starts a once-per-second RefreshTime timer. Each tick checks the same three conditions again and
 * hides the display as soon as any of them fails. On resume from pause it waits one frame before
 * refreshing.
 */
using UnityEngine;
using System.Collections;

public class PromoPackMainDisplay : MonoBehaviour
{
	public TextMesh vipDisplay;
	public TextMesh goldDisplay;
	public TextMesh timeDisplay;
	
	private PromoPackData currentPack;
	private PromoPackManager promoManager;
	
	void Start()
	{
	}
	
	public void Refresh()
	{
		promoManager = DataManager.Instance.promoPackManager;
		
		// A promo shows only while it is running, has time left and is not suppressed; RefreshTime
		// checks the same three conditions on every tick.
		if(promoManager.IsPromoOngoing && promoManager.SecondsToEnd > 0 && !promoManager.IsSuppressed)
		{
			Enable();
			currentPack = promoManager.CurrentPack;
			
			vipDisplay.text = currentPack.vipAmount.ToString();
			goldDisplay.text = currentPack.cashAmount.ToString();
			
			RefreshTime();
			// Cancelling first keeps repeated Refresh calls from stacking several one-second
			// timers.
			CancelInvoke("RefreshTime");
			InvokeRepeating("RefreshTime", 1, 1);
		}
		else
		{
			Disable();
		}
	}
	
	private void RefreshTime()
	{if(promoManager.IsPromoOngoing && promoManager.SecondsToEnd > 0 && !promoManager.IsSuppressed)
        {
			timeDisplay.text = Helper.SecondsToTimeStringAlt(promoManager.SecondsToEnd);
		}
		else
		{
			Disable();
		}
	}
	
	private void Enable()
	{
		gameObject.SetActive(true);
	}
	
	private void Disable()
	{
		// Stops the countdown timer so it does not keep running while the display is hidden.
		CancelInvoke("RefreshTime");
		gameObject.SetActive(false);
		currentPack = null;
	}
	
	private IEnumerator WaitFrameAndRefresh()
	{
		yield return null;
		Refresh();
	}
	
	void OnApplicationPause(bool paused)
	{
		if (!paused)
		{
			StartCoroutine("WaitFrameAndRefresh");
		}
	}
}
