/*
 * Loads the GPU-acceleration options from the settings provider into the options form and sets up
 * the related controls. LoadOptions reads the stored transcoder type, its availability and a
 * forbid flag, then decides whether the acceleration checkbox can be used. It then calls
 * RefreshGpuState, which picks the GPU icon and checkbox caption from the transcoder type. Last,
 * it calls ShowActivationIcon, which sets the activation icon. Both icons are loaded as embedded
 * resources from the assembly that contains CommonData.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using DVDVideoSoft.DialogForms;
using DVDVideoSoft.AppFxApi;
using DVDVideoSoft.VideoFileToIPOD_EXTERN;
using DVDVideoSoft.Utils;
using DVDVideoSoft.AppFx.Localization;
using DVDVideoSoft.Resources;

namespace FreeAllDownload
{
	public partial class OptionsForm : OptionsFormBase
	{
		private void LoadOptions()
		{
			// Both numeric controls start at the same constant connection limit.
			acceleratedConnections.Value = Main.MAX_NR_OF_CONNECTIONS_WITH_ACCELERATION;
			accelerationThreadsNumeric.Value = Main.MAX_NR_OF_CONNECTIONS_WITH_ACCELERATION;

			// Missing keys fall back to type 0 and availability -1.
			EGpuTranscoder selectedAccelerated = (EGpuTranscoder)provider.get<int>(Defs.PN.TranscoderAvailableType.ToString(), 0);
			SystemHelper.ETranscoderAvailability availability = (SystemHelper.ETranscoderAvailability)provider.get<int>(Defs.PN.TranscoderAvailability.ToString(), -1);
			bool forbidden = provider.get<bool>(Defs.PN.ForbidAccelerateEncodingOption.ToString(), false);

			bool isSupported = (availability == SystemHelper.ETranscoderAvailability.ETA_Available);

			// GPU use needs all three conditions. For example, not forbidden, available and CUDA
			// gives true, and the stored AccelerateEncoding flag then decides the checked state.
			bool useGpu = !forbidden && isSupported && selectedAccelerated != EGpuTranscoder.kGpu_None;

			accelerateEncodingCheckBox.Checked = useGpu && provider.get<bool>(Defs.PN.AccelerateEncoding.ToString());
			accelerateEncodingCheckBox.Enabled = useGpu;
			// The link label is shown exactly when the checkbox is disabled.
			accelerationLinkLabel.Visible = !useGpu;

			RefreshGpuState();
			ShowActivationIcon(true);
		}

		private void RefreshGpuState()
		{
			SystemHelper.ETranscoderAvailability availability = (SystemHelper.ETranscoderAvailability)provider.get<int>(Defs.PN.TranscoderAvailability.ToString(), -1);
			EGpuTranscoder selectedAccelerated = (EGpuTranscoder)provider.get<int>(Defs.PN.TranscoderAvailableType.ToString(), 0);

			string iconName = StringResources2.StringTable.GetString(49886);
			// Only CUDA and ATI build an icon name. Any other type yields null and hides the icon
			// box.
			if (selectedAccelerated == EGpuTranscoder.kGpu_CUDA)
				iconName = string.Concat(iconName, StringResources2.StringTable.GetString(49956));
			else if (selectedAccelerated == EGpuTranscoder.kGpu_ATI)
				iconName = string.Concat(iconName, StringResources2.StringTable.GetString(49980));
			else
				iconName = null;

			gpuIconBox.SizeMode = PictureBoxSizeMode.AutoSize;
			if (string.IsNullOrEmpty(iconName))
			{
				gpuIconBox.Visible = false;
			}
			else
			{
				// Builds the resource name from the type-specific name, plus an extra piece when
				// the transcoder is unavailable, plus a fixed ending.
				gpuIconBox.BackgroundImage = new Bitmap(typeof(CommonData).Assembly.GetManifestResourceStream(string.Concat(iconName, availability == SystemHelper.ETranscoderAvailability.ETA_Available ? "" : StringResources2.StringTable.GetString(49998), StringResources2.StringTable.GetString(50012))));
			}

			if (selectedAccelerated == EGpuTranscoder.kGpu_ATI)
				accelerateEncodingCheckBox.Text = LocalizationManager.Instance.GetString(StringResources2.StringTable.GetString(50024));
			else if (selectedAccelerated == EGpuTranscoder.kGpu_CUDA)
				accelerateEncodingCheckBox.Text = LocalizationManager.Instance.GetString(StringResources2.StringTable.GetString(50034));
			else
				accelerateEncodingCheckBox.Text = LocalizationManager.Instance.GetString(StringResources2.StringTable.GetString(50050)).Replace(StringResources2.StringTable.GetString(50060), StringResources2.StringTable.GetString(50068));
		}

		private void ShowActivationIcon(bool active)
		{
			activationIconBox.SizeMode = PictureBoxSizeMode.AutoSize;
			// When active is true the middle piece is empty; LoadOptions always passes true.
			activationIconBox.BackgroundImage = new Bitmap(typeof(CommonData).Assembly.GetManifestResourceStream(string.Concat(StringResources2.StringTable.GetString(50074), active ? "" : StringResources2.StringTable.GetString(50186), StringResources2.StringTable.GetString(50200))));
		}
	}
}
