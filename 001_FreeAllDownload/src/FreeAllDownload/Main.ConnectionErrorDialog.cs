/*
 * Builds the error dialogs shown when a download cannot reach the network or its proxy, plus two
 * short message boxes. Both error paths start from a numeric error code and look up its system
 * message text. The simple path shows an info/error form and acts on the button the user picks.
 * The linked path assembles a list of labels and link labels and sizes the dialog to fit the
 * widest line. Every user-facing string comes from the localized string table or from text getters
 * on this class.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

using DVDVideoSoft.AppFx;

using DVDVideoSoft.AppFxApi;
using DVDVideoSoft.DialogForms;
using DVDVideoSoft.SubscriptionMgr2;
using DVDVideoSoft.VideoUtils;
using DVDVideoSoft.VideoUtils.External;

using DVDVideoSoft.YouTubeResources;
using DVDVideoSoft.YouTubeResources.Structures;
using DVDVideoSoft.YouTubeResources.Video;
using DVDVideoSoft.YouTubeResources.YouTube;

namespace FreeAllDownload
{
	public partial class Main : DvsMain
	{
		#region Methods

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		void ShowProxyError(uint e, string m)
		{
			int result = default(int);
			string info = default(string);

			info = (string)GetSystemErrorMessage(e);
			if (VersionNumber.IsNullOrEmptyText(info))
			{
				info = e.ToString();
			}

			result = DVDVideoSoft.Utils.dlforms.showInfoErrorForm(DVDVideoSoft.Utils.LocaleUtils.csharpLangToQtLang(locMgr.CurrentCulture),
			                                                      info, m);
			switch (result)
			{
				case 13:
					OptionsForm_c.SetNecessaryTab(OptionsForm.TabType.Proxy);
					OptionsForm_c.SetFocusToProxyOptions();
					ApplySettingsFromDialog(this, null);
					break;
				case 8:
					DVDVideoSoft.Utils.Functions.RunLogReport();
					break;
			}
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		void BuildLinkedMessageDialog(uint e, string m)
		{
			IList<Control> ctrls = default(IList<Control>);
			string info = default(string);
			string info1 = default(string);
			
			Label lblCode = default(Label), lblInfo = default(Label), lblMessage = default(Label);
			LinkLabel linkInfo = default(LinkLabel), linkMessage = default(LinkLabel);
			
			Label lblWiki = default(Label);
			LinkLabel linkWiki = default(LinkLabel);
			
			Label lblVector = default(Label);
			LinkLabel linkVector = default(LinkLabel);
			
			float max_width = default(float);
			float width = default(float);
			
			CommonLinkedMsgBox dlg = default(CommonLinkedMsgBox);
			
			uint code = default(uint);
			
			SizeF sizeInfo = default(SizeF), sizeMessage = default(SizeF);
			SizeF sizeW = default(SizeF), sizeV = default(SizeF);

			ctrls = new List<Control>();

			info = "";
			info1 = (string)GetSystemErrorMessage(e);

			code = e;
			// Only the listed codes set the headline text; for any other code lblCode stays empty
			// while the system message still appears under it in lblInfo.
			switch (code)
			{
				case 12002u:
				case 103007u:
					info = string.Concat(GetInternetConnectionErrorText(), StringResources2.StringTable.GetString(42790));
					break;
				case 12015u:
				case 12030u:
				case 103006u:
					info = string.Concat(GetNetworkConnectionRefusedText(), StringResources2.StringTable.GetString(42796));
					break;
			}

			lblCode = new Label();

			lblInfo = new Label();

			lblMessage = new Label();
			linkInfo = new LinkLabel();

			linkMessage = new LinkLabel();

			lblWiki = new Label();
			linkWiki = new LinkLabel();

			lblVector = new Label();
			linkVector = new LinkLabel();

			max_width = 0f;
			width = 0f;

			// Controls are stacked at x = 12, mostly 26 pixels apart, and take their tab order
			// from TabIndex rather than from list order.
			lblCode.AutoSize = true;
			lblCode.Location = new System.Drawing.Point(12, 15);
			lblCode.Name = StringResources2.StringTable.GetString(42802);
			lblCode.Size = new Size(126, 13);
			lblCode.TabIndex = 0;
			lblCode.Text = info;
			ctrls.Add(lblCode);

			lblInfo.AutoSize = true;
			lblInfo.Location = new System.Drawing.Point(12, 41);
			lblInfo.Name = StringResources2.StringTable.GetString(42822);
			lblInfo.Size = new Size(278, 13);
			lblInfo.TabIndex = 1;
			lblInfo.Text = string.Concat(GetDescriptionText(), StringResources2.StringTable.GetString(42854), info1);
			ctrls.Add(lblInfo);

			lblMessage.AutoSize = true;
			lblMessage.Location = new System.Drawing.Point(12, 80);
			lblMessage.Name = StringResources2.StringTable.GetString(42860);
			lblMessage.Size = new Size(60, 13);
			lblMessage.TabIndex = 2;
			lblMessage.Text = (string)GetResolutionText();
			ctrls.Add(lblMessage);

			linkInfo.AutoSize = true;
			// The link covers the downloader text only if the string-table prefix before it is
			// exactly three characters long.
			linkInfo.LinkArea = new LinkArea(3, ((string)GetTryYTDownloaderLiteText()).Length);
			linkInfo.Location = new System.Drawing.Point(12, 96);
			linkInfo.Name = StringResources2.StringTable.GetString(42890);
			linkInfo.Size = new Size(353, 17);
			linkInfo.TabIndex = 3;
			linkInfo.TabStop = true;
			linkInfo.Text = string.Concat(StringResources2.StringTable.GetString(42946), GetTryYTDownloaderLiteText(),
			                              StringResources2.StringTable.GetString(42956), GetToDownloadSingleLinkText());
			linkInfo.UseCompatibleTextRendering = true;
			linkInfo.LinkClicked += new LinkLabelLinkClickedEventHandler(OnOpenFolderLinkClicked);
			ctrls.Add(linkInfo);

			// max_width tracks the widest measured line: linkInfo, linkMessage, lblWiki and
			// linkWiki are measured, while the remaining labels are not. Example: widths 350, 410,
			// 395 and 402 give max_width 410.
			sizeInfo = CreateGraphics().MeasureString(linkInfo.Text, linkInfo.Font);
			max_width = sizeInfo.Width;

			linkMessage.AutoSize = true;
			linkMessage.Location = new System.Drawing.Point(12, 122);
			linkMessage.Name = StringResources2.StringTable.GetString(42962);
			linkMessage.Size = new Size(389, 17);
			linkMessage.TabIndex = 4;
			linkMessage.TabStop = true;
			linkMessage.Text = String.Concat(new string[]{StringResources2.StringTable.GetString(43022), (string)GetMakeSureYouCanSuccessfullyText(), StringResources2.StringTable.GetString(43032), (string)GetAccessVideoWithBrowserText(), StringResources2.StringTable.GetString(43038)});
			linkMessage.UseCompatibleTextRendering = true;
			// The link starts at 4 plus the length of the first getter text. With a 20-character
			// lead text it starts at 24, which lines up with the browser text only if the two
			// table pieces before it total four characters.
			linkMessage.Links.Add(4 + ((string)GetMakeSureYouCanSuccessfullyText()).Length, ((string)GetAccessVideoWithBrowserText()).Length, m);
			linkMessage.LinkClicked += new LinkLabelLinkClickedEventHandler(OnTagLinkClicked);

			sizeMessage = CreateGraphics().MeasureString(linkMessage.Text, linkMessage.Font);
			
			if (max_width < (width = sizeMessage.Width))
				max_width = width;

			ctrls.Add(linkMessage);

			lblWiki.AutoSize = true;
			lblWiki.Location = new System.Drawing.Point(12, 148);
			lblWiki.Name = StringResources2.StringTable.GetString(43048);
			lblWiki.Size = new Size(388, 13);
			lblWiki.TabIndex = 5;
			lblWiki.Text = string.Concat(StringResources2.StringTable.GetString(43088), GetTemporarilyDisableSoftwareText());

			sizeW = CreateGraphics().MeasureString(lblWiki.Text, lblWiki.Font);
			
			if (max_width < (width = sizeW.Width))
				max_width = width;

			ctrls.Add(lblWiki);

			linkWiki.AutoSize = true;
			// The same offset rule applies here: the start is 4 plus the proxy-condition text
			// length, so the two table pieces preceding the configure text must total four
			// characters.
			linkWiki.LinkArea = new LinkArea(4 + ((string)GetIfNetworkBehindProxyText()).Length, ((string)GetConfigureOurSoftwareText()).Length);
			linkWiki.Location = new System.Drawing.Point(12, 174);
			linkWiki.Name = StringResources2.StringTable.GetString(43098);
			linkWiki.Size = new Size(420, 17);
			linkWiki.TabIndex = 6;
			linkWiki.TabStop = true;
			linkWiki.Text = String.Concat(new string[]{StringResources2.StringTable.GetString(43150), (string)GetIfNetworkBehindProxyText(), StringResources2.StringTable.GetString(43160), (string)GetConfigureOurSoftwareText(), StringResources2.StringTable.GetString(43166), (string)GetToUseProxyText()});

			sizeV = CreateGraphics().MeasureString(linkWiki.Text, linkWiki.Font);
			
			if (max_width < (width = sizeV.Width))
				max_width = width;

			linkWiki.UseCompatibleTextRendering = true;
			linkWiki.LinkClicked += new LinkLabelLinkClickedEventHandler(OnProxyOptionsLinkClicked);
			ctrls.Add(linkWiki);

			linkVector.AutoSize = true;
			// Starts at 0 because the support text leads the label, so the link always covers
			// exactly that text.
			linkVector.LinkArea = new LinkArea(0, ((string)GetContactSupportTeamText()).Length);
			linkVector.Location = new System.Drawing.Point(12, 200);
			linkVector.Name = StringResources2.StringTable.GetString(43172);
			linkVector.Size = new Size(265, 17);
			linkVector.TabIndex = 8;
			linkVector.TabStop = true;
			linkVector.Text = string.Concat(GetContactSupportTeamText(), StringResources2.StringTable.GetString(43218), GetDescribeProblemText());
			linkVector.UseCompatibleTextRendering = true;
			linkVector.LinkClicked += new LinkLabelLinkClickedEventHandler(OnSupportLinkClicked);
			
			ctrls.Add(linkVector);

			// AutoSize is left off so that the fixed width max_width and the 28-pixel height make
			// the provider text wrap onto a second line instead of widening the dialog.
			lblVector.Location = new System.Drawing.Point(12, 226);
			lblVector.Name = StringResources2.StringTable.GetString(43224);
			lblVector.Size = new Size((int)max_width, 28);
			lblVector.TabIndex = 7;
			lblVector.Text = (string)GetContactInternetProviderText();
			ctrls.Add(lblVector);
			
			dlg = new CommonLinkedMsgBox(this);
			
			// The width adds a 30-pixel margin to the widest line; from the example, 410 gives a
			// 440 by 347 dialog. The height stays fixed whatever the text length.
			dlg.SetSize(new Size((int)max_width + 30, 347));
			dlg.Text = (string)GetWarningText();
			
			dlg.Show(ctrls);
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		void OpenHelpLink()
		{
			// Shows a titled message box owned by this form; both texts come from the string
			// table.
			ShowMessageBoxWithOwner(this, StringResources2.StringTable.GetString(43280),
			                    StringResources2.StringTable.GetString(43502));
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		void ShowUpdateAvailableMessage()
		{
			// Uses the same owned message box as OpenHelpLink, with two other string-table
			// entries.
			ShowMessageBoxWithOwner(this, StringResources2.StringTable.GetString(43536),
			                    StringResources2.StringTable.GetString(43774));
		}
		#endregion
	}
}
