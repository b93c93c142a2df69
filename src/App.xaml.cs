/*
 * Switches the application's UI language at run time by swapping merged resource dictionaries.
 * ChangeLanguage maps a language value to a name and a relative dictionary path. It removes the
 * first merged dictionary whose "Language" entry holds that name, then merges a new dictionary
 * loaded from the path. The constructor stores the running application in a static field so other
 * code can reach ChangeLanguage.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows;

namespace KLboxInbetriebnahme
{
    public partial class App : System.Windows.Application
    {

        public CultureInfo Deutsch = new CultureInfo("de-DE");
        public CultureInfo Englisch = new CultureInfo("en-US");
        public CultureInfo Französisch = new CultureInfo("fr-FR");
        /// <summary>
        /// Values run from 0 for DEUTSCH to 3 for SPANISCH, and the switch in ChangeLanguage
        /// handles each of them.
        /// </summary>
        public enum AppLanguages
        {
            DEUTSCH = 0,
            ENGLISCH,
            FRANZÖSICH,
            SPANISCH
        }

        public App()
        {
            Instance = this;
        }

        public void ChangeLanguage(AppLanguages LanguageIndex)
        {
            ResourceDictionary dict = new ResourceDictionary();
            string LanguageToRemove = String.Empty;
            string LanguageToAdd = String.Empty;

            // Any other value, such as an integer 7 cast to this enum, reaches the default branch
            // and returns without touching the resources.
            switch (LanguageIndex)
            {
                case AppLanguages.DEUTSCH:
                    LanguageToRemove = "deutsch";
                    LanguageToAdd = "..\\Resources\\Dictionary.de.xaml";
                    break;
                case AppLanguages.ENGLISCH:
                    LanguageToRemove = "englisch";
                    LanguageToAdd = "..\\Resources\\Dictionary.en.xaml";
                    break;
                case AppLanguages.FRANZÖSICH:
                    LanguageToRemove = "französisch";
                    LanguageToAdd = "..\\Resources\\Dictionary.fr.xaml";
                    break;
                case AppLanguages.SPANISCH:
                    LanguageToRemove = "spanisch";
                    LanguageToAdd = "..\\Resources\\Dictionary.es.xaml";
                    break;
                default:
                    return;
            }

            foreach (var currEntry in Resources.MergedDictionaries)
            {
                bool found = false;

                // A dictionary matches only if its "Language" key holds exactly the chosen name,
                // compared as case-sensitive text, e.g. "englisch" for ENGLISCH.
                foreach (var key in currEntry.Keys)
                {
                    if (key.ToString() == "Language")
                    {
                        if (currEntry[key].ToString() == LanguageToRemove)
                        {
                            found = true;
                            System.Console.WriteLine("ChangeLanguageX: Removing " + key.ToString());
                        }
                    }
                }

                // The loop stops right after the removal, because enumerating the collection
                // further after changing it would throw, so at most one dictionary is removed.
                if (found)
                {
                    Resources.MergedDictionaries.Remove(currEntry);
                    break;
                }
            }

            // The new dictionary is added even when no matching dictionary was found and removed.
            dict.Source = new Uri(LanguageToAdd, UriKind.Relative);
            Resources.MergedDictionaries.Add(dict);
        }

        public static App Instance;
        public static AppLanguages Language;


        private void Application_Exit(object sender, ExitEventArgs e)
        {

        }
    }
}
