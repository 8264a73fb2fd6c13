/*
 * Shows a fixed dialog that reports whether GPU-accelerated transcoding can be used and which
 * driver or codec-pack prerequisites still need attention. Main_Load applies the culture and
 * enables timerStartup, whose first tick runs _optimalLoad: it probes kGpu_CUDA, falls back to
 * kGpu_ATI, keeps the outcome in _gpuTranscoder and currentTranscoderState, and calls updateUI.
 * Clicking a driver or codec-pack link opens its target and starts timerRefresh. That timer
 * re-probes the chosen transcoder every second and redraws the dialog once when the state changes.
 * The startup checkbox stores its choice in the registry.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using DVDVideoSoft.AppFx;
using DVDVideoSoft.VideoFileToIPOD_EXTERN;
using DVDVideoSoft.Utils;
using DVDVideoSoft.AppFxApi;

namespace PrerequisiteCheck
{
	/// <summary>
	/// Form whose controls are created by InitializeComponent and then shown, hidden, filled and
	/// resized at run time by updateUI for one SystemHelper.ETranscoderAvailability value.
	/// </summary>
	public class Main : DvsMain
	{
		#region Private Consts

		/// <summary>
		/// Attached to lnkDrivers by _optimalLoad when the kGpu_ATI probe is accepted.
		/// </summary>
		private const string ATI_DRIVERSDOWNLOADERLINK_STRING =
			"http://www2.ati.com/drivers/auto/amddriverdownloader.exe";
		/// <summary>
		/// Attached to lnkDrivers by _optimalLoad when the kGpu_CUDA probe is accepted.
		/// </summary>
		private const string NVIDIA_DRIVERSDOWNLOADERLINK_STRING =
			"http://www.nvidia.com/Download/Scan.aspx?lang=en-us";
		/// <summary>
		/// Set as the LinkData of lnkCodecPack32's default link in the constructor.
		/// </summary>
		private const string ATI_UPDATEDDRIVERSLINK_STRING =
			"http://www2.ati.com/drivers/12-6_vista_win7_32-64_xcode.exe";
		/// <summary>
		/// Set as the LinkData of both lnkCodecPack64 and lnkInfo in the constructor.
		/// </summary>
		private const string FREECODECPACKLINK_STRING =
			"http://www.codecpack.example/r/FreeCodecPack.html";

		#endregion

		#region Private Members

		/// <summary>
		/// Transcoder picked by _optimalLoad. It stays kGpu_None when neither probe is accepted.
		/// getAccelString, getGpuTechName, updateUI and timerRefresh_Tick all read it.
		/// </summary>
		private EGpuTranscoder _gpuTranscoder;
		/// <summary>
		/// Last state passed to updateUI. timerRefresh_Tick compares each new probe against it, so
		/// the dialog is redrawn only on a change.
		/// </summary>
		private SystemHelper.ETranscoderAvailability currentTranscoderState = SystemHelper.ETranscoderAvailability.kUnknown;
		/// <summary>
		/// Incremented on every refresh tick and reset to zero when a state change is found.
		/// </summary>
		private int _currentStatusRefreshCounter;
		/// <summary>
		/// Assigned the form's Height in Main_Load, before updateUI has resized anything.
		/// </summary>
		private int fDefaultUpdateTimerInSeconds;
		#endregion

		/// <summary>
		/// The link data can only be assigned after InitializeComponent, because the LinkLabels and
		/// their default Links[0] entries exist only then.
		/// </summary>
		public Main()
		{
			InitializeComponent();
			lnkCodecPack32.Links[0].LinkData = ATI_UPDATEDDRIVERSLINK_STRING;
			lnkCodecPack64.Links[0].LinkData = FREECODECPACKLINK_STRING;
			lnkInfo.Links[0].LinkData = FREECODECPACKLINK_STRING;
		}

		#region Form Events

		/// <summary>
		/// Disabling the timer first makes it fire only once. The probe then runs from the message
		/// loop after Main_Load has returned.
		/// </summary>
		private void timerStartup_Tick(object sender, EventArgs e)
		{
			timerStartup.Enabled = false;
			_optimalLoad();
		}

		/// <summary>
		/// The kGpu_CUDA result is accepted unless it is kNoGPUsFound, kUnsupported or kUnknown, so
		/// for example kNoDriverFound still selects kGpu_CUDA. Otherwise the kGpu_ATI result
		/// overwrites currentTranscoderState and is accepted unless it is kUnsupported or kUnknown.
		/// Returns true only for kReady.
		/// </summary>
		private bool _optimalLoad()
		{
			_gpuTranscoder = EGpuTranscoder.kGpu_None;
			currentTranscoderState = SystemHelper.GetTranscoderAvailability(EGpuTranscoder.kGpu_CUDA);

			if (currentTranscoderState != SystemHelper.ETranscoderAvailability.kNoGPUsFound &&
				currentTranscoderState != SystemHelper.ETranscoderAvailability.kUnsupported &&
				currentTranscoderState != SystemHelper.ETranscoderAvailability.kUnknown)
			{
				_gpuTranscoder = EGpuTranscoder.kGpu_CUDA;
				// The link spans characters 0 to the address length of the label text, and its
				// LinkData is what lnkDrivers_LinkClicked opens.
				lnkDrivers.Links.Add(0, NVIDIA_DRIVERSDOWNLOADERLINK_STRING.Length, NVIDIA_DRIVERSDOWNLOADERLINK_STRING);
			}
			else
			{
				currentTranscoderState = SystemHelper.GetTranscoderAvailability(EGpuTranscoder.kGpu_ATI);
				if (currentTranscoderState != SystemHelper.ETranscoderAvailability.kUnsupported &&
					currentTranscoderState != SystemHelper.ETranscoderAvailability.kUnknown)
				{
					_gpuTranscoder = EGpuTranscoder.kGpu_ATI;
					lnkDrivers.Links.Add(0, ATI_DRIVERSDOWNLOADERLINK_STRING.Length, ATI_DRIVERSDOWNLOADERLINK_STRING);
				}
			}

			// Receives the accepted probe's state. If neither probe was accepted, it receives the
			// kGpu_ATI result.
			updateUI(currentTranscoderState);
			return currentTranscoderState == SystemHelper.ETranscoderAvailability.kReady;
		}

		#endregion

		#region Auxiliary functions

		/// <summary>
		/// Any _gpuTranscoder other than kGpu_ATI, kGpu_None included, is reported with the CUDA
		/// name.
		/// </summary>
		private string getAccelString()
		{
			return string.Format(StringResources.GpuAccelerationIsSupported_template,
				_gpuTranscoder == EGpuTranscoder.kGpu_ATI ? "AMD Stream" : "NVIDIA CUDA");
		}

		/// <summary>
		/// Uses the same two-way choice as getAccelString, for use inside the driver-status
		/// templates.
		/// </summary>
		private string getGpuTechName()
		{
			return _gpuTranscoder == EGpuTranscoder.kGpu_ATI ? "AMD Stream" : "NVIDIA CUDA";
		}

		/// <summary>
		/// Grows or shrinks the form so it ends a fixed margin below lbl: 118 pixels when
		/// lblDeviceName is empty and 153 otherwise. For example, lbl.Bottom 200 with an empty
		/// device name gives 318. A current Height of 320 is kept, because only differences above 4
		/// pixels are applied.
		/// </summary>
		private void adjustLinkPos(Label lbl)
		{
			int y = lbl.Bottom + (string.IsNullOrEmpty(lblDeviceName.Text) ? 118 : 153);
			if (Math.Abs(y - Height) > 4)
				Height = y;
		}

		/// <summary>
		/// Centers pic vertically on lbl using integer division. For example, a 24-pixel picture
		/// beside a 14-pixel label at Top 100 gets Top 100 - 5 = 95.
		/// </summary>
		private static void centerOnLabel(PictureBox pic, Label lbl)
		{
			pic.Top = lbl.Top - (pic.Height - lbl.Height) / 2;
		}

		#endregion

		#region UI Mgmt

		/// <summary>
		/// Each case sets the text, icon and visibility of the acceleration, driver and codec rows.
		/// It then passes the lowest row it shows to adjustLinkPos, so the form height follows the
		/// content. A state not listed here changes only the two titles.
		/// </summary>
		private void updateUI(SystemHelper.ETranscoderAvailability state)
		{
			Text = StringResources.GpuPrerequisiteCheck;
			lblTitle.Text = StringResources.PrerequisiteCheck;

			switch (state)
			{
				case SystemHelper.ETranscoderAvailability.kNoGPUsFound:
				case SystemHelper.ETranscoderAvailability.kUnsupported:
				case SystemHelper.ETranscoderAvailability.kUnknown:
					// Vertical nudge added to the centered warning icon: +1 when dpiX is above 96
					// and -4 otherwise. For example, at 96 DPI with a 24-pixel icon and a 14-pixel
					// label at Top 100, the icon goes to 100 - 5 - 4 = 91.
					int iExtraPnts;
					if (dpiX > 96f)
					{
						lblAcceleration.Text = string.Format(StringResources.NVidiaCUDAUnavailable_template,
							StringResources.GpuAccelerationNotSupported, StringResources.AccelerationNotAvailable);
						iExtraPnts = 1;
					}
					else
					{
						lblAcceleration.Text = string.Format(StringResources.NVidiaCUDAUnavailable_template,
							StringResources.GpuAccelerationNotSupported, StringResources.AccelerationNotAvailable);
						iExtraPnts = -4;
					}

					picAcceleration.Image = PrerequisiteCheck.Properties.Resources.Warning;
					picAcceleration.Top = lblAcceleration.Top -
						(picAcceleration.Height - lblAcceleration.Height) / 2 + iExtraPnts;

					// Only the acceleration row stays visible. Clearing lblDeviceName makes
					// adjustLinkPos use the 118-pixel margin.
					lblDrivers.Visible = false;
					lnkDrivers.Visible = false;
					picDrivers.Visible = false;
					lblCodecPack32.Visible = false;
					lnkCodecPack32.Visible = false;
					picCodecPack32.Visible = false;
					lblNote.Visible = false;
					lblDeviceName.Text = "";
					adjustLinkPos(lblAcceleration);
					break;

				// GPU supported but driver out of date. lnkDrivers is shown and carries the
				// downloader link that _optimalLoad added.
				case SystemHelper.ETranscoderAvailability.kNoDriverFound:
					lblAcceleration.AutoSize = true;
					lblAcceleration.Text = getAccelString();
					picAcceleration.Image = PrerequisiteCheck.Properties.Resources.Ok;

					lblDrivers.Text = string.Format(StringResources.DriversNotUpToDate_template, getGpuTechName());
					lblDrivers.Visible = true;
					lnkDrivers.Visible = true;
					picDrivers.Image = PrerequisiteCheck.Properties.Resources.Warning;
					picDrivers.Visible = true;
					centerOnLabel(picDrivers, lblDrivers);

					lblCodecPack32.Visible = false;
					lnkCodecPack32.Visible = false;
					picCodecPack32.Visible = false;
					lblCodecPack64.Visible = false;
					lnkCodecPack64.Visible = false;
					picCodecPack64.Visible = false;
					lblNote.Visible = false;
					adjustLinkPos(lblDrivers);
					break;

				// Driver up to date, but the 32-bit codec pack is reported out of date and its
				// download link is shown.
				case SystemHelper.ETranscoderAvailability.kNoAmdCodecs:
					lblAcceleration.AutoSize = true;
					lblAcceleration.Text = getAccelString();
					picAcceleration.Image = PrerequisiteCheck.Properties.Resources.Ok;

					lblDrivers.Text = string.Format(StringResources.DriversUpToDate_template, getGpuTechName());
					lblDrivers.Visible = true;
					lnkDrivers.Visible = false;
					picDrivers.Image = PrerequisiteCheck.Properties.Resources.Ok;
					picDrivers.Visible = true;
					centerOnLabel(picDrivers, lblDrivers);

					lblCodecPack32.Text = string.Format(StringResources.CodecPackOutOfDate_template,
						EFreeCodecPackVersion.kVersion_32);
					lblCodecPack32.Visible = true;
					lnkCodecPack32.Visible = true;
					picCodecPack32.Image = PrerequisiteCheck.Properties.Resources.Warning;
					picCodecPack32.Visible = true;
					centerOnLabel(picCodecPack32, lblCodecPack32);

					lblCodecPack64.Visible = false;
					lnkCodecPack64.Visible = false;
					picCodecPack64.Visible = false;
					lblNote.Visible = false;
					adjustLinkPos(lblCodecPack32);
					break;

				// The 32-bit codec pack is reported up to date and the 64-bit one out of date.
				// kNoKLite32 also shows a note under the 64-bit row.
				case SystemHelper.ETranscoderAvailability.kNoKLite:
				case SystemHelper.ETranscoderAvailability.kNoKLite32:
					lblAcceleration.AutoSize = true;
					lblAcceleration.Text = getAccelString();
					picAcceleration.Image = PrerequisiteCheck.Properties.Resources.Ok;

					lblDrivers.Text = string.Format(StringResources.DriversUpToDate_template, getGpuTechName());
					lblDrivers.Visible = true;
					lnkDrivers.Visible = false;
					picDrivers.Image = PrerequisiteCheck.Properties.Resources.Ok;
					picDrivers.Visible = true;
					centerOnLabel(picDrivers, lblDrivers);

					lblCodecPack32.Text = string.Format(StringResources.CodecPackUpToDate_template,
						EFreeCodecPackVersion.kVersion_32);
					lblCodecPack32.Visible = true;
					lnkCodecPack32.Visible = false;
					picCodecPack32.Image = PrerequisiteCheck.Properties.Resources.Ok;
					picCodecPack32.Visible = true;
					centerOnLabel(picCodecPack32, lblCodecPack32);

					lblCodecPack64.Text = string.Format(StringResources.CodecPackOutOfDate_template,
						EFreeCodecPackVersion.kVersion_64);
					lblCodecPack64.Visible = true;
					lnkCodecPack64.Visible = true;

					if (state == SystemHelper.ETranscoderAvailability.kNoKLite32)
					{
						lblNote.Visible = true;
						lblNote.Text = StringResources.KLite64Note;
						// Places the note flush left with the 64-bit codec label, directly under
						// its bottom edge.
						lblNote.Location = new Point(lblCodecPack64.Left, lblCodecPack64.Top + lblCodecPack64.Height);
					}
					else
					{
						lblNote.Visible = false;
					}

					picCodecPack64.Image = PrerequisiteCheck.Properties.Resources.Warning;
					picCodecPack64.Visible = true;
					centerOnLabel(picCodecPack64, lblCodecPack64);
					adjustLinkPos(lblCodecPack64);
					break;

				// Everything is reported as fine. The codec-pack rows appear only for kGpu_ATI.
				case SystemHelper.ETranscoderAvailability.kReady:
					lblAcceleration.AutoSize = true;
					lblAcceleration.Text = getAccelString();
					picAcceleration.Image = PrerequisiteCheck.Properties.Resources.Ok;

					lblDrivers.Text = string.Format(StringResources.DriversUpToDate_template, getGpuTechName());
					lblDrivers.Visible = true;
					lnkDrivers.Visible = false;
					picDrivers.Image = PrerequisiteCheck.Properties.Resources.Ok;
					picDrivers.Visible = true;
					centerOnLabel(picDrivers, lblDrivers);

					lblCodecPack32.Text = string.Format(StringResources.CodecPackUpToDate_template,
						EFreeCodecPackVersion.kVersion_32);
					lblCodecPack32.Visible = _gpuTranscoder == EGpuTranscoder.kGpu_ATI;
					lnkCodecPack32.Visible = false;
					picCodecPack32.Image = PrerequisiteCheck.Properties.Resources.Ok;
					picCodecPack32.Visible = _gpuTranscoder == EGpuTranscoder.kGpu_ATI;
					centerOnLabel(picCodecPack32, lblCodecPack32);

					lblCodecPack64.Text = string.Format(StringResources.CodecPackUpToDate_template,
						EFreeCodecPackVersion.kVersion_64);
					lblCodecPack64.Visible = _gpuTranscoder == EGpuTranscoder.kGpu_ATI;
					lnkCodecPack64.Visible = false;
					lblNote.Visible = false;
					picCodecPack64.Image = PrerequisiteCheck.Properties.Resources.Ok;
					picCodecPack64.Visible = _gpuTranscoder == EGpuTranscoder.kGpu_ATI;
					centerOnLabel(picCodecPack64, lblCodecPack64);

					lblDeviceName.Text = "";

					// The form height follows the last visible row: the codec rows for kGpu_ATI,
					// and the driver row otherwise.
					Label GpuRelatedVideoDriverLabel = lblDrivers;
					if (_gpuTranscoder == EGpuTranscoder.kGpu_ATI)
						GpuRelatedVideoDriverLabel = lblCodecPack64;
					adjustLinkPos(GpuRelatedVideoDriverLabel);
					break;
			}
		}

		#endregion
		/// <summary>
		/// Probes the transcoder picked at startup, which may be kGpu_None. On the first differing
		/// result, the timer stops before the redraw, so each link click leads to at most one
		/// update. The new state is stored only after updateUI has used it.
		/// </summary>
		private void timerRefresh_Tick(object sender, EventArgs e)
		{
			_currentStatusRefreshCounter++;

			SystemHelper.ETranscoderAvailability currentState =
				SystemHelper.GetTranscoderAvailability(_gpuTranscoder);

			if (currentState != currentTranscoderState)
			{
				timerRefresh.Stop();
				_currentStatusRefreshCounter = 0;
				updateUI(currentState);
				currentTranscoderState = currentState;
			}
		}


		/// <summary>
		/// Stopping the refresh timer first keeps any further probe ticks from running while the
		/// application exits.
		/// </summary>
		private void btnClose_Click(object sender, EventArgs e)
		{
			timerRefresh.Stop();
			Application.Exit();
		}

		/// <summary>
		/// The culture is applied before timerStartup is enabled, and the probe waits for that
		/// timer's first tick.
		/// </summary>
		private void Main_Load(object sender, EventArgs e)
		{
			locMgr.ApplyCultureForAll(null);
			fDefaultUpdateTimerInSeconds = Height;
			timerStartup.Enabled = true;
		}

		#region UI Interaction

		/// <summary>
		/// Starts polling so the dialog reflects the driver install, then opens the clicked link's
		/// LinkData through Process.Start.
		/// </summary>
		private void lnkDrivers_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			timerRefresh.Start();
			System.Diagnostics.Process.Start(e.Link.LinkData as string);
		}

		private void lnkCodecPack32_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			timerRefresh.Start();
			System.Diagnostics.Process.Start(e.Link.LinkData as string);
		}

		/// <summary>
		/// Unlike the other link handlers, this one does not start timerRefresh.
		/// </summary>
		private void lnkInfo_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			System.Diagnostics.Process.Start(e.Link.LinkData as string);
		}

		private void lnkCodecPack64_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			timerRefresh.Start();
			System.Diagnostics.Process.Start(e.Link.LinkData as string);
		}

		/// <summary>
		/// Stores 1 or 0 under Defs.PN.ShowPrerequisiteForm in the registry key for
		/// Programs.ID.Manager.
		/// </summary>
		private void chkShowOnStartup_CheckedChanged(object sender, EventArgs e)
		{
			Regedit.WriteValue(false, Programs.GetRegKey(Programs.ID.Manager),
				Defs.PN.ShowPrerequisiteForm.ToString(),
				chkShowOnStartup.Checked ? 1 : 0);
		}

		#endregion


		/// <summary>
		/// components owns the two timers, so disposing it also releases them.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources =
				new System.ComponentModel.ComponentResourceManager(typeof(Main));
			this.lblAcceleration = new System.Windows.Forms.Label();
			this.lblDrivers = new System.Windows.Forms.Label();
			this.lblCodecPack32 = new System.Windows.Forms.Label();
			this.lnkCodecPack32 = new System.Windows.Forms.LinkLabel();
			this.lnkDrivers = new System.Windows.Forms.LinkLabel();
			this.lblHeaderBackground = new System.Windows.Forms.Label();
			this.btnClose = new System.Windows.Forms.Button();
			this.timerStartup = new System.Windows.Forms.Timer(this.components);
			this.timerRefresh = new System.Windows.Forms.Timer(this.components);
			this.lblTitle = new System.Windows.Forms.Label();
			this.lblFooterBackground = new System.Windows.Forms.Label();
			this.lnkInfo = new System.Windows.Forms.LinkLabel();
			this.lblDeviceName = new System.Windows.Forms.Label();
			this.picCodecPack32 = new System.Windows.Forms.PictureBox();
			this.picDrivers = new System.Windows.Forms.PictureBox();
			this.picAcceleration = new System.Windows.Forms.PictureBox();
			this.chkShowOnStartup = new System.Windows.Forms.CheckBox();
			this.picCodecPack64 = new System.Windows.Forms.PictureBox();
			this.lnkCodecPack64 = new System.Windows.Forms.LinkLabel();
			this.lblCodecPack64 = new System.Windows.Forms.Label();
			this.lblNote = new System.Windows.Forms.Label();
			((System.ComponentModel.ISupportInitialize)(this.picCodecPack32)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.picDrivers)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.picAcceleration)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.picCodecPack64)).BeginInit();
			this.SuspendLayout();
			// 
			// lblAcceleration
			// 
			resources.ApplyResources(this.lblAcceleration, "XTjxhJMhG");
			this.lblAcceleration.Name = "XTjxhJMhG";
			// 
			// lblDrivers
			// 
			resources.ApplyResources(this.lblDrivers, "qp69QuqVK");
			this.lblDrivers.Name = "qp69QuqVK";
			// 
			// lblCodecPack32
			// 
			resources.ApplyResources(this.lblCodecPack32, "If1ZqQybM");
			this.lblCodecPack32.Name = "If1ZqQybM";
			// 
			// lnkCodecPack32
			// 
			resources.ApplyResources(this.lnkCodecPack32, "UCuQLZP6j");
			this.lnkCodecPack32.LinkColor = System.Drawing.Color.FromArgb(0, 157, 226);
			this.lnkCodecPack32.Name = "UCuQLZP6j";
			this.lnkCodecPack32.TabStop = true;
			this.lnkCodecPack32.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lnkCodecPack32_LinkClicked);
			// 
			// lnkDrivers
			// 
			resources.ApplyResources(this.lnkDrivers, "x387jEvVW");
			this.lnkDrivers.LinkColor = System.Drawing.Color.FromArgb(0, 157, 226);
			this.lnkDrivers.Name = "x387jEvVW";
			this.lnkDrivers.TabStop = true;
			this.lnkDrivers.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lnkDrivers_LinkClicked);
			// 
			// lblHeaderBackground
			// 
			resources.ApplyResources(this.lblHeaderBackground, "KHbyjyiM6");
			this.lblHeaderBackground.BackColor = System.Drawing.Color.FromArgb(238, 240, 242);
			this.lblHeaderBackground.Name = "KHbyjyiM6";
			// 
			// btnClose
			// 
			resources.ApplyResources(this.btnClose, "dhu2KSDfU");
			this.btnClose.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnClose.Name = "dhu2KSDfU";
			this.btnClose.UseVisualStyleBackColor = true;
			this.btnClose.Click += new System.EventHandler(this.btnClose_Click);
			// 
			// timerStartup
			// 
			this.timerStartup.Tick += new System.EventHandler(this.timerStartup_Tick);
			// 
			// timerRefresh
			// 
			this.timerRefresh.Interval = 1000;
			this.timerRefresh.Tick += new System.EventHandler(this.timerRefresh_Tick);
			// 
			// lblTitle
			// 
			resources.ApplyResources(this.lblTitle, "WEFMxNWxx");
			this.lblTitle.Name = "WEFMxNWxx";
			// 
			// lblFooterBackground
			// 
			resources.ApplyResources(this.lblFooterBackground, "SMlbds9uR");
			this.lblFooterBackground.BackColor = System.Drawing.Color.FromArgb(238, 240, 242);
			this.lblFooterBackground.Name = "SMlbds9uR";
			// 
			// lnkInfo
			// 
			resources.ApplyResources(this.lnkInfo, "gYYEJ39V1");
			this.lnkInfo.LinkColor = System.Drawing.Color.FromArgb(0, 157, 226);
			this.lnkInfo.Name = "gYYEJ39V1";
			this.lnkInfo.TabStop = true;
			this.lnkInfo.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lnkInfo_LinkClicked);
			// 
			// lblDeviceName
			// 
			resources.ApplyResources(this.lblDeviceName, "RD4aFZS28");
			this.lblDeviceName.Name = "RD4aFZS28";
			// 
			// picCodecPack32
			// 
			this.picCodecPack32.BackColor = System.Drawing.Color.Transparent;
			this.picCodecPack32.Image = PrerequisiteCheck.Properties.Resources.Ok;
			resources.ApplyResources(this.picCodecPack32, "Tuhsk8kx0");
			this.picCodecPack32.Name = "Tuhsk8kx0";
			this.picCodecPack32.TabStop = false;
			// 
			// picDrivers
			// 
			this.picDrivers.BackColor = System.Drawing.Color.Transparent;
			this.picDrivers.Image = PrerequisiteCheck.Properties.Resources.Warning;
			resources.ApplyResources(this.picDrivers, "G5ntO1fRS");
			this.picDrivers.Name = "G5ntO1fRS";
			this.picDrivers.TabStop = false;
			// 
			// picAcceleration
			// 
			this.picAcceleration.BackColor = System.Drawing.Color.Transparent;
			this.picAcceleration.Image = PrerequisiteCheck.Properties.Resources.Ok;
			resources.ApplyResources(this.picAcceleration, "cXKU9h7Y4");
			this.picAcceleration.Name = "cXKU9h7Y4";
			this.picAcceleration.TabStop = false;
			// 
			// chkShowOnStartup
			// 
			resources.ApplyResources(this.chkShowOnStartup, "fEQgKkfg5");
			this.chkShowOnStartup.Name = "fEQgKkfg5";
			this.chkShowOnStartup.UseVisualStyleBackColor = true;
			this.chkShowOnStartup.CheckedChanged += new System.EventHandler(this.chkShowOnStartup_CheckedChanged);
			// 
			// picCodecPack64
			// 
			this.picCodecPack64.BackColor = System.Drawing.Color.Transparent;
			this.picCodecPack64.Image = PrerequisiteCheck.Properties.Resources.Ok;
			resources.ApplyResources(this.picCodecPack64, "BmDSShmSe");
			this.picCodecPack64.Name = "BmDSShmSe";
			this.picCodecPack64.TabStop = false;
			// 
			// lnkCodecPack64
			// 
			resources.ApplyResources(this.lnkCodecPack64, "Lod67hZLH");
			this.lnkCodecPack64.LinkColor = System.Drawing.Color.FromArgb(0, 157, 226);
			this.lnkCodecPack64.Name = "Lod67hZLH";
			this.lnkCodecPack64.TabStop = true;
			this.lnkCodecPack64.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lnkCodecPack64_LinkClicked);
			// 
			// lblCodecPack64
			// 
			resources.ApplyResources(this.lblCodecPack64, "L0VOdpLfs");
			this.lblCodecPack64.Name = "L0VOdpLfs";
			// 
			// lblNote
			// 
			resources.ApplyResources(this.lblNote, "CJdrPCmv1");
			this.lblNote.Name = "CJdrPCmv1";
			// 
			// Main
			// 
			this.AcceptButton = this.btnClose;
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
			this.BackColor = System.Drawing.Color.White;
			this.CancelButton = this.btnClose;
			resources.ApplyResources(this, "$this");
			this.Controls.Add(this.lblNote);
			this.Controls.Add(this.chkShowOnStartup);
			this.Controls.Add(this.btnClose);
			this.Controls.Add(this.lnkCodecPack64);
			this.Controls.Add(this.lnkInfo);
			this.Controls.Add(this.lnkDrivers);
			this.Controls.Add(this.lnkCodecPack32);
			this.Controls.Add(this.picCodecPack64);
			this.Controls.Add(this.picCodecPack32);
			this.Controls.Add(this.picDrivers);
			this.Controls.Add(this.picAcceleration);
			this.Controls.Add(this.lblFooterBackground);
			this.Controls.Add(this.lblTitle);
			this.Controls.Add(this.lblHeaderBackground);
			this.Controls.Add(this.lblCodecPack32);
			this.Controls.Add(this.lblDrivers);
			this.Controls.Add(this.lblAcceleration);
			this.Controls.Add(this.lblCodecPack64);
			this.Controls.Add(this.lblDeviceName);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "Main";
			this.Load += new System.EventHandler(this.Main_Load);
			((System.ComponentModel.ISupportInitialize)(this.picCodecPack32)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.picDrivers)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.picAcceleration)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.picCodecPack64)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();

		}

		#endregion
		/// <summary>
		/// Container created by InitializeComponent for the two timers. Dispose releases it.
		/// </summary>
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.Label lblAcceleration;
		private System.Windows.Forms.Label lblDrivers;
		private System.Windows.Forms.Label lblCodecPack32;
		private System.Windows.Forms.LinkLabel lnkCodecPack32;
		private System.Windows.Forms.LinkLabel lnkDrivers;
		private System.Windows.Forms.Label lblHeaderBackground;
		private System.Windows.Forms.Button btnClose;
		private System.Windows.Forms.Timer timerStartup;
		private System.Windows.Forms.Timer timerRefresh;
		private System.Windows.Forms.Label lblTitle;
		private System.Windows.Forms.Label lblFooterBackground;
		private System.Windows.Forms.LinkLabel lnkInfo;
		private System.Windows.Forms.PictureBox picAcceleration;
		private System.Windows.Forms.PictureBox picDrivers;
		private System.Windows.Forms.PictureBox picCodecPack32;
		private System.Windows.Forms.Label lblDeviceName;
		private System.Windows.Forms.CheckBox chkShowOnStartup;
		private System.Windows.Forms.PictureBox picCodecPack64;
		private System.Windows.Forms.LinkLabel lnkCodecPack64;
		private System.Windows.Forms.Label lblCodecPack64;
		private System.Windows.Forms.Label lblNote;
	}
}
