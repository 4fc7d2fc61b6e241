/*
 * Holds at most one validation message per field name. Setting a field again overwrites its
 * message, unknown fields read as an empty string, and the summary joins all messages one per
 * line.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Telerik.CommonInstaller.InstallerUIBase.Helpers
{
	public class ErrorContainer
	{
		public bool ContainsErrors
		{
			get { return this.errors.Count > 0; }
		}

		private Dictionary<string, string> errors = new Dictionary<string, string>();

		public string GetError(string fieldName)
		{
			if (this.errors.ContainsKey(fieldName))
			{
				return this.errors[fieldName];
			}

			return string.Empty;
		}

		public string GetErrorSummary()
		{
			var summary = new StringBuilder();

			foreach(var error in this.errors.Values)
			{
				summary.AppendLine(error);
			}

			return summary.ToString();
		}

		public void ClearError(string fieldName)
		{
			if (this.errors.ContainsKey(fieldName))
			{
				this.errors.Remove(fieldName);
			}
		}

		public void ClearAllErrors()
		{
			// Keys are copied to an array first because removing from a Dictionary while
			// enumerating it throws.
			foreach (var key in this.errors.Keys.ToArray())
			{
				this.errors.Remove(key);
			}
		}

		public void SetError(string fieldName, string error)
		{
			this.errors[fieldName] = error;
		}
	}
}
