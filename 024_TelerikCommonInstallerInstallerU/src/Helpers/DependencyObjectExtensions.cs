/*
 * Visual-tree search helpers. FindChildByType takes the first match of a lazy breadth-first walk
 * of descendants, so the shallowest match wins and the walk stops once it is found.
 * GetVisualParent climbs ancestors to the nearest one of the requested type.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Media;

namespace Telerik.CommonInstaller.InstallerUIBase.Helpers
{
	public static class DependencyObjectExtensions
	{
		public static T FindChildByType<T>(this DependencyObject source) where T : DependencyObject
		{
			return FindChildrenByType<T>(source).FirstOrDefault();
		}

		public static TParent GetVisualParent<TParent>(this DependencyObject dependencyObject) where TParent : DependencyObject
		{
			DependencyObject result = null;

			// The start object itself is never tested, since the climb begins at its parent. Null
			// is returned when no ancestor matches or the input is null.
			if(dependencyObject != null)
			{
				result = VisualTreeHelper.GetParent(dependencyObject);
			}
			while(result != null && !(result is TParent))
			{
				result = VisualTreeHelper.GetParent(result);
			}
			return (TParent)result;
		}

		internal static IEnumerable<T> FindChildrenByType<T>(this DependencyObject source) where T : DependencyObject
		{
			var itemsToProcess = new Queue<DependencyObject>();
			itemsToProcess.Enqueue(source);

			while (itemsToProcess.Count > 0)
			{
				var item = itemsToProcess.Dequeue();
				for (var i = 0; i < VisualTreeHelper.GetChildrenCount(item); i++)
				{
					var child = VisualTreeHelper.GetChild(item, i);
					var typedChild = child as T;
					if (typedChild != null)
					{
						yield return typedChild;
					}

					// Every child is queued whether or not it matched, so descendants of a match
					// are searched too. The source itself is never yielded.
					itemsToProcess.Enqueue(child);
				}
			}
		}
	}
}
