/*
 * A singleton that builds the SDK components on its own GameObject in a fixed order. The data
 * manager comes first, since every later step reads its Model. Push notifications, IAP and game
 * center follow, each only when its section's IsOn flag is 1, while ads and native mobile are
 * always set up. A component whose flag is off keeps a null accessor, so callers must check it.
 * The class also shows toast messages and the rate popup by loading prefabs from Resources and
 * placing them under the first Canvas found.
 */
using UnityEngine;
using AssemblyCSharp;
using DG.Tweening;

namespace SDK
{
	/// <summary>
	/// Cac thanh phan can co trong SDKManager: - DATA, - Noti, - NativeMobile, - GameCenter, - IAPpurcharser
	/// </summary>
	public class SDKManager : SDKSingleton<SDKManager>
	{
		private SDKDataManager data;
		private PushNoti noti;
		private NativeMobile native;
		private GameCenter center;
		private IAPurchaser iap;
		public SDKDataManager Data {
			get {
				return data;
			}
		}
		public SDKDataModel Model{
			get {
				return data.Model;
			}
		}
		public PushNoti Noti {
			get {
				return noti;
			}
		}
		public NativeMobile Native {
			get {
				return native;
			}
		}
		public GameCenter Center {
			get {
				return center;
			}
		}
		public IAPurchaser Iap {
			get {
				return iap;
			}
		}
	
		void Awake ()
		{
			data = null;
			toast = null;
			IsRated = false;
		}

		public override void Init ()
		{
			// Each component is added only if missing, so calling Init again reuses the existing
			// components instead of stacking duplicates.
			if (!GetComponent<SDKDataManager> ()) {
				gameObject.AddComponent<SDKDataManager> ();
			}
			data = GetComponent<SDKDataManager> ();
			data.Init ();

			// If the model did not load, Init stops here, and noti, native, iap and center all
			// stay null.
			if (data == null || data.Model == null)
				return;

			// Only the value 1 turns a feature on, and any other value counts as off.
			if (data.Model.PushNoti.IsOn == 1) {
				if (!GetComponent<PushNoti> ()) {
					gameObject.AddComponent<PushNoti> ();
				}
				noti = GetComponent<PushNoti> ();
			} else {
				noti = null;
			}

			// Ads are set up through their own singleton, with no flag check here.
			SDKSingleton<AdsManager>.Instance.Init ();

			if (!GetComponent<NativeMobile> ()) {
				gameObject.AddComponent<NativeMobile> ();
			}
			native = GetComponent<NativeMobile> ();
			native.Init (data.Model);

			if (data.Model.IAP.IsOn == 1) {
				if (!GetComponent<IAPurchaser> ()) {
					gameObject.AddComponent<IAPurchaser> ();
				}
				iap = GetComponent<IAPurchaser> ();
				iap.Init (data.Model.IAP);
			}

			if (data.Model.GameCenter.IsOn == 1) {
				if (!GetComponent<GameCenter> ()) {
					gameObject.AddComponent<GameCenter> ();
				}
				center = GetComponent<GameCenter> ();
				center.Init (data.Model.GameCenter);
			}

			SuggestModel suggest = data.Model.Suggest;
			SuggestAppModel suggestApp = null;
			// Picks the first app in list order that PlayerPrefs does not mark as done.
			foreach (SuggestAppModel app in suggest.Apps) {
				if (!IsDoneSuggest (app.ID)) {
					suggestApp = app;
					break;
				}
			}

			if (suggestApp != null) {
			}
		}

		bool IsDoneSuggest (string name)
		{
			// The key is the app ID. A missing key reads as 0, so an app counts as done only after
			// 1 has been stored for it.
			return PlayerPrefs.GetInt (name, 0) == 1;
		}

		GameObject toast;

		public void ShowMessage (string mess)
		{
			// The toast is created on first use and then reused, shown again for each message.
			if (toast == null) {
				GameObject prefab = Resources.Load ("Prefabs/pToast") as GameObject;
				if (prefab == null)
					return;
				toast = Instantiate (prefab);
				Canvas canvas = FindObjectOfType<Canvas> ();
				if (canvas == null)
					return;
				toast.transform.parent = canvas.transform;
				toast.transform.localScale = Vector3.one;
				// Zero offsets make the toast's rectangle match its anchors inside the canvas.
				toast.GetComponent<RectTransform> ().offsetMax = Vector2.zero;
				toast.GetComponent<RectTransform> ().offsetMin = Vector2.zero;
			}

			if (toast != null) {
				toast.SetActive (true);
				// Moving it last among its siblings draws it on top of the other canvas children.
				toast.transform.SetAsLastSibling ();
				if (toast.GetComponent<ToastMessage> ())
					toast.GetComponent<ToastMessage> ().ShowMesage (mess);
			}
		}

		public bool IsRated;
		GameObject rate;

		void ShowRatePopup ()
		{
			if (IsRated) {
				if (rate!=null) {
					Destroy (rate);
				}
			
				return;
			}

			// Once CDataManager reports the app as rated, IsRated is set to true, and later calls
			// only destroy any existing popup.
			if (CSingleton<CDataManager>.Instance.IsRatedApp ()) {
				IsRated = true;
				return;
			}

			if (rate == null) {
				GameObject prefab = Resources.Load ("Prefabs/pRate") as GameObject;
				if (prefab == null)
					return;
				rate = Instantiate (prefab);
				Canvas canvas = FindObjectOfType<Canvas> ();
				if (canvas == null)
					return;
				rate.transform.parent = canvas.transform;
				rate.transform.localScale = Vector3.one;

				rate.GetComponent<RectTransform> ().offsetMax = Vector2.zero;
				rate.GetComponent<RectTransform> ().offsetMin = Vector2.zero;
			}

			if (rate != null) {
				IsRated = false;
				rate.SetActive (true);
				rate.transform.SetAsLastSibling ();

			}
		}

		//common
		public void RateUs ()
		{
			// Native rating is preferred when the device supports it, and the in-game popup is the
			// fallback.
			if(Native==null)
				return;
			if(Native.IsNativeRate ()){
				Native.GotoRateAppWithNative();
			}else{ 
				ShowRatePopup ();
			}
		}
	}
}
