/*
 * Lazily created singleton around the Sony NP plugin. It starts the toolkit, forwards the plugin's
 * log messages to the Unity console and caches trophy details. Callers step the plugin through
 * Update, or run WaitInitialize as a coroutine, until trophy package registration has either
 * produced trophy info or failed.
 */
using UnityEngine;
using System;
using System.Collections;
using Sony.NP;

namespace Haunted {
	public class SonyNp
	{
		private SonyNp ()
		{
		}
		
		private bool trophies_initialized_;
		
		public IEnumerator WaitInitialize()
		{
			// The flag is set by OnGotTrophyInfo or by OnRegisterTrophyPackageFailed, so this loop
			// ends in both cases; after a failure trophy_details_ stays null.
			while(trophies_initialized_ == false) {
				Update();
				yield return null;
			}
		}
		
		public Sony.NP.Trophies.TrophyDetails[] trophy_details
		{
			get
			{
				return trophy_details_;
			}
		}
		
		public void Update()
		{
			Main.Update();
		}
		
		public void AwardTrophy(int index)
		{
			Trophies.AwardTrophy(index);
		}
		
		public void AwardTrophy(string name)
		{
			if (trophy_details_ != null) {
				// Linear search by name: the array position of the first match is used as the
				// trophy index, and an unknown name or missing details award nothing.
				for (int i = 0; i < trophy_details_.Length; ++i) {
					if (trophy_details_[i].name == name) {
						AwardTrophy(i);
						break;
					}
				}
			}
		}
		
		private static SonyNp instance_ = null;
		
		private Sony.NP.Trophies.TrophyDetails[] trophy_details_;
		
		
		public static SonyNp Instance()
		{
			if (instance_ == null) {
				instance_ = new SonyNp ();
				instance_.Initialize ();
			}
			return instance_;
		}

		private void Initialize ()
		{
			Main.OnNPInitialized += new Messages.EventHandler (OnNPInitialized);
			Main.enableInternalLogging = true;
			Main.OnLog += new Messages.EventHandler (OnLog);
			Main.OnLogWarning += new Messages.EventHandler (OnLogWarning);
			Main.OnLogError += new Messages.EventHandler (OnLogError);

			// Starts the toolkit with trophy icon caching enabled and ranking disabled.
			Main.Initialize (Main.kNpToolkitCreate_CacheTrophyIcons 
							| Main.kNpToolkitCreate_NoRanking);
			
			Trophies.OnGotTrophyInfo += new Messages.EventHandler(OnGotTrophyInfo);
			Trophies.OnPackageRegistered += new Messages.EventHandler(OnTrophyPackageRegistered);
			Trophies.OnRegisterPackageFailed += new Messages.EventHandler(OnRegisterTrophyPackageFailed);
			
		}

	    private void OnNPInitialized (Messages.PluginMessage msg)
		{
		}
		
	    private static void OnLog (Messages.PluginMessage msg)
		{
			Debug.Log (msg.Text);
		}
	
	    private static void OnLogWarning (Messages.PluginMessage msg)
		{
			Debug.LogWarning (msg.Text);
		}
	
	    private static void OnLogError (Messages.PluginMessage msg)
		{
			Debug.LogError (msg.Text);
		}
		
		private void OnGotTrophyInfo(Messages.PluginMessage msg)
		{
			trophy_details_ = Trophies.GetCachedTrophyDetails();
			trophies_initialized_ = true;
		}
		
		/// <summary>
		/// A registered package leads to RequestTrophyInfo; the OnGotTrophyInfo event then fills
		/// the cache and ends the wait.
		/// </summary>
		private void OnTrophyPackageRegistered(Messages.PluginMessage msg)
		{
			Trophies.RequestTrophyInfo();
		}
		
		private void OnRegisterTrophyPackageFailed(Messages.PluginMessage msg)
		{
			trophies_initialized_ = true;
		}
	}
}
