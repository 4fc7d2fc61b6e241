/*
 * Tests the installation log analyzer with a two-level classifier. A log matching a category and
 * one of its subcategories is named by the subcategory; a log matching only the parent keeps the
 * parent's name; one matching nothing gets the unknown category. Both the file and the text entry
 * points are used.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Telerik.CommonInstaller.ErrorLogAnalysis;
using Telerik.CommonInstaller.ErrorLogAnalysis.DataModels;
using Xunit;

namespace Telerik.CommonInstaller.Tests.P009
{
    public class InstallationLogAnalyzerTests
    {
        /// <summary>
        /// The last line matches FatalError's string and the second line matches the FileInUse
        /// pattern, so this log is meant to reach the deeper category.
        /// </summary>
        private const string FilesInUseLog =
            "MSI (s) (A4:B8) [10:21:14:512]: Product: Telerik UI for WPF -- Installation failed.\r\n" +
            "Error 1306. Another application has exclusive access to the file 'C:\\Program Files (x86)\\Progress\\Telerik.Windows.Controls.dll'.\r\n" +
            "MainEngineThread is returning 1603\r\n";

        /// <summary>
        /// ErrorStrings are treated as regular expressions: the log holds "Error 1306." and not the
        /// literal text of FileInUse's pattern, yet that category is expected to match.
        /// </summary>
        private static readonly List<ErrorCategory> Classifier = new List<ErrorCategory>
        {
            new ErrorCategory
            {
                Name = "DiskSpace",
                ErrorStrings = new List<string> { "There is not enough space on the disk" },
                ErrorOverview = "The disk is full.",
                Solution = "Free some disk space and run the installation again."
            },
            new ErrorCategory
            {
                Name = "FatalError",
                ErrorStrings = new List<string> { "returning 1603" },
                ErrorOverview = "The installation failed.",
                Solution = "See the installation log.",
                SubErrorCategories = new List<ErrorCategory>
                {
                    new ErrorCategory
                    {
                        Name = "FileInUse",
                        ErrorStrings = new List<string> { @"Error 13(06|08)\." },
                        ErrorOverview = "A file of the product is in use.",
                        Solution = "Close the applications that use the product and run the installation again."
                    }
                }
            }
        };

        [Fact]
        public void LogFileIsClassifiedIntoItsMostSpecificCategory()
        {
            // A unique name keeps repeated runs from sharing one file, and the finally below
            // deletes it even when an assertion fails.
            string logFile = Path.Combine(Path.GetTempPath(), "install-" + Guid.NewGuid().ToString("N") + ".log");
            File.WriteAllText(logFile, FilesInUseLog);
            try
            {
                var analyzer = new InstallationLogAnalyzer(Classifier);

                Assert.Equal("FileInUse", analyzer.GetErrorCategoryNameFromFile(logFile));
                // GetErrorOverview and GetSolution take the log text itself rather than a path,
                // and answer from the same most specific category.
                Assert.Equal("A file of the product is in use.", analyzer.GetErrorOverview(FilesInUseLog));
                Assert.Equal("Close the applications that use the product and run the installation again.", analyzer.GetSolution(FilesInUseLog));
            }
            finally
            {
                File.Delete(logFile);
            }
        }

        [Fact]
        public void LogOutsideTheSubcategoriesOrTheClassifierFallsBack()
        {
            var analyzer = new InstallationLogAnalyzer(Classifier);

            // Error 1722 fits no subcategory but the log still contains "returning 1603", so the
            // parent's name is expected.
            Assert.Equal("FatalError", analyzer.GetErrorCategoryName("Error 1722. A custom action failed.\r\nMainEngineThread is returning 1603"));
            Assert.Equal(Constants.UnknownErrorCategoryString, analyzer.GetErrorCategoryName("Installation success or error status: 0."));
            // When no category matches, no solution text is expected at all.
            Assert.Null(analyzer.GetSolution("Installation success or error status: 0."));
            // A path that does not exist is expected to give the unknown category rather than an
            // exception.
            Assert.Equal(Constants.UnknownErrorCategoryString, analyzer.GetErrorCategoryNameFromFile(Path.Combine(Path.GetTempPath(), "missing-" + Guid.NewGuid().ToString("N") + ".log")));
        }
    }
}
