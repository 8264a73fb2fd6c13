/*
 * Builds the Popular drop-down menu from a fixed list of feed and channel links, and handles
 * subscription activation against a server. GetPopularListItems produces the entries, and
 * FillPopularMenu turns them into menu items whose clicks pass the stored URL to AddUrls.
 * ActivateSubscription runs on the UI thread, sends the key through the configured proxy, and on
 * success writes a RecentlyActivated registry flag before calling SaveActivationResult. That flag
 * makes SaveActivationResult act once per activation: it applies the post-activation preferences,
 * deletes the flag and closes any startup UI still showing.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using DVDVideoSoft.AppFx;
using DVDVideoSoft.AppFxApi;
using DVDVideoSoft.Controls;
using DVDVideoSoft.Utils;
using DVDVideoSoft.SubscriptionMgr2;
using App.Presets;
using ProxyConfiguration = DVDVideoSoft.Utils.NetUtils.ProxyConfiguration;
using YouTubeResources = DVDVideoSoft.YouTubeResources;

namespace FreeAllDownload
{
	public partial class Main : DvsMain
	{
		#region UI
		[MethodImpl(MethodImplOptions.NoInlining)]
		private System.Collections.Generic.List<MediaFormatHelper.PopularListItem> GetPopularListItems()
		{
			// titles, urls, imageResourceNames, groupIds and categoryIds are parallel lists read
			// at the same index i, so every list must hold at least titles.Count entries.
			List<string> titles = new List<string>() { "Billboard Top 20", "Weekly Top 20", "Commerce, Companies & Brands", "Comedy", "Education & Science", "Entertainment" };
			List<string> urls = new List<string>()
				{
					"https://www.youtube.com/feed/trending?bp=6gQJRkVleHBsb3Jl",
					"https://www.youtube.com/feed/trending?bp=6gQNFM6AgAQBQ%253D%253D",
					"https://www.youtube.com/channel/UCDGGOYCGZDX6IBCqJx72OVg",
					"https://www.youtube.com/channel/UCDGGOYCGZDX6IBCqJx72OVg/videos?pbj=1&view=0&sort=da&flow=grid",
					"https://www.youtube.com/channel/UCYWoYtXM-SKGeCy9uC1AHhQ",
					"https://www.youtube.com/channel/UCYWoYtXM-SKGeCy9uC1AHhQ/videos?pbj=1&view=0&sort=da&flow=grid"
				};
			List<string> imageResourceNames = new List<string>()
				{
					"TopListBillboard",
					"TopListWeekly",
					"TopListCommerce",
					"TopListComedy",
					"TopListEducation",
					"TopListEntertainment"
				};
			// Every group id is 0, so FillPopularMenu never finds a higher id and adds no
			// separators between these entries.
			List<uint> groupIds = new List<uint>() { 0, 0, 0, 0, 0, 0 };
			List<int> categoryIds = new List<int> { 0, 0, 0, 0, 0, 0 };
			List<MediaFormatHelper.PopularListItem> popularListItemsFromWeb = new List<MediaFormatHelper.PopularListItem>();
			// When true, the loop below also drops any title equal to one of the listed
			// YouTubeResources category strings.
			bool leaveOnlyLatest = Programs.GetProgramID(Id) == Programs.ID.FreeYouTubeToMP3Converter;	// TopList 13.10.2016
			for ( int i = 0; i < titles.Count; i++ ) 
			{ 
				if ( titles[i] == "Overview"
					|| titles[i] == "FEATURED CHANNELS" )
					continue;

				if ( leaveOnlyLatest
					&& ( titles[i] == YouTubeResources.Strings.Categories
						|| titles[i].Equals(YouTubeResources.Strings.Animals)
						|| titles[i].Equals(YouTubeResources.Strings.CarsVehicles)
						|| titles[i].Equals(YouTubeResources.Strings.Comedy)
						|| titles[i].Equals(YouTubeResources.Strings.Cooking)
						|| titles[i].Equals(YouTubeResources.Strings.DIYCrafts)
						|| titles[i].Equals(YouTubeResources.Strings.Entertainment)
						|| titles[i].Equals(YouTubeResources.Strings.Family)
						|| titles[i].Equals(YouTubeResources.Strings.FilmAnimation)
						|| titles[i].Equals(YouTubeResources.Strings.Fitness)
						|| titles[i].Equals(YouTubeResources.Strings.Food)
						|| titles[i].Equals(YouTubeResources.Strings.Games)
						|| titles[i].Equals(YouTubeResources.Strings.Health)
						|| titles[i].Equals(YouTubeResources.Strings.Kids)
						|| titles[i].Equals(YouTubeResources.Strings.MusicVideos) ) )	// TopList 08.04.2016
				{
						continue;
				}

				if ( !leaveOnlyLatest
					&& ( titles[i].Equals("")
						|| titles[i].Equals("")
						|| titles[i].Equals("")
						|| titles[i].Equals("") ) )
				{
						continue;
				}
				 
				// The category is cast straight from its int id, so each id must be a defined
				// PopularListCategory value for the text choice in FillPopularMenu to apply.
				MediaFormatHelper.PopularListItem pop = new MediaFormatHelper.PopularListItem( urls[i], titles[i], groupIds[i],
					(MediaFormatHelper.PopularListCategory)categoryIds[i], imageResourceNames[i]);
				popularListItemsFromWeb.Add( pop );
			}
			return popularListItemsFromWeb;
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void FillPopularMenu(IList<MediaFormatHelper.PopularListItem> items)
		{
			// Clearing first means each call rebuilds the whole menu rather than appending to
			// earlier items.
			popularMenu.DropDownItems.Clear();
			// With a null or empty list the menu holds only configurePopularListMenuItem, with no separator.
			if ( items == null || items.Count == 0)
			{
				popularMenu.DropDownItems.Add(configurePopularListMenuItem);
				return;
			}
			// Separators are inserted only when a group id rises above the last one seen, so items
			// must arrive sorted by GroupId; for example ids 0,0,1 put one separator before the
			// third item.
			uint uiPrevGroupId = items[0].GroupId;
			try
			{
				foreach (MediaFormatHelper.PopularListItem item in items)
				{
					ToolStripMenuItem tsmi = new ToolStripMenuItem();
					// Latest and LatestFunny items show the title inside a resource format string;
					// any other category shows the bare title.
					tsmi.Text = item.Category == MediaFormatHelper.PopularListCategory.Latest ?
						String.Format( YouTubeResources.Strings.LatestFrom, item.Title )
						: ( item.Category == MediaFormatHelper.PopularListCategory.LatestFunny ?
						String.Format( YouTubeResources.Strings.LatestFunnyFrom, item.Title )
						: item.Title);
					// The item is kept in Tag so OnPopularItemClick can read its URL back.
					tsmi.Tag = item;
					if (!String.IsNullOrEmpty( item.ImageResourceName ))
					{
						tsmi.Image = DownloadHelpers.LoadResourceImage( item.ImageResourceName );
					}
					tsmi.Click += new EventHandler(OnPopularItemClick);
					if ( uiPrevGroupId < item.GroupId )
					{
						popularMenu.DropDownItems.Add( new ToolStripSeparator() );
						uiPrevGroupId = item.GroupId;
					}
					popularMenu.DropDownItems.Add(tsmi);
				}
			}
			catch (Exception )
			{
			}
			// An exception inside the loop is swallowed, so the menu may hold only some items, but
			// the separator and configure entry are still appended.
			popularMenu.DropDownItems.Add(popularSeparator);
			popularMenu.DropDownItems.Add(configurePopularListMenuItem);
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void OnPopularItemClick(Object obj, EventArgs ev)
		{
			ToolStripMenuItem tsmi = (ToolStripMenuItem)obj;
			// A Tag that is not a PopularListItem gives null and the click does nothing.
			MediaFormatHelper.PopularListItem itm = tsmi.Tag as MediaFormatHelper.PopularListItem;
			if (itm != null)
			{
				AddUrls(itm.Url, false, false, false, false, false);
			}
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void SaveActivationResult(ActivationResult activationResult)
		{
			// Once activated, the registry flag and preferences are left untouched.
			if (m_bActivated)
			{
				return;
			}
			if (Log.IsDebugEnabled)
			{
				Log.Debug("Write activation to registry");
			}
			try
			{
				DVDVideoSoft.Utils.Regedit rgd = new DVDVideoSoft.Utils.Regedit(DVDVideoSoft.Utils.Regedit.HKEY.HKEY_CURRENT_USER, Programs.DVS_REG_KEY, true);
				rgd.Open(true);
				// Without the RecentlyActivated value, written by ActivateSubscription just before
				// calling here, the method does nothing.
				if (!rgd.IsValueExists(Defs.PN.RecentlyActivated.ToString()))
				{
					return;
				}
				ReadSubscriptionInfo();
				GetProvider().set(PreferenceKeys.EnableAcceleratedDownload.ToString(), true );
				this.GetProvider().set(PreferenceKeys.NumberOfConnectionsThroughProxy.ToString(), DEFAULT_NR_OF_CONNECTIONS_THROUGH_PROXY);
				// Deleting the flag afterwards keeps these preference changes from being applied
				// again on a later call.
				rgd.DeleteValue(Defs.PN.RecentlyActivated.ToString(), false);
				// CloseStartupUi only acts if m_bActivated is set by this point.
				CloseStartupUi();
			}
			catch(Exception) { }
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void CloseStartupUi()
		{
			if (m_bActivated && banner != null && banner.Visible)
			{
				banner.CloseBanner();
			}
			if (m_bActivated && startupControl != null && startupControl.Visible)
			{
				OnStartupClosed();
			}
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void ShowAvgNotification()
		{
			AVGDialogForm dlg = new AVGDialogForm();
			// The preference stores "notify" while the dialog edits "don't notify", so the value
			// is inverted on the way in and out.
			bool bDontNotify = !GetProvider().getBool(PreferenceKeys.NotifyAboutRunningAvg.ToString());
			dlg.ShowModal(ref bDontNotify);
			GetProvider().set(PreferenceKeys.NotifyAboutRunningAvg.ToString(), !bDontNotify);
		}
		#endregion

		[MethodImpl(MethodImplOptions.NoInlining)]
		private ActivationResult ActivateSubscription( ActivationData activationData )
		{
			// Calls from another thread are marshalled to the UI thread, and the result is
			// returned through Invoke.
			if (InvokeRequired)
			{
				return (ActivationResult)Invoke(new ActivationHandler(ActivateSubscription), new object[] { activationData });
			}

			ProxyConfiguration proxyConfig = ProxyConfiguration.NoProxy;
			string strAddress = "";
			string strPassword = "";
			string strUserName = "";
			string strPort = "";
			int nPort = 80;
			ActivationResult activationResult = null;

			proxyConfig = (ProxyConfiguration)GetProvider().getInt(Defs.CommonPN.UseProxy.ToString());

			string strSubscriptionFilePath = Path.Combine(FileUtils.GetDvsPath(FileUtils.DvsFolderType.AppData), SubscriptionHelper.NewSubscriptionFileName);

			if (proxyConfig != ProxyConfiguration.NoProxy)
			{
				// SystemProxy reads the SystemProxy* preferences; any other non-NoProxy setting
				// reads the manually entered Proxy* values.
				strUserName = proxyConfig == ProxyConfiguration.SystemProxy ? GetProvider().getString(Defs.PN.SystemProxyUserName.ToString()) : GetProvider().getString(Defs.PN.ProxyUserName.ToString());
				strPassword = proxyConfig == ProxyConfiguration.SystemProxy ? GetProvider().getString(Defs.PN.SystemProxyPassword.ToString()) : GetProvider().getString(Defs.PN.ProxyPassword.ToString());
				strAddress = proxyConfig == ProxyConfiguration.SystemProxy ? GetProvider().getString(Defs.PN.SystemProxyAddress.ToString()) : GetProvider().getString(Defs.PN.ProxyAddress.ToString());
				strPort = proxyConfig == ProxyConfiguration.SystemProxy ? GetProvider().getString(Defs.PN.SystemProxyPort.ToString()) : GetProvider().getString(Defs.PN.ProxyPort.ToString());
			}

			nPort = 80;

			// With NoProxy, strPort stays "" and parsing fails, so the port falls back to 80; a
			// non-numeric stored port also gives 80.
			if (!int.TryParse(strPort, out nPort))
			{
				nPort = 80;
			}

			activationResult = getSSManager().activateSubscriptionOnServer(SubscriptionHelper.ActivationAddress, activationData.sActivationKey, "", activationData.sHardwareId, activationData.sProductId, "", strSubscriptionFilePath, strAddress, nPort, strUserName, strPassword);

			// ErrorCode takes precedence, and ExtendedErrorCode is used only when it is 0; for
			// example ErrorCode 0 with ExtendedErrorCode 5 gives nError 5.
			int nError = activationResult.ErrorCode == 0 ? activationResult.ExtendedErrorCode : activationResult.ErrorCode;

			if (0 == nError && 1 == activationResult.WebServerActivationState)
			{
				try
				{
					// The flag must be written before SaveActivationResult, which returns early
					// when it is missing.
					Regedit.WriteValue(false, Programs.DVS_REG_KEY, Defs.PN.RecentlyActivated.ToString(), 1);
					SaveActivationResult(activationResult);
				}
				catch (Exception)
				{
				}
			}
			else if (0 == nError && 0 == activationResult.WebServerActivationState)
			{
				SubscriptionMgrDefs.SActivationInfo info = (SubscriptionMgrDefs.SActivationInfo)activationResult.WebServerActivationInfo;

				// When the server refuses with the HidLimit info, the subscription file at
				// strSubscriptionFilePath is deleted; any failure to delete is ignored.
				if (SubscriptionMgrDefs.SActivationInfo.HidLimit == info)
				{
					try
					{
						File.Delete(strSubscriptionFilePath);
					}
					catch
					{
					}
				}
			}

			// The result is bound to this form only while the options form is hidden.
			if (!OptionsForm_c.Visible)
			{
				BindObjects(activationResult, this);
			}

			Log.Info(String.Format("errorCode {0}, ext error: {1}, err state: {2}, err info: {3}, web err code: {4}", activationResult.ErrorCode, activationResult.ExtendedErrorCode, activationResult.WebServerActivationState,
				activationResult.WebServerActivationInfo, activationResult.WebServerErrorCode));

			// Success requires both nError 0 and activation state 1; the result is returned either
			// way.
			if (0 != nError || 1 != activationResult.WebServerActivationState)
			{
				Log.Info("Application's not activated");
			}

			return activationResult;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public string GetDefaultOutputFolder()
		{
			return defaultOutputFolder;
		}
	}
}
