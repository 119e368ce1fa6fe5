using System;
using System.Text;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using PelravelHouseAd.UserInterface;
using SimpleJSON;

namespace PelravelHouseAd
{
	public sealed class HouseAd : MonoBehaviour
	{
		private enum HouseAdType
		{
			HouseAd,
			FeaturedAd
		};

		private const int SUCCESS = 0;
		private const int GAMES = 1;

		private const int BUILD_ID = 0;
		private const int IOS_URL = 1;
		private const int ANDROID_URL = 2;
		private const int HOUSEAD_IMAGE_URL = 3;
		private const int FEATURED_IMAGE_URL = 4;
		private const int FEATURED = 5;
		private const int UPDATED = 6;

		private const string HOUSE_AD_DIRECTORY = "/Pelravel/HouseAd/HouseAd/DownloadedImages/";
		private const string HOUSE_AD_SAYS = "HOUSE AD SAYS : ";
		private const string JSON_REQUEST_URL = "http://games.example/api?buildId=";
		private const string LAST_SHOWED_FEATURED_AD_STRING = "last_showed_ad_index";
		private const string FEATURED_STRING = "_featured";
		private const string HOUSE_AD_LOADED_COUNTER = "house_ad_loaded_counter";

		public const string PRELOADED_JSON_DIRECTORY_NAME = "PreloadedJson";
		public const string PRELOADED_JSON_FILE_NAME = "housead";
		public const string PRELOADED_JSON_FILE_EXTENSION = ".json";
		public const string PRELOADED_HOUSEAD_DIRECTORY_NAME = "PreloadedHouseAd";
		public const string PRELOADED_FEATUREDAD_DIRECTORY_NAME = "PreloadedFeaturedAd";

		private const string LOAD_TYPE_KEY = "housead_loadfrom";

		public static event Action<bool, string> OnJsonRequestComplete;

		public static event Action OnHouseAdLoadComplete;

		public static event Action<string> OnDownloadingAd;

		[SerializeField]
		private string buildId;

		/// <summary>
		/// Debugging purpose only
		/// </summary>
		[SerializeField]
		private bool debug;

		[SerializeField]
		[Tooltip("Start download house ad after this delay (time in seconds).")]
		private float delay = 120.0F;

		/// <summary>
		/// Total house ad information.
		/// </summary>
		private HouseAdInfo[] houseAds;

		/// <summary>
		/// Total perfect house ad information i.e house ad without broken.
		/// </summary>
		private HouseAdInfo[] perfectHouseAds;

		/// <summary>
		/// All featured ad information
		/// </summary>
		private HouseAdInfo[] allPerfectFeaturedAdInfo;

		/// <summary>
		/// Persistent path will points save all DownloadedImages from server.
		/// </summary>
		private string persistentPath;

		/// <summary>
		/// Will become true when house ad is ready for show to the user.
		/// </summary>
		private bool isReadyHouseAd;

		private int totalHouseAd;
		private int totalPerfectHouseAd;
		private int totalPerfectFeaturedAd;

		private int _houseAdLoadedCounter;

		private bool isRemoteJsonLoaded;
		private static string remoteJson;

		private HouseAdInfo[] preloadedHouseAds;
		private HouseAdInfo[] preloadedPerfectHouseAds;
		private HouseAdInfo[] preloadedPerfectFeaturedAds;

		private int totalPerfectPreloadedHouseAdInfo;
		private int totalPerfectPreloadedFeaturedAdInfo;

		private List<HouseAdInfo> randomFeaturedAds = new List<HouseAdInfo>();

		// this will hold the path
		private StringBuilder tempPath = new StringBuilder ();

		private static HouseAd _self = null;

		public static string BuildId {
			get { return self.buildId; }
			set { self.buildId = value; }
		}

		public static int GetTotalHouseAd () {
			return self.totalHouseAd;
		}

		public static int GetTotalPerfectHouseAd () {
			return self.totalPerfectHouseAd;
		}

		public static int GetTotalPerfectFeaturedAd () {
			return self.totalPerfectFeaturedAd;
		}

