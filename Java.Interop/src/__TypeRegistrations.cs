/*
 * Registers one Java package with the Android type manager and resolves JNI class names in it to
 * managed types. RegisterPackages gives TypeManager the package prefix and a converter for it. On
 * its first call, the converter builds a table of "jniName:managedName" strings. It then passes
 * the table and the requested name to Lookup, which gets the managed name from TypeManager and
 * loads that type.
 */
using System;
using System.Linq;
using Android.Runtime;

namespace Java.Interop {
	/// <summary>
	/// Maps JNI names in the com/garsaro/rangedatepicker package to managed type names for the
	/// Xamarin.Android type manager.
	/// </summary>
	internal class __TypeRegistrations {
		/// <summary>
		/// Null until the first lookup fills it; later lookups reuse the same array.
		/// </summary>
		static string[] package_com_garsaro_rangedatepicker_mappings;
	
		public static void RegisterPackages ()
		{
			// The two arrays are parallel: the package at index 0 is served by the converter at
			// index 0.
			TypeManager.RegisterPackages (
					new string[]{ "com/garsaro/rangedatepicker" },
					new Converter<string, Type>[]{ lookup_com_garsaro_rangedatepicker_package });
		}
	
		static Type Lookup (string[] mappings, string javaType)
		{
			var t = TypeManager.LookupTypeMapping (mappings, javaType);
			// A class with no entry in the table yields null, not an exception.
			if (t == null)
				return null;
	
			// Type.GetType expects '+' for nested types, so '/' is converted first. If the type
			// cannot be loaded, this returns null.
			return Type.GetType (t.Replace ('/', '+'));
		}
	
		static Type lookup_com_garsaro_rangedatepicker_package (string klass)
		{
			if (package_com_garsaro_rangedatepicker_mappings == null) {
				// Java nested classes use '$' and managed nested types use '/', so
				// CalendarPickerView$SelectionMode maps to
				// Garsaro.RangeDatePicker.CalendarPickerView/SelectionMode, which Lookup then
				// loads as CalendarPickerView+SelectionMode.
				package_com_garsaro_rangedatepicker_mappings = new string[]{
					"com/garsaro/rangedatepicker/CalendarCellView:Garsaro.RangeDatePicker.CalendarCellView",
					"com/garsaro/rangedatepicker/CalendarGridView:Garsaro.RangeDatePicker.CalendarGridView",
					"com/garsaro/rangedatepicker/CalendarPickerView:Garsaro.RangeDatePicker.CalendarPickerView",
					"com/garsaro/rangedatepicker/CalendarPickerView$FluentInitializer:Garsaro.RangeDatePicker.CalendarPickerView/FluentInitializer",
					"com/garsaro/rangedatepicker/CalendarPickerView$SelectionMode:Garsaro.RangeDatePicker.CalendarPickerView/SelectionMode",
					"com/garsaro/rangedatepicker/CalendarRowView:Garsaro.RangeDatePicker.CalendarRowView",
					"com/garsaro/rangedatepicker/DefaultDayViewAdapter:Garsaro.RangeDatePicker.DefaultDayViewAdapter",
					"com/garsaro/rangedatepicker/IndexedLinkedHashMap:Garsaro.RangeDatePicker.IndexedLinkedHashMap",
					"com/garsaro/rangedatepicker/Logr:Garsaro.RangeDatePicker.Logr",
					"com/garsaro/rangedatepicker/MonthCellDescriptor:Garsaro.RangeDatePicker.MonthCellDescriptor",
					"com/garsaro/rangedatepicker/MonthDescriptor:Garsaro.RangeDatePicker.MonthDescriptor",
					"com/garsaro/rangedatepicker/MonthView:Garsaro.RangeDatePicker.MonthView",
					"com/garsaro/rangedatepicker/RangeState:Garsaro.RangeDatePicker.RangeState",
				};
			}
			return Lookup (package_com_garsaro_rangedatepicker_mappings, klass);
		}
	}
}
