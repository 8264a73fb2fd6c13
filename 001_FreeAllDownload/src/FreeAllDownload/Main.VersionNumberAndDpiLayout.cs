/*
 * Gives Main a set of static helpers: most cast an object argument to a WinForms type and then set
 * a property, attach a handler or run a layout call, and the rest return texts from Strings typed
 * as object. The nested VersionNumber turns a dotted version string into two integers, major and
 * minor, and compares another version string against them. The nested DpiLayoutAdjuster works on
 * the Main form held in its owner field. Its Init records the content panel font and two base
 * control locations. Its Adjust methods then shrink that font and shift controls by one pixel
 * above 96 DPI, and center four controls across the content panel. Init has to run before any
 * Adjust call, because those calls read the saved font and base points.
 */
namespace FreeAllDownload
{
	using DVDVideoSoft.AppFx;
	using DVDVideoSoft.DialogForms;
	using DVDVideoSoft.Utils;
	using DVDVideoSoft.YouTubeResources;
	using RtmpDownloader;
	using System;
	using System.ComponentModel;
	using System.Drawing;
	using System.Runtime.CompilerServices;
	using System.Text;
	using System.Timers;
	using System.Windows.Forms;

	public partial class Main : DvsMain
	{
		/// <summary>
		/// The value must be an EventHandler or the cast throws InvalidCastException; each call
		/// adds another subscription, so binding the same handler twice makes it run twice per
		/// change.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void BindCheckedChanged(object o, object value)
		{
			((ToolStripMenuItem)o).CheckedChanged += (EventHandler)value;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void SetForeColor(object o, Color value)
		{
			((ToolStripItem)o).ForeColor = value;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void SetDropDownStyle(object o, ComboBoxStyle value)
		{
			((ComboBox)o).DropDownStyle = value;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void SetFormattingEnabled(object o, bool value)
		{
			((ListControl)o).FormattingEnabled = value;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void BindDrawItem(object o, object value)
		{
			((ComboBox)o).DrawItem += (DrawItemEventHandler)value;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void BindMeasureItem(object o, object value)
		{
			((ComboBox)o).MeasureItem += (MeasureItemEventHandler)value;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void BindSelectedIndexChanged(object o, object value)
		{
			((ComboBox)o).SelectedIndexChanged += (EventHandler)value;
		}

		/// <summary>
		/// Returns the current system window background color, which follows the user's color
		/// scheme at the time of the call rather than a fixed value.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static Color GetWindowColor()
		{
			return SystemColors.Window;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void SetContextMenuStrip(object o, object value)
		{
			((Control)o).ContextMenuStrip = (ContextMenuStrip)value;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void SetTabStop(object o, bool value)
		{
			((Control)o).TabStop = value;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void BindMouseMove(object o, object value)
		{
			((Control)o).MouseMove += (MouseEventHandler)value;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void SetNotifyIconMenu(object o, object value)
		{
			((NotifyIcon)o).ContextMenuStrip = (ContextMenuStrip)value;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void BindTrayMouseClick(object o, object value)
		{
			((NotifyIcon)o).MouseClick += (MouseEventHandler)value;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void SetPictureTabStop(object o, bool value)
		{
			((PictureBox)o).TabStop = value;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void SetAutoScaleMode(object o, AutoScaleMode value)
		{
			((ContainerControl)o).AutoScaleMode = value;
		}

		/// <summary>
		/// The ControlCollection is handed back as object, so callers cast it back before adding or
		/// removing child controls.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object GetControls(object o)
		{
			return ((Control)o).Controls;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void SetControlName(object o, object value)
		{
			((Control)o).Name = (string)value;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void BindActivated(object o, object value)
		{
			((Form)o).Activated += (EventHandler)value;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void BindLoad(object o, object value)
		{
			((Form)o).Load += (EventHandler)value;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void BindShown(object o, object value)
		{
			((Form)o).Shown += (EventHandler)value;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void BindLocationChanged(object o, object value)
		{
			((Control)o).LocationChanged += (EventHandler)value;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void BindHelpRequested(object o, object value)
		{
			((Control)o).HelpRequested += (HelpEventHandler)value;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void BindResize(object o, object value)
		{
			((Control)o).Resize += (EventHandler)value;
		}

		/// <summary>
		/// Passing true lays out pending changes at once, while false only lifts the suspension and
		/// leaves layout for later; ResumeLayoutOfControl below does the same call.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void ResumeControlLayout(object o, bool value)
		{
			((Control)o).ResumeLayout(value);
		}

		/// <summary>
		/// Forces a layout pass right away; PerformLayoutPass below is the same call under another
		/// name.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void PerformControlLayout(object o)
		{
			((Control)o).PerformLayout();
		}

		/// <summary>
		/// Ends the initialization that BeginInit started, letting components that batch property
		/// changes during setup apply them.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void EndComponentInit(object o)
		{
			((ISupportInitialize)o).EndInit();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void ResumeLayoutOfControl(object o, bool value)
		{
			((Control)o).ResumeLayout(value);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void PerformLayoutPass(object o)
		{
			((Control)o).PerformLayout();
		}

		/// <summary>
		/// Each text getter returns the Strings value typed as object, so callers cast it back to
		/// string.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object GetInternetConnectionErrorText()
		{
			return Strings.InternetConnectionError;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object GetNetworkConnectionRefusedText()
		{
			return Strings.NetworkConnectionRefused;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void SetTabIndex(object o, int value)
		{
			((Control)o).TabIndex = value;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object GetDescriptionText()
		{
			return Strings.Description;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object GetResolutionText()
		{
			return Strings.Resolution;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object GetTryYTDownloaderLiteText()
		{
			return Strings.TryYTDownloaderLite;
		}

		/// <summary>
		/// The LinkArea picks which characters of the label text act as the clickable link.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void SetLinkArea(object o, LinkArea value)
		{
			((LinkLabel)o).LinkArea = value;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object GetToDownloadSingleLinkText()
		{
			return Strings.ToDownloadSingleLink;
		}

		/// <summary>
		/// True draws the text with GDI+ Graphics and false with GDI TextRenderer, which changes
		/// measured text widths and therefore where the link regions fall.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void SetLinkCompatibleRendering(object o, bool value)
		{
			((LinkLabel)o).UseCompatibleTextRendering = value;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object GetMakeSureYouCanSuccessfullyText()
		{
			return Strings.MakeSureYouCanSuccessfully;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object GetAccessVideoWithBrowserText()
		{
            return Strings.AccessVideoWithBrowser;
        }

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object GetLinks(object o)
		{
			return ((LinkLabel)o).Links;
		}

		/// <summary>
		/// Start and length index into the label text, and the new link is returned so callers can
		/// keep it; LinkCollection rejects regions that overlap links already present.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object AddLink(object o, int start, int length, object linkData)
		{
			return ((LinkLabel.LinkCollection)o).Add(start, length, linkData);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object GetTemporarilyDisableSoftwareText()
		{
			return Strings.TemporarilyDisableSoftware;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object GetIfNetworkBehindProxyText()
		{
			return Strings.IfNetworkBehindProxy;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object GetConfigureOurSoftwareText()
		{
			return Strings.ConfigureOurSoftware;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object GetToUseProxyText()
		{
			return Strings.ToUseProxy;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object GetContactSupportTeamText()
		{
			return Strings.ContactSupportTeam;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object GetDescribeProblemText()
		{
			return Strings.DescribeProblem;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object GetContactInternetProviderText()
		{
			return Strings.ContactInternetProvider;
		}

        internal partial class VersionNumber
        {
            #region Fields (2) 

            /// <summary>
            /// Both parts start at 0 and stay 0 when the string has no '.', when the part before it
            /// ends up empty, or when parsing fails.
            /// </summary>
            private int major;
            private int minor;

            #endregion Fields 

            #region Constructors (1) 

            /// <summary>
            /// Splits at the last '.', removes a string table text from the part before it, and
            /// parses that part as major and the part after it as minor. For "3.12", as long as the
            /// removed text does not occur in "3", major is 3 and minor is 12. For "1.2.3" the
            /// split is at index 3, "1.2" fails to parse so major is 0, and minor is 3.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            public VersionNumber(string e)
            {
                InitializeInstance(this);
                int num = LastIndexOfChar(e, '.');
                if (num != -1)
                {
                    string str = (string)ReplaceText(SubstringRange(e, 0, num), StringResources2.StringTable.GetString(44026), "");
                    // Minor is parsed only when the major text is non-empty, so ".5" leaves both
                    // parts at 0.
                    if (!IsNullOrEmptyText(str))
                    {
                        if (!int.TryParse(str, out this.major))
                        {
                            this.major = 0;
                        }
                        str = (string)SubstringFrom(e, num + 1);
                        if (!int.TryParse(str, out this.minor))
                        {
                            this.minor = 0;
                        }
                    }
                }
            }

            #endregion Constructors 

            #region Methods (11) 

            // Public Methods (2) 

            [MethodImpl(MethodImplOptions.NoInlining)]
            public bool IsNewerThanParts(int e, int m)
            {
                // Major decides first and minor only breaks a tie. With a stored 3.12, the pair
                // (4,0) gives true, (3,13) gives true, (3,12) gives false and (2,99) gives false.
                if (e > this.major)
                {
                    return true;
                }
                return ((e == this.major) && (m > this.minor));
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            public bool IsNewerThan(string e)
            {
                // The position of the first marker text from the string table is the split point;
                // if the marker is missing the string counts as not newer.
                int num = IndexOfText(e, StringResources2.StringTable.GetString(44032));
                if (num == -1)
                {
                    return false;
                }
                // A second marker text found after the split point means the string is rejected as
                // not newer.
                if (IndexOfTextFrom(e, StringResources2.StringTable.GetString(44038), num + 1) != -1)
                {
                    return false;
                }
                // A marker sitting on the last character would leave nothing for the minor part,
                // so that case also returns false.
                if (num == (GetLength(e) - 1))
                {
                    return false;
                }
                string str = (string)SubstringRange(e, 0, num);
                string str2 = (string)SubstringFrom(e, num + 1);
                // The split pieces go through int.Parse, not TryParse, so an empty piece (marker
                // at index 0) or a non-numeric one throws instead of returning false.
                return IsNewerThanParts(ParseVersionPart(str), ParseVersionPart(str2));
            }

            // Internal Methods (9) 

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static int LastIndexOfChar(object o, char value)
            {
                // Returns -1 when the character does not occur; the constructor checks for that
                // before it takes any substring.
                return ((string)o).LastIndexOf(value);
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static object SubstringRange(object o, int startIndex, int length)
            {
                // Substring throws ArgumentOutOfRangeException when startIndex plus length runs
                // past the end of the string.
                return ((string)o).Substring(startIndex, length);
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static object ReplaceText(object o, object oldValue, object newValue)
            {
                return ((string)o).Replace((string)oldValue, (string)newValue);
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static bool IsNullOrEmptyText(object o)
            {
                return string.IsNullOrEmpty((string)o);
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static object SubstringFrom(object o, int startIndex)
            {
                return ((string)o).Substring(startIndex);
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static int IndexOfText(object o, object value)
            {
                // Uses the default culture-sensitive string IndexOf and returns -1 when the text
                // is not found.
                return ((string)o).IndexOf((string)value);
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static int IndexOfTextFrom(object o, object value, int startIndex)
            {
                return ((string)o).IndexOf((string)value, startIndex);
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static int GetLength(object o)
            {
                return ((string)o).Length;
            }

            /// <summary>
            /// int.Parse throws FormatException for non-digits, OverflowException for values
            /// outside Int32, and ArgumentNullException for null.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static int ParseVersionPart(object s)
            {
                return int.Parse((string)s);
            }

            #endregion Methods 
        }

        private partial class DpiLayoutAdjuster : DVDVideoSoft.Utils.LayoutAdjusterBase
        {
            #region Fields (4) 

            /// <summary>
            /// Read as both Main and LocalizableForm, so it has to hold the Main instance before
            /// Init or any Adjust method runs.
            /// </summary>
            private object owner;
            /// <summary>
            /// Captured once in Init, so each DPI adjustment scales from the original size; scaling
            /// the current font instead would shrink it by another 0.9 on every call.
            /// </summary>
            private object font;
            /// <summary>
            /// The base points stored here are what the one-pixel offsets are taken from, so
            /// repeated adjustments put controls at the same spot instead of moving them further
            /// each time.
            /// </summary>
            private Point upperBaseLocation;
            private Point lowerBaseLocation;

            #endregion Fields 

            #region Methods (5) 

            // Public Methods (5) 

            [MethodImpl(MethodImplOptions.NoInlining)]
            public override void Init(Form e = null)
            {
                // The base Init runs first, and only then are the font and the two control
                // positions read from the owner.
                base.Init(e);
                this.font = GetFont(((Main)this.owner).contentPanel);
                this.upperBaseLocation = GetLocation(((Main)this.owner).presetComboBox);
                this.lowerBaseLocation = GetLocation(((Main)this.owner).actionButton2);
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            public override void Adjust(bool horizontal, bool vertical)
            {
                // DPI changes are applied before the centering step, so the centering uses the
                // widths left after the font change.
                AdjustOnDpiChange();
                AdjustOnCultureChange(horizontal);
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            public override void AdjustOnCultureChange(bool horizontal)
            {
                // Each control's left edge becomes half the leftover panel width, truncated toward
                // zero. For example, a 400-pixel panel and a 151-pixel label give 124.5, so Left
                // is set to 124.
                SetLeft(((Main)this.owner).secondaryLinkLabel, (int)((((float)GetWidth(((Main)this.owner).contentPanel)) - ((float)GetWidth(((Main)this.owner).secondaryLinkLabel))) / 2f));
                SetLeft(((Main)this.owner).companyLinkLabel, (int)((((float)GetWidth(((Main)this.owner).contentPanel)) - ((float)GetWidth(((Main)this.owner).companyLinkLabel))) / 2f));
                SetLeft(((Main)this.owner).statusLabel2, (int)((((float)GetWidth(((Main)this.owner).contentPanel)) - ((float)GetWidth(((Main)this.owner).statusLabel2))) / 2f));
                SetLeft(((Main)this.owner).actionButton4, (int)((((float)GetWidth(((Main)this.owner).contentPanel)) - ((float)GetWidth(((Main)this.owner).actionButton4))) / 2f));
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            public override void AdjustOnDpiChange()
            {
                // Above 96 DPI, meaning scaling over 100%, the panel font drops to 90% of the
                // saved size; at 120 DPI a 9-point font becomes 8.1 points, and the preset combo
                // box sits one pixel above its base point.
                if (((LocalizableForm)this.owner).dpiX > 96f)
                {
                    SetFont(((Main)this.owner).contentPanel, new Font(GetFontFamily(this.font), 0.9f * GetFontSize(this.font), GetFontStyle(this.font)));
                    SetLocation(((Main)this.owner).presetComboBox, new Point(this.upperBaseLocation.X, this.upperBaseLocation.Y - 1));
                }
                // This line runs on every call at any DPI and writes the panel's own layout value
                // back to it through the two helpers.
                SetLayoutValue(((Main)this.owner).contentPanel, GetLayoutValue(((Main)this.owner).contentPanel));
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            public override void AdjustOnDpiChange(string strProgramID)
            {
                // Unlike the parameterless overload, this one leaves the font and the panel layout
                // value alone and acts only above 96 DPI.
                if (((LocalizableForm)this.owner).dpiX > 96f)
                {
                    // Only these two program IDs get the offsets: the combo box moves up one pixel
                    // and the second action button moves down one pixel from their base points.
                    // Any other ID changes nothing.
                    if (Programs.GetProgramID(strProgramID) == Programs.ID.FreeYouTubeToMP3Converter
                        || Programs.GetProgramID(strProgramID) == Programs.ID.FreeYouTubeToDVDConverter)
                    {
                        SetLocation(((Main)this.owner).presetComboBox, new Point(this.upperBaseLocation.X, this.upperBaseLocation.Y - 1));
                        SetLocation(((Main)this.owner).actionButton2, new Point(this.lowerBaseLocation.X, this.lowerBaseLocation.Y + 1));
                    }
                }
            }

            #endregion Methods 
        }
    }
}