		public static HouseAdInfo[] GetHouseAds () {
			return self.houseAds;
		}

		public static HouseAdInfo[] GetPerfectHouseAds () {
			return self.perfectHouseAds;
		}

		public static HouseAdInfo GetPerfectHouseAd (int index) {
			// Always index should be between 0 - (perfectHouseAds.Length - 1)
			return self.perfectHouseAds [index];
		}

		public static HouseAdInfo[] allPerfectFeaturedAd {
			get { return self.allPerfectFeaturedAdInfo; }
		}

		public static HouseAdInfo[] GetPreloadedPerfectHouseAds () {
			self.LoadPreloadedHouseAds ();

			return self.preloadedPerfectHouseAds;
		}

		public static HouseAdInfo GetPreloadedPerfectHouseAd (int index) {
			self.LoadPreloadedHouseAds ();

			return self.preloadedPerfectHouseAds [index];
		}

		public static HouseAdInfo[] allPerfectPreloadedFeaturedAd {
			get {
				self.LoadPreloadedHouseAds ();

				return self.preloadedPerfectFeaturedAds;
			}
		}

		public static int totalPerfectPreloadedFeaturedAd {
			get {
				self.LoadPreloadedHouseAds ();

				return self.totalPerfectPreloadedFeaturedAdInfo;
			}
		}

		public static int totalPerfectPreloadedHouseAd {
			get {
				self.LoadPreloadedHouseAds ();

				return self.totalPerfectPreloadedHouseAdInfo;
			}
		}

		public static bool isReady {
			get { return (self != null) ? self.isReadyHouseAd : false; }
		}

		public static bool IsRemoteJsonLoaded {
			get { return self.isRemoteJsonLoaded; }
		}

		public static bool IsPreloadedJsonLoaded {
			get { return self.preloadedHouseAds != null; }
		}

		public static string RemoteJson {
			get { return remoteJson; }
		}

		public static int houseAdLoadedCounter {
			get { return self._houseAdLoadedCounter; }
		}

		private static HouseAd self {
			get {
				if (_self == null)
					_self = FindObjectOfType<HouseAd> ();
				return _self;
			}
		}

		// Use this method to check which version of House Ad SDK is running.
		public static string GetVersion () {
			return "0.0.2";
		}

		// You should call HouseAd::Initialize() to start House Ad SDK.
		public static void Initialize (bool externalStorageWritePermission = true) {
			if (externalStorageWritePermission) {
				self.Invoke ("StartHouseAd", self.delay);
			}
		}

		private void StartHouseAd () {
			if (!string.IsNullOrEmpty (buildId)) {
				if (debug)
					Debug.Log ("HOUSE AD : HOUSE AD READY FOR WORKING.");

				persistentPath = GetOrCreateImageDirectory ();

				StartCoroutine (LoadJsonFromRemote (JSON_REQUEST_URL + buildId, (success, json) => {
					if (success)
						StartCoroutine (LoadHouseAdInfo (json));

					if (debug)
						Debug.Log ("HOUSE AD : JSON LOAD COMPLETE. SUCCESS - " + success.ToString ().ToUpper ());
				}));
			} else if (debug) {
				Debug.Log ("House Ad : buildId can not be empty.");
			}
		}

		private IEnumerator LoadJsonFromRemote (string url, Action<bool, string> onComplete) {
			WWW www = new WWW (url);

			yield return www;

			if (string.IsNullOrEmpty (www.error)) {
				remoteJson = www.text;
				isRemoteJsonLoaded = true;
				if (OnJsonRequestComplete != null)
					OnJsonRequestComplete (true, www.text);
				onComplete (true, www.text);
			} else {
				remoteJson = null;
				isRemoteJsonLoaded = false;
				if (OnJsonRequestComplete != null)
					OnJsonRequestComplete (false, null);
				onComplete (false, null);
			}
		}

