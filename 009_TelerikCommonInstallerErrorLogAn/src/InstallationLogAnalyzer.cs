/*
 * Classifies installation log text by matching it against a tree of error categories, then reports
 * the matched category's name, overview or solution. Each public query runs the same depth-first
 * search over the categories given to the constructor, so every query rescans the whole log. The
 * file-based query first reads the log through the file system operator. An empty path or a
 * missing file gives no content, and the search treats that as no match.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Telerik.CommonInstaller.ErrorLogAnalysis.DataModels;
using Telerik.CommonInstaller.SystemWrappers.FileSystem;

namespace Telerik.CommonInstaller.ErrorLogAnalysis
{
    public class InstallationLogAnalyzer
    {
        private readonly IList<ErrorCategory> errorCategories;
        private readonly IFileSystemOperator fileSystemOperator;

        public InstallationLogAnalyzer(IList<ErrorCategory> errorCategories)
            : this(new FileSystemOperator(), errorCategories)
        {
        }

        public InstallationLogAnalyzer(IFileSystemOperator fileSystemOperator, IList<ErrorCategory> errorCategories)
        {
            this.fileSystemOperator = fileSystemOperator;
            this.errorCategories = errorCategories;

            // The log text is the regex input and each category string is the pattern, so an
            // invalid pattern makes Regex.IsMatch throw ArgumentException.
            this.IsMatch = (str1, str2) => Regex.IsMatch(str1, str2);
        }

        internal Func<string, string, bool> IsMatch { get; private set; }

        public virtual string GetErrorOverview(string logFileContent)
        {
            var errorCategory = this.GetErrorCategory(logFileContent, this.errorCategories);

            return errorCategory?.ErrorOverview;
        }

        public virtual string GetSolution(string logFileContent)
        {
            var errorCategory = this.GetErrorCategory(logFileContent, this.errorCategories);

            return errorCategory?.Solution;
        }

        public virtual string GetErrorCategoryName(string logFileContent)
        {
            var errorCategory = this.GetErrorCategory(logFileContent, this.errorCategories);

            // No content or no match maps to the "Unknown" constant, whereas the overview and
            // solution queries return null.
            return errorCategory == null ? Constants.UnknownErrorCategoryString : errorCategory.Name;
        }

        public virtual string GetErrorCategoryNameFromFile(string logFilePath)
        {
            var logFileContent = this.GetLogFileContent(logFilePath);

            var errorCategoryName = this.GetErrorCategoryName(logFileContent);

            return errorCategoryName;
        }

        private string GetLogFileContent(string logFilePath)
        {
            if (string.IsNullOrEmpty(logFilePath))
            {
                return null;
            }

            if (!this.fileSystemOperator.FileExists(logFilePath))
            {
                return null;
            }

            var logFileContent = this.fileSystemOperator.ReadAllText(logFilePath);

            return logFileContent;
        }

        /// <summary>
        /// Categories and their patterns are tried in list order, and the first category with a
        /// matching pattern ends the scan. The search then descends into that category's
        /// subcategories and returns the deepest match, or the category itself when none of its
        /// subcategories match.
        /// </summary>
        private ErrorCategory GetErrorCategory(string error, IList<ErrorCategory> errorCategories)
        {
            if (string.IsNullOrEmpty(error))
            {
                return null;
            }

            foreach (var errorCategory in errorCategories)
            {
                foreach (var errorString in errorCategory.ErrorStrings)
                {
                    if (this.IsMatch(error, errorString))
                    {
                        if (errorCategory.SubErrorCategories != null && errorCategory.SubErrorCategories.Count > 0)
                        {
                            var subCategory = this.GetErrorCategory(error, errorCategory.SubErrorCategories);

                            if (subCategory != null)
                            {
                                return subCategory;
                            }
                        }

                        // Example: a log that matches a parent pattern but none of its children's
                        // patterns returns the parent rather than null, so broader categories act
                        // as fallbacks.
                        return errorCategory;
                    }
                }
            }

            return null;
        }
    }
}
