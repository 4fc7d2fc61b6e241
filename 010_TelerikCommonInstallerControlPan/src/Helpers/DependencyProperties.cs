/*
 * Defines attached properties that let any WPF element carry product family data (image, title,
 * description) and product, update, subscription and renewal counts for styles and templates to
 * bind to. Each property pairs a registration field with Get/Set methods that read and write the
 * value on the element passed in.
 */
using System.Windows;
using System.Windows.Media;

namespace Telerik.CommonInstaller.ControlPanel.Styles2.Helpers
{
	/// <summary>
	/// Static owner type for the registrations; it cannot be instantiated and only hosts the
	/// properties.
	/// </summary>
	public static class DependencyProperties
	{
		/// <summary>
		/// Reference-type properties registered without metadata default to null, so an element
		/// with no image set returns null.
		/// </summary>
		public static readonly DependencyProperty ProductFamilyImageProperty =
			DependencyProperty.RegisterAttached("ProductFamilyImage", typeof(ImageSource), typeof(DependencyProperties));
		/// <summary>
		/// The Get/Set names must match the registered name so XAML can set and read the property
		/// on an element.
		/// </summary>
		public static ImageSource GetProductFamilyImage(DependencyObject obj)
		{
			return (ImageSource)obj.GetValue(ProductFamilyImageProperty);
		}

		public static void SetProductFamilyImage(DependencyObject obj, ImageSource value)
		{
			obj.SetValue(ProductFamilyImageProperty, value);
		}

		/// <summary>
		/// Title text, returned as null on elements where it was never set.
		/// </summary>
		public static readonly DependencyProperty ProductFamilyTitleProperty =
			DependencyProperty.RegisterAttached("ProductFamilyTitle", typeof(string), typeof(DependencyProperties));
		public static string GetProductFamilyTitle(DependencyObject obj)
		{
			return (string)obj.GetValue(ProductFamilyTitleProperty);
		}

		public static void SetProductFamilyTitle(DependencyObject obj, string value)
		{
			obj.SetValue(ProductFamilyTitleProperty, value);
		}

		public static readonly DependencyProperty ProductFamilyDescriptionProperty =
			DependencyProperty.RegisterAttached("ProductFamilyDescription", typeof(string), typeof(DependencyProperties));
		public static string GetProductFamilyDescription(DependencyObject obj)
		{
			return (string)obj.GetValue(ProductFamilyDescriptionProperty);
		}

		public static void SetProductFamilyDescription(DependencyObject obj, string value)
		{
			obj.SetValue(ProductFamilyDescriptionProperty, value);
		}

		/// <summary>
		/// Count properties default explicitly to 0 through PropertyMetadata, so an element with no
		/// count set reads as 0.
		/// </summary>
		public static readonly DependencyProperty ProductFamilyProductCountProperty =
			DependencyProperty.RegisterAttached("ProductFamilyProductCount", typeof(int), typeof(DependencyProperties), new PropertyMetadata(0));
		public static int GetProductFamilyProductCount(DependencyObject obj)
		{
			return (int)obj.GetValue(ProductFamilyProductCountProperty);
		}

		public static void SetProductFamilyProductCount(DependencyObject obj, int value)
		{
			obj.SetValue(ProductFamilyProductCountProperty, value);
		}

		public static readonly DependencyProperty ProductFamilyUpdateCountProperty =
			DependencyProperty.RegisterAttached("ProductFamilyUpdateCount", typeof(int), typeof(DependencyProperties), new PropertyMetadata(0));
		public static int GetProductFamilyUpdateCount(DependencyObject obj)
		{
			return (int)obj.GetValue(ProductFamilyUpdateCountProperty);
		}

		public static void SetProductFamilyUpdateCount(DependencyObject obj, int value)
		{
			obj.SetValue(ProductFamilyUpdateCountProperty, value);
		}

		/// <summary>
		/// Each element holds its own value, so different elements can show different subscription
		/// counts at once.
		/// </summary>
		public static readonly DependencyProperty SubscriptionsCountProperty =
			DependencyProperty.RegisterAttached("SubscriptionsCount", typeof(int), typeof(DependencyProperties), new PropertyMetadata(0));
		public static int GetSubscriptionsCount(DependencyObject obj)
		{
			return (int)obj.GetValue(SubscriptionsCountProperty);
		}

		public static void SetSubscriptionsCount(DependencyObject obj, int value)
		{
			obj.SetValue(SubscriptionsCountProperty, value);
		}

		/// <summary>
		/// Renewal count, also 0 by default; any int is accepted, including negatives, because no
		/// validation callback is registered.
		/// </summary>
		public static readonly DependencyProperty SubscriptionsRenewalCountProperty =
			DependencyProperty.RegisterAttached("SubscriptionsRenewalCount", typeof(int), typeof(DependencyProperties), new PropertyMetadata(0));
		public static int GetSubscriptionsRenewalCount(DependencyObject obj)
		{
			return (int)obj.GetValue(SubscriptionsRenewalCountProperty);
		}

		public static void SetSubscriptionsRenewalCount(DependencyObject obj, int value)
		{
			obj.SetValue(SubscriptionsRenewalCountProperty, value);
		}
	}
}