		private IEnumerator LoadHouseAdInfo (string json) {
			// Load json from remote.
			JSONNode node = JSON.Parse (json);

			if (node [SUCCESS].AsBool) {
				totalHouseAd = GetTotalHouseAd (node);

				houseAds = new HouseAdInfo[totalHouseAd];

				for (int i = 0; i < totalHouseAd; i++) {
					houseAds [i] = new HouseAdInfo ();

					var buildId = GetBuildId (node, i);

					if (IsAdInfoUpdated (PlayerPrefs.GetInt (buildId), GetUpdateEpoch (node, i))) {
						// Get Advertising Information - From Remote Load.

						tempPath.Length = 0;
						tempPath.Append (persistentPath).Append (buildId).Append (".png");

						// Load HouseAd information from Remote
						yield return LoadAdFromRemote (HouseAdType.HouseAd,
							GetHouseAdImageUrl (node, i), tempPath.ToString (), buildId, i, GetUpdateEpoch (node, i));

						// Featured Ad checking state
						if (IsFeatured (node, i)) {
							// Get Featured Advertising Information.

							tempPath.Length = 0;
							tempPath.Append (persistentPath).Append (buildId).Append (FEATURED_STRING).Append (".png");

							// Load FeaturedAd information from Remote
							yield return LoadAdFromRemote (HouseAdType.FeaturedAd,
								GetFeaturedAdImageUrl (node, i), tempPath.ToString (), buildId, i);
						}
					} else {
						// Get Advertising Information - From Disc Load.

						tempPath.Length = 0;
						tempPath.Append (persistentPath).Append (buildId).Append (".png");

						// Load HouseAd information from disc or remote server.
						if (!LoadAdFromDisc (HouseAdType.HouseAd, tempPath.ToString(), i)) {
							// load from remote
							yield return LoadAdFromRemote (HouseAdType.HouseAd,
								GetHouseAdImageUrl (node, i), tempPath.ToString (), buildId, i, GetUpdateEpoch (node, i));
						}

						// Featured Ad checking state
						if (IsFeatured (node, i)) {
							// Get Featured Advertising Information.

							tempPath.Length = 0;
							tempPath.Append (persistentPath).Append (buildId).Append (FEATURED_STRING).Append (".png");

							// Load FeaturedAd information from disc or remote server.
							if (!LoadAdFromDisc (HouseAdType.FeaturedAd, tempPath.ToString(), i)) {
								// load from remote
								yield return LoadAdFromRemote (HouseAdType.FeaturedAd,
									GetFeaturedAdImageUrl(node, i), tempPath.ToString(), buildId, i);
							}
						}
					}

					// Load url informations.
					houseAds [i].url.android = GetAndroidImageUrl (node, i);
					houseAds [i].url.ios = GetIosImageUrl (node, i);

					// Load update time.
					houseAds[i].updated = GetUpdateEpoch (node, i);

					if (i == totalHouseAd - 1) {
						break;
					} 
				} // end of for loop

				isReadyHouseAd = true;

				// Increase the Counter on HouseAd Loaded.
				IncreaseHouseAdLoadCounter ();

				// should get ready early but not breaking the loop.
				perfectHouseAds = new HouseAdInfo[totalPerfectHouseAd];

				// Keep all informations about FeaturedAd.
				allPerfectFeaturedAdInfo = new HouseAdInfo[totalPerfectFeaturedAd];

				int perfectHouseAdCount = 0;
				int perfectFeaturedAdCount = 0;

				// Store total.
				for (int i = 0; i < totalHouseAd; i++) {
					if (!this.houseAds[i].isBroken) {
						perfectHouseAds [perfectHouseAdCount] = this.houseAds [i];

						perfectHouseAdCount++;
					}

					if (!this.houseAds[i].isBroken && this.houseAds[i].featured) {
						allPerfectFeaturedAdInfo [perfectFeaturedAdCount] = this.houseAds [i];

						perfectFeaturedAdCount++;
					}
				}
				// A featured image can load while its house ad is broken: that ad is left out, so no empty slot stays and the count matches.
				Array.Resize (ref allPerfectFeaturedAdInfo, perfectFeaturedAdCount);
				totalPerfectFeaturedAd = perfectFeaturedAdCount;
			} else {
				isReadyHouseAd = false;
			} // end of if else

			// Checking about HouseAd called complete.
			if (OnHouseAdLoadComplete != null)
				OnHouseAdLoadComplete ();

			// Show debug if debug = true.
			if (debug) {
				Debug.Log ("HOUSE AD : HOUSE AD LOAD COMPLETE");
			}

			// Show debug.
			if (debug) {
				Debug.Log ("HOUSE AD : HOUSE READY " + isReadyHouseAd);
			}
		}

