using System.Collections.Generic;
using UnityEngine;

namespace WELRIRIO
{
	// The blocking "loading" overlay: shown while any coroutine handed to LoadingForWhile runs.
	// Lives on its own DontDestroyOnLoad object, created on first use of Instance.
	public class scNetworkLoading : scAutoSingleton<scNetworkLoading>
	{
		protected override bool KeepAcrossScenes
		{
			get { return true; }
		}

		public GameObject Overlay;        // active while loading
		public GameObject Logo;           // the loading logo (LoadingLogo)
		public UISprite BackgroundSprite; // the dark background (Background)

		readonly List<CoroutineClass> waits = new List<CoroutineClass>();
		bool logo = true;
		bool background = true;

		protected override void Awake()
		{
			base.Awake();
			if (Overlay == null)
			{
				Overlay = new GameObject("NetworkLoading");
				Overlay.transform.parent = transform;
			}
			if (BackgroundSprite == null)
			{
				var bg = new GameObject("Background");
				bg.transform.parent = Overlay.transform;
				BackgroundSprite = bg.AddComponent<UISprite>();
			}
			if (Logo == null)
			{
				Logo = new GameObject("LoadingLogo");
				Logo.transform.parent = Overlay.transform;
			}
			Refresh();
		}

		public bool IsLoading
		{
			get
			{
				foreach (var cc in waits)
					if (cc.br)
						return true;
				return false;
			}
		}

		public bool LoadingLogo
		{
			get { return logo; }
			set { logo = value; Refresh(); }
		}

		public bool Background
		{
			get { return background; }
			set { background = value; Refresh(); }
		}

		// Shows the overlay (logo and background on) until cc finishes; returns itself so the caller
		// can switch the logo or background off for this wait.
		public scNetworkLoading LoadingForWhile(CoroutineClass cc)
		{
			waits.RemoveAll(c => !c.br);
			if (cc != null && cc.br)
				waits.Add(cc);
			logo = true;
			background = true;
			Refresh();
			return this;
		}

		void Update()
		{
			if (waits.Count > 0)
			{
				waits.RemoveAll(c => !c.br);
				Refresh();
			}
		}

		void Refresh()
		{
			bool loading = IsLoading;
			if (Overlay != null && Overlay.activeSelf != loading)
				Overlay.SetActive(loading);
			if (Logo != null && Logo.activeSelf != logo)
				Logo.SetActive(logo);
			if (BackgroundSprite != null && BackgroundSprite.gameObject.activeSelf != background)
				BackgroundSprite.gameObject.SetActive(background);
		}
	}
}
