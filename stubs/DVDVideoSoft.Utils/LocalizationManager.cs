// Stand-in for DVDVideoSoft.Utils.LocalizationManager: keeps the current culture and the forms it localizes.
using System.Collections.Generic;
using System.Globalization;
using System.Threading;
using System.Windows.Forms;

namespace DVDVideoSoft.Utils
{
    public class LocalizationManager
    {
        private readonly List<Form> forms = new List<Form>();

        public LocalizationManager(Form owner)
        {
            forms.Add(owner);
            Instance = this;
            ApplyCultureForAll(null);
        }

        // The manager of the program's main window.
        public static LocalizationManager Instance { get; private set; }

        // The culture chosen in an earlier run (WriteCurrentCulture), else the system's when the program has it, else
        // the first of the program's cultures (LocaleUtils.CulturesSupportedOnSite).
        public string CurrentCulture { get; private set; } =
            Regedit.ReadString(false, Programs.DVS_REG_ROOT, CultureValueName,
                LocaleUtils.CulturesSupportedOnSite.Contains(CultureInfo.CurrentUICulture.Name) ? CultureInfo.CurrentUICulture.Name : LocaleUtils.CulturesSupportedOnSite[0]);

        private const string CultureValueName = "Culture";

        public void WriteCurrentCulture()
        {
            Regedit.WriteValue(false, Programs.DVS_REG_ROOT, CultureValueName, CurrentCulture);
        }

        public void Add(Form form)
        {
            if (!forms.Contains(form))
                forms.Add(form);
        }

        // Sets the UI culture of this thread and hands it to the localizable forms; null keeps the current one.
        public void ApplyCultureForAll(string culture)
        {
            if (!string.IsNullOrEmpty(culture))
                CurrentCulture = culture;
            if (!string.IsNullOrEmpty(CurrentCulture))
                Thread.CurrentThread.CurrentUICulture = new CultureInfo(CurrentCulture);
            foreach (Form form in forms)
                (form as DVDVideoSoft.AppFx.LocalizableForm)?.SetCulture(CurrentCulture);
        }

        // The text of a localized string by its name; the stand-in has no translations and gives the name.
        public string GetString(string name)
        {
            return name;
        }
    }
}
