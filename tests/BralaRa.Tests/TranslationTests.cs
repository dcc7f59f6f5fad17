/*
 * Checks the order in which GlobalUtils looks up a text: a language file in the data folder first,
 * then the built-in resources, then the key itself. Before any lookup, the test points
 * XDG_DATA_HOME at a new temporary folder and sets the global currentLanguage, and both settings
 * apply to the whole process.
 */
using System;
using System.IO;
using BralaRa.Common.Utilities;
using Xunit;
using static BralaRa.Common.Core.GlobalVariables;

namespace BralaRa.Tests
{
    public class TranslationTests
    {
        [Fact]
        public void TextsComeFromTheCopiedFileThenTheEmbeddedOneThenTheKey()
        {
            var folder = Path.Combine(Path.GetTempPath(), "bralara-tests", Guid.NewGuid().ToString("N"));
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", folder);
            var languages = Path.Combine(folder, "Resources", "Languages", "en_US");
            Directory.CreateDirectory(languages);
            File.WriteAllText(Path.Combine(languages, "dashboardmodule.json"), "{\"Misc.Ok\": \"Okay\"}");
            currentLanguage = "en_US";

            Assert.Equal("Okay", GlobalUtils.Instance.TranslateKeyText("Misc.Ok", LanguageResourceIds.DASHBOARDMODULE));
            Assert.Equal("LOGIN", GlobalUtils.Instance.TranslateKeyText("Misc.LOGIN", LanguageResourceIds.DASHBOARDMODULE));
            Assert.Equal("No.Such.Key", GlobalUtils.Instance.TranslateKeyText("No.Such.Key", LanguageResourceIds.DASHBOARDMODULE));
            // A logbook title with no text falls back to the code before .title, while a missing
            // description gives null.
            Assert.Equal("LB999", GlobalUtils.Instance.TranslateKeyTitleForLogbook("LB999.title", LanguageResourceIds.LOGBOOKCODES));
            Assert.Null(GlobalUtils.Instance.TranslateKeyDescriptionForLogbook("LB999.description", LanguageResourceIds.LOGBOOKCODES));
        }
    }
}
