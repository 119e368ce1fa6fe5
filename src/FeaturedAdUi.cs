/*
 * Shows a featured house ad over a dimmed overlay, fading it in and out over fadeDelay seconds
 * inside Update. Show picks a random ad from the fully loaded list, or from the preloaded list as
 * a fallback, and only when IsAvailableFeaturedAd allows it for the given gameplay count. It then
 * waits before ShowInternal activates the panel and raises OnShowFeaturedUi. Closing runs the
 * reverse fade, or hides the panel at once when closeTransition is off, then raises
 * OnCloseFeaturedUi. Most state is static and is read through the instance stored in Awake, so
 * that instance must exist before any static call.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using PelravelHouseAd;

public class FeaturedAdUi:MonoBehaviour {
	[SerializeField]
	private GameObject				parent;
	[SerializeField]
	private Image					featuredAdBg;
	[SerializeField]
	private RawImage				featuredAd;
	[SerializeField]
	private Image					closeImage;
	[SerializeField]
	private bool					firstTimeAutoLoad;
	[SerializeField]
	private float					fadeDelay 		= 0.5f;
	[SerializeField]
	private float					loadDelay 		= 0.5f;
	[SerializeField][Range(0, 255)]
	private int						overlayFade 	= 115;
	[SerializeField]
	private bool					closeTransition = true;
	[SerializeField]
	private int						frequency 		= 18;
	public event Action<HouseAdInfo>OnShowFeaturedUi;
	public event Action<HouseAdInfo>OnCloseFeaturedUi;

	

	/// <summary>
	/// Starts at -1 so that a first call with count 0 is not skipped as a repeat of the same
	/// gameplay.
	/// </summary>
	private static int				gameplayForFeaturedAd = -1;

	/// <summary>
	/// Seconds, used both as the Invoke delay for the preloaded fallback and as the window for
	/// auto-showing after HouseAd finishes loading.
	/// </summary>
	private float 					houseAdLoadDelay = 2;
	
	public static bool 				isOpen
	{
		get
		{
			return self._isOpen;
		}
	}
	
	private static  FeaturedAdUi 	self;
	private static HouseAdInfo		_featuredAdInfo;
	private static bool				enable;
	private static bool				show;
	private static bool				close;
	private static float			counter;
	private static bool				enableImageClick;
	private static bool 			setHouseAdEvent;
	private static DateTime			setOnHouseAdLoadCompleteEventTime;

	private bool 					_isOpen;

	private static Action afterShownFeaturedUiAction;

	private void Awake()
	{
		// Only the first instance becomes self and subscribes to HouseAd events.
		if (self == null)
		{
			self = this;
			SetHouseAdEvent();
		}
	}
	
	private void Start()
	{
		parent.SetActive(false);
		Reset();
	}
	
	public static void Close()
	{
		self.OnClickCloseButton();
	}
	
	public void OnClickCloseButton()
	{
		// With the transition on, a second call while already closing is ignored, and the fade-out
		// starts from full opacity because counter is set to fadeDelay.
		if (!close && closeTransition)
		{
			counter 		= fadeDelay;
			// Reset disables the component, so it must be enabled again for Update to run the
			// fade.
			enabled 		= true;
			show 			= false;
			close 			= true;
			enable 			= true;
			enableImageClick = false;
		}
		else if(!closeTransition)
		{
			enable 			= false;
			enableImageClick = false;
			parent.SetActive(false);
			_isOpen = false;
			if(OnCloseFeaturedUi != null)
			{
				OnCloseFeaturedUi(_featuredAdInfo);
			}	
		}
	}
	void CloseInternal()
	{
		parent.SetActive(false);
		_isOpen = false;
		if(OnCloseFeaturedUi != null)
		{
			OnCloseFeaturedUi(_featuredAdInfo);
		}	
	}
	private void Update()
	{
		if (enable)
		{
			if (show)
			{
				counter += Time.deltaTime;
				if (counter <= fadeDelay)
				{
					// Example: with fadeDelay 0.5, overlayFade 115 and counter 0.25, the overlay
					// alpha is 115*0.25/0.5/255, about 0.23, and the ad and close image alpha is
					// 0.5.
					SetAlpha(featuredAdBg, overlayFade * counter / fadeDelay / 255);
					SetAlpha(counter / fadeDelay);
				}
				else
				{
					// Clicks on the ad are accepted only after the fade-in completes.
					enableImageClick = true;
					Reset();
					SetAlpha(1);

					if(afterShownFeaturedUiAction != null)
					{
						// The callback runs once after the fade-in and is then cleared.
						afterShownFeaturedUiAction();
						afterShownFeaturedUiAction = null;
					}
				}
			}
			if (close)
			{
				counter -= Time.deltaTime;
				if (counter >= 0)
				{
					SetAlpha(featuredAdBg, overlayFade * counter / fadeDelay / 255);
					SetAlpha(counter / fadeDelay);
				}
				else
				{
					// Reset zeroes the counter and stops Update before the panel is hidden and the
					// close event is raised.
					Reset();
					CloseInternal();
				}
			}
		}
	}
	
	private static void SetAlpha(MaskableGraphic graphic, float alpha)
	{
		graphic.color = new Color(graphic.color.r, graphic.color.g, graphic.color.b, alpha);
	}
	
	private static void SetAlpha(float alpha)
	{
		SetAlpha(self.featuredAd, alpha);
		SetAlpha(self.closeImage, alpha);
	}
	
	private void Reset()
	{
		show 	= false;
		close 	= false;
		counter = 0;
		enable 	= false;
		enabled = false;
	}
	
	public static bool Show(Action callback)
	{
		return Show(0, true, 0, callback);
	}
	
	public static bool Show(int currentGamePlayed = 0, bool skipSameGameplay = true, float delay = 0, Action callback = null)
	{
		afterShownFeaturedUiAction = callback;
		if (self._isOpen)
		{
			return true;
		}

		if(!IsAvailableFeaturedAd(currentGamePlayed, skipSameGameplay))
		{
			return false;
		}

		HouseAdInfo featuredAdInfo;
		featuredAdInfo = new HouseAdInfo();
		bool success = false;

		// Fully loaded ads are preferred once HouseAd reports ready; otherwise preloaded ads are
		// used.
		if (HouseAd.isReady && HouseAd.allPerfectFeaturedAd.Length > 0)
		{
			success = HouseAd.GetRandomFeaturedAd(HouseAd.allPerfectFeaturedAd, out featuredAdInfo);
		}
		else if (HouseAd.allPerfectPreloadedFeaturedAd.Length > 0)
		{
			success = HouseAd.GetRandomFeaturedAd(HouseAd.allPerfectPreloadedFeaturedAd, out featuredAdInfo);
		}

		if(success)
		{
			Show(featuredAdInfo, currentGamePlayed, skipSameGameplay, delay);
			return true;
		}
		return false;
	}
	
	private static void Show(HouseAdInfo houseAd,  int currentGamePlayed, bool skipSameGameplay = true, float delay = 0)
	{
		if (self._isOpen)
			return;
		
		if(!IsAvailableFeaturedAd(currentGamePlayed, skipSameGameplay) )
		{
			return;
		}

		// A delay of zero or less becomes loadDelay, so ShowInternal runs immediately only when
		// loadDelay is also zero or less.
		if(delay <= 0)
		{
			delay = self.loadDelay;
		}
		enableImageClick = false;
		_featuredAdInfo = houseAd;
		self.featuredAd.texture = _featuredAdInfo.featuredAdInfo.texture;
			
		SetAlpha(self.featuredAdBg, 0);
		SetAlpha(0);
		
		if (delay > 0)
		{
			self.Invoke("ShowInternal", delay);
		} 
		else
		{
			self.ShowInternal();
		}
		
		// Records the count so the next call with the same count is refused when skipSameGameplay
		// is true.
		gameplayForFeaturedAd = currentGamePlayed;
	}

	void OnHouseAdJsonRequestComplete(bool success, string jsonString)
	{
		// On a failed request, a random preloaded ad is shown at once. On success with HouseAd not
		// yet ready, a preloaded ad is shown after houseAdLoadDelay.
		if(firstTimeAutoLoad)
		{
			if (!success)
			{
				if (HouseAd.totalPerfectPreloadedFeaturedAd > 0)
				{
					Show(HouseAd.allPerfectPreloadedFeaturedAd[UnityEngine.Random.Range(0, HouseAd.totalPerfectPreloadedFeaturedAd)], 0);
				}
			}
			if (success && !HouseAd.isReady)
			{
				if (HouseAd.totalPerfectPreloadedFeaturedAd > 0)
				{
					Invoke("ShowFeaturedAdIfHouseAdNotReady", houseAdLoadDelay);
				}
			}
		}
	}

	void ShowInternal()
	{
		parent.SetActive(true);
		_isOpen = true;
		if(OnShowFeaturedUi != null)
		{
			OnShowFeaturedUi(_featuredAdInfo);
		}	
		show 	= true;
		enable 	= true;
		enabled = true;
	}

	private void ShowFeatureAdAfterLoadedHouseAd()
	{
		if(firstTimeAutoLoad)
		{
			// Auto-shows only if loading finished within houseAdLoadDelay seconds of subscribing
			// in Awake.
			if (DateTime.Now.Subtract(setOnHouseAdLoadCompleteEventTime).TotalSeconds < houseAdLoadDelay)
			{
				Show(0, true, 0);
			}
		}
	}

	private void ShowFeaturedAdIfHouseAdNotReady()
	{
		Show(HouseAd.allPerfectPreloadedFeaturedAd[UnityEngine.Random.Range(0, HouseAd.totalPerfectPreloadedFeaturedAd)], 0);
	}

	public void OnClickAdImage()
	{
		if(enableImageClick)
		{
			Application.OpenURL(_featuredAdInfo.GetPlatformBasedUrl());
			// Closing after opening the URL goes through the same fade-out as the close button.
			OnClickCloseButton();
		}
	}

	private static bool IsAvailableFeaturedAd(int currentGamePlayed, bool skipSameGameplay)
	{
		if(skipSameGameplay)
		{
			if(currentGamePlayed == gameplayForFeaturedAd)
			{
				return false;
			}
		}
		
		// Example with frequency 18: counts 0 and 36 pass and 20 fails. A frequency of 0 or less
		// refuses every count.
		if(currentGamePlayed == 0 && self.frequency > 0)
		{
			return true;
		}


		if (self.frequency > 0 && currentGamePlayed % self.frequency == 0)
		{
			return true;
		}

		return false;
	}

	private void SetHouseAdEvent()
	{
		// The flag is static, so the HouseAd events are subscribed only once.
		if (!setHouseAdEvent)
		{
			setHouseAdEvent = true;
			HouseAd.OnHouseAdLoadComplete += ShowFeatureAdAfterLoadedHouseAd;
			HouseAd.OnJsonRequestComplete += OnHouseAdJsonRequestComplete;
			setOnHouseAdLoadCompleteEventTime = DateTime.Now;
		}
	}

}
