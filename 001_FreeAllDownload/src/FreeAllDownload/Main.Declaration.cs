using DVDVideoSoft.AppFx;
using DVDVideoSoft.Utils;
using DVDVideoSoft.DialogForms;
using DVDVideoSoft.VideoUtils;
using DVDVideoSoft.AppFxApi;
using System.Windows.Forms;
using Newtonsoft.Json;
using DVDVideoSoft.Controls;
using DVDVideoSoft.Resources;
using DVDVideoSoft.Presets;
using Newtonsoft.Json.Linq;

namespace FreeAllDownload
{
	/// <summary>
	/// Представляет класс формы.
	/// </summary>
	public partial class Main : DvsMain
	{
	}
}
