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
        }

        public string CurrentCulture { get; private set; } = CultureInfo.CurrentUICulture.Name;

        public void Add(Form form)
        {
            if (!forms.Contains(form))
                forms.Add(form);
        }

        // Sets the UI culture of this thread; null keeps the current one.
        public void ApplyCultureForAll(string culture)
        {
            if (!string.IsNullOrEmpty(culture))
                CurrentCulture = culture;
            if (!string.IsNullOrEmpty(CurrentCulture))
                Thread.CurrentThread.CurrentUICulture = new CultureInfo(CurrentCulture);
        }
    }
}