		private IEnumerator LoadAdFromRemote (HouseAdType type, string remotePath, string storePath,
											  string _buildId, int adIndex, int _updated = 0) {
			// Show debug.
			if (debug)
				Debug.Log ("HOUSE AD : DOWNLOADING (" + _buildId.ToUpper () + ")");

			// House Ad download.
			WWW www = new WWW (remotePath);

			// Call event for downloading.
			if (OnDownloadingAd != null)
				OnDownloadingAd (_buildId);

			yield return www;

			if (!string.IsNullOrEmpty (www.error)) {
				if (type == HouseAdType.HouseAd) {
					houseAds [adIndex].texture = null;
					houseAds [adIndex].isBroken = true;
				} else if (type == HouseAdType.FeaturedAd) {
					houseAds [adIndex].featuredAdInfo.texture = null;
					houseAds [adIndex].featuredAdInfo.isBroken = true;

					houseAds [adIndex].featured = false;
				}

				// Show debug.
				if (debug)
					Debug.Log ("HOUSE AD : ERROR WHEN DOWNLOADING (" + _buildId.ToUpper () + ") | ERROR : " + www.error);
			} else {
				// Successfully finished downloading.
				if (type == HouseAdType.HouseAd) {
					// Increase Total PerfectHouseAd Count.
					totalPerfectHouseAd++;
					// We got HouseAd Image so store that into this class.
					houseAds [adIndex].texture = www.texture;

					// Actually this is not broken, we are correcting it here.
					houseAds [adIndex].isBroken = false;
					houseAds [adIndex].loadedFromRemote = true;
					houseAds [adIndex].loadedFromDisc = false;

					// save updated state
					PlayerPrefs.SetInt (_buildId, _updated);
				} else if (type == HouseAdType.FeaturedAd) {
					// Increase Total PerfectFeaturedAd Count
					totalPerfectFeaturedAd++;
					// We got HouseAd Image so store that into this class.
					houseAds [adIndex].featuredAdInfo.texture = www.texture;

					// Repeat Pixels over UVs outside of the texture
					houseAds [adIndex].featuredAdInfo.texture.wrapMode = TextureWrapMode.Repeat;

					// Actually this is not broken, we are correcting it here.
					houseAds [adIndex].featuredAdInfo.isBroken = false;

					houseAds [adIndex].featured = true;
				}

				// Make sure house ad is being save properly.
				DeleteFromDisc (storePath);
				// Save HouseAd into Disc
				SaveToDisc (storePath, www.texture);

				// Show debug.
				if (debug)
					Debug.Log ("HOUSE AD : DOWNLOADING COMPLETE (" + _buildId.ToUpper () + ")");
			} // Downloading complete.
		}

		private bool LoadAdFromDisc (HouseAdType type, string path, int adIndex) {
			if (File.Exists (path)) {
				byte[] fileData = File.ReadAllBytes (path);

				Texture2D texture = new Texture2D (1, 1);
				bool loaded = texture.LoadImage (fileData);

				texture.wrapMode = TextureWrapMode.Repeat;

				if (!loaded) {
					if (type == HouseAdType.HouseAd) {
						houseAds [adIndex].isBroken = true;
					} else if (type == HouseAdType.FeaturedAd) {
						// Assign texture as null
						houseAds [adIndex].featuredAdInfo.texture = null;

						// Make it as broken image to notice user.
						houseAds [adIndex].featuredAdInfo.isBroken = true;

						// This will help to show the image if it is present in the server, But the Featured Ad info is empty so HouseAd will download on next run.
						houseAds [adIndex].featured = false;
					}

					// Return false if the image did not load.
					return false;
				} else {
					if (type == HouseAdType.HouseAd) {
						// Increase Total PerfectHouseAd Count.
						totalPerfectHouseAd++;

						houseAds [adIndex].texture = texture;
						houseAds [adIndex].isBroken = false;
						houseAds [adIndex].loadedFromRemote = false;
						houseAds [adIndex].loadedFromDisc = true;
					} else if (type == HouseAdType.FeaturedAd) {
						// Increase Total PerfectFeaturedAd Count
						totalPerfectFeaturedAd++;;

						houseAds [adIndex].featuredAdInfo.texture = texture;
						houseAds [adIndex].featuredAdInfo.isBroken = false;

						houseAds [adIndex].featured = true;
					}

					// Retrun true if the image loaded.
					return true;
				}
			} else {
				// Return false if file not found.
				return false;
			}
		}

		/// <summary>
		/// Shows featured ad with with random ad in full screen.
		/// </summary>
		/// <param name="currentGamePlayed">Current gameplayed.</param>
		/// <param name="skipSameGameplay">If set to <c>true</c> skip same gameplay.</param>
		/// <param name="loadDelay">Load delay.</param>
		public static void ShowFeaturedAdUi (int currentGamePlayed = 0, bool skipSameGameplay = true, float loadDelay = 0.0F) {
			FeaturedAdUi.Show (currentGamePlayed, skipSameGameplay, loadDelay);
		}

		public static void LoadMoreGameScene () {
		}

		/// <summary>
		/// Increases the house ad load counter.
		/// </summary>
		private void IncreaseHouseAdLoadCounter () {
			// Retrive value from PlayerPrefs.
			_houseAdLoadedCounter = PlayerPrefs.GetInt (HOUSE_AD_LOADED_COUNTER);
			// Increase the value of loaded counter.
			_houseAdLoadedCounter++;
			// Save the loaded counter value into local storage.
			PlayerPrefs.SetInt (HOUSE_AD_LOADED_COUNTER, _houseAdLoadedCounter);
		}

		/// <summary>
		/// Gets random featured house ad.
		/// </summary>
		/// <returns><c>true</c>, if random featured ad found, <c>false</c> otherwise.</returns>
		/// <param name="featuredAds">Featured ads.</param>
		/// <param name="featuredAdInfo">Featured ad info.</param>
		/// <param name="getLastOne">If set to <c>true</c> get last one.</param>
		public static bool GetRandomFeaturedAd (HouseAdInfo[] featuredAds, out HouseAdInfo featuredAdInfo, bool getLastOne = false) {
			featuredAdInfo = new HouseAdInfo ();

			if (getLastOne && featuredAds.Length > 0) {
				featuredAdInfo = GetRandomFeaturedAdInternal (featuredAds);
				return true;
			}

			if (featuredAds.Length > 0) {
				if (PlayerPrefs.HasKey (LAST_SHOWED_FEATURED_AD_STRING) && !getLastOne) {
					if (featuredAds.Length == 1) {
						featuredAdInfo = featuredAds [0];
						return true;
					}

					self.randomFeaturedAds.Clear ();

					var lastShownAdEpoch = PlayerPrefs.GetInt (LAST_SHOWED_FEATURED_AD_STRING);

					for (int i = 0; i < featuredAds.Length; i++) {
						if (featuredAds [i].updated != lastShownAdEpoch) {
							self.randomFeaturedAds.Add (featuredAds [i]);
						}
					}						

					featuredAdInfo = self.randomFeaturedAds.Count > 0 ? GetRandomFeaturedAdInternal (self.randomFeaturedAds) : GetRandomFeaturedAdInternal (featuredAds);
				} else {					
					featuredAdInfo = GetRandomFeaturedAdInternal (featuredAds);
				}

				return true;
			} else {
				return false;
			}
		}

		/// <summary>
		/// Loads the preloaded json.
		/// </summary>
		/// <returns>The preloaded json.</returns>
		public string LoadPreloadedJson () {
			return (Resources.Load (PRELOADED_JSON_DIRECTORY_NAME + "/" + PRELOADED_JSON_FILE_NAME) as TextAsset).text;
		}

		private void LoadPreloadedHouseAds () {
			if (preloadedHouseAds != null)
				return;

			// Load json from preloaded information.
			JSONNode node = JSON.Parse (LoadPreloadedJson ());

			int totalAds = GetTotalHouseAd (node);

			if (totalAds > 0) {
				preloadedHouseAds = new HouseAdInfo[totalAds];

				for (int i = 0; i < totalAds; i++) {
					preloadedHouseAds [i] = new HouseAdInfo ();

					// Load house ad image from disc preloaded in build.
					Texture2D houseAdTexture = Resources.Load (
						PRELOADED_HOUSEAD_DIRECTORY_NAME + "/" + GetBuildId (node, i)) as Texture2D;

					if (houseAdTexture != null) {
						totalPerfectPreloadedHouseAdInfo++;
						preloadedHouseAds [i].isBroken = false;
					} else {
						preloadedHouseAds [i].isBroken = true;
					}

					// Load house ad information.
					preloadedHouseAds [i].loadedFromDisc = true;
					preloadedHouseAds [i].loadedFromRemote = false;
					preloadedHouseAds [i].texture = houseAdTexture;
					preloadedHouseAds [i].updated = GetUpdateEpoch (node, i);
					preloadedHouseAds [i].url.android = GetAndroidImageUrl (node, i);
					preloadedHouseAds [i].url.ios = GetIosImageUrl (node, i);

					if (IsFeatured (node, i)) {
						// Load featured ad image from disc preloaded in build.
						Texture2D featuredAdTexture = Resources.Load (
							PRELOADED_FEATUREDAD_DIRECTORY_NAME + "/" + GetBuildId (node, i)) as Texture2D;

						if (featuredAdTexture != null) {
							totalPerfectPreloadedFeaturedAdInfo++;
							preloadedHouseAds [i].featuredAdInfo.isBroken = false;
							preloadedHouseAds [i].featured = true;
						} else {
							preloadedHouseAds [i].featuredAdInfo.isBroken = true;
							preloadedHouseAds [i].featured = false;
						}

						preloadedHouseAds [i].featuredAdInfo.texture = featuredAdTexture;
					}
				} // end of for loop

				// Load total HouseAd and FeaturedAd.
				preloadedPerfectHouseAds = new HouseAdInfo[totalPerfectPreloadedHouseAdInfo];
				preloadedPerfectFeaturedAds = new HouseAdInfo[totalPerfectPreloadedFeaturedAdInfo];

				int hi = 0;
				int fi = 0;

				// Keep the reference to the total whd
				for (int i = 0; i < totalAds; i++) {
					if (!preloadedHouseAds [i].isBroken) {
						preloadedPerfectHouseAds [hi] = preloadedHouseAds [i];
						hi++;
					}

					if (preloadedHouseAds [i].featuredAdInfo.texture != null &&
						!preloadedHouseAds [i].featuredAdInfo.isBroken) {
						preloadedPerfectFeaturedAds [fi] = preloadedHouseAds [i];
						fi++;
					}
				} //end of keeping the reference to the total whd
			}
		}

		private bool IsAdInfoUpdated (int previousUpdateTime, int currentUpdateTime) {
			// Check wheather the current update time is greater than the last update time.
			return currentUpdateTime > previousUpdateTime;
		}

		private static HouseAdInfo GetRandomFeaturedAdInternal (HouseAdInfo[] houseAdInfo) {
			int rand = UnityEngine.Random.Range (0, houseAdInfo.Length);

			PlayerPrefs.SetInt (LAST_SHOWED_FEATURED_AD_STRING, houseAdInfo[rand].updated);

			return houseAdInfo [rand];
		}

		private static HouseAdInfo GetRandomFeaturedAdInternal (List<HouseAdInfo> houseAdInfo) {
			int rand = UnityEngine.Random.Range (0, houseAdInfo.Count);

			PlayerPrefs.SetInt (LAST_SHOWED_FEATURED_AD_STRING, houseAdInfo [rand].updated);			

			return houseAdInfo [rand];
		}

		/// <summary>
		/// Save HouseAd into phone device.
		/// </summary>
		/// <param name="path">Path.</param>
		/// <param name="texture">Texture.</param>
		private void SaveToDisc (string path, Texture2D texture) {
			// Make sure directory if available or not.
			if (persistentPath == null)
				GetOrCreateImageDirectory ();

			// Create png image file
			byte[] bytes = texture.EncodeToPNG ();

			// Save that texture to disc into png format.
			File.WriteAllBytes (path, bytes);
		}

		/// <summary>
		/// Delete house ad from disc if it exist.
		/// </summary>
		/// <param name="path">Path can be full path or directory path with file name.</param>
		private void DeleteFromDisc (string path) {
			// Check file is exist or not then delete that specified file.
			if (File.Exists (path)) {
				File.Delete (path);
			}
		}

		/// <summary>
		/// Gets or creates image directory in the disc.
		/// </summary>
		/// <returns>The or create image directory.</returns>
		private string GetOrCreateImageDirectory () {
			tempPath.Length = 0;
			tempPath.Append (GetPersistentPath ()).Append (HOUSE_AD_DIRECTORY);

			if (!Directory.Exists (tempPath.ToString ())) {
				Directory.CreateDirectory (tempPath.ToString ());
			}

			return tempPath.ToString ();
		}

		#region JSON_PARSER_INFORMATION

		/// <summary>
		/// Gets the build identifier.
		/// </summary>
		/// <returns>The build identifier.</returns>
		/// <param name="node">Node.</param>
		/// <param name="index">Index.</param>
		public static string GetBuildId (JSONNode node, int index) {
			return node [GAMES][index][BUILD_ID];
		}

		public static int GetUpdateEpoch (JSONNode node, int index) {
			return node [GAMES][index][UPDATED].AsInt;
		}

		public static string GetAndroidImageUrl (JSONNode node, int index) {
			return node [GAMES][index][ANDROID_URL];
		}

		public static string GetIosImageUrl (JSONNode node, int index) {
			return node [GAMES][index][IOS_URL];
		}

		public static string GetHouseAdImageUrl (JSONNode node, int index) {
			return node [GAMES][index][HOUSEAD_IMAGE_URL];
		}

		public static string GetFeaturedAdImageUrl (JSONNode node, int index) {
			return node [GAMES][index][FEATURED_IMAGE_URL];
		}

		public static bool IsFeatured (JSONNode node, int index) {
			return node [GAMES][index][FEATURED].AsBool;
		}

		#endregion JSON_PARSER_INFORMATION

		public static string GetJsonRequestUrl (string _buildId) {
			return JSON_REQUEST_URL + _buildId;
		}

		public static bool IsBuildIdEmptyOrNull () {
			return String.IsNullOrEmpty (BuildId);
		}

		public static int GetTotalHouseAd (JSONNode node) {
			return node [GAMES].Count;
		}

		public static int GetTotalFeaturedAd (JSONNode node) {
			var totalGames = GetTotalHouseAd (node);
			var totalFeaturedAd = 0;

			for (int i = 0; i < totalGames; i++) {
				if (node [GAMES] [i][FEATURED].AsBool) {
					totalFeaturedAd++;
				}
			}

			return totalFeaturedAd;
		}

		/// <summary>
		/// Checks whether house at delay value is less than 0
		/// </summary>
		public static void CheckDelayValue () {
			if (self != null) {
				if (self.delay < 0)
					self.delay = 0;
			}
		}

		/// <summary>
		/// Gets the persistent path.
		/// </summary>
		/// <returns>The persistent path.</returns>
		public static string GetPersistentPath () {
			return Application.persistentDataPath;
		}
	} // End of class

	/// <summary>
	/// Featured ad custom hold information.
	/// </summary>
	public struct HouseAdInfo
	{
		public Texture2D texture;
		public FeaturedAdInfo featuredAdInfo;
		public Url url;
		public bool featured;
		public bool isBroken;
		public bool loadedFromRemote;
		public bool loadedFromDisc;
		public int updated;

		public string GetPlatformBasedUrl() {
#if UNITY_IOS
			return url.ios;
#else
			return url.android;
#endif
		}
	} // End of structure for featured ad
} // End of namespace PelravelHouseAd
