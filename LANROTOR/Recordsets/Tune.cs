using System;
using System.Drawing.Design;
using System.Windows.Forms;
using System.ComponentModel;
using System.Collections.ObjectModel;
using RENVATRA;
using LANROTOR.UsageServices;

namespace LANROTOR.Recordsets {
	public sealed class TunesConverter : TypeConverter {
		public override bool CanConvertFrom(
		ITypeDescriptorContext context, Type sourceType) {
			if (context.Instance is Hymn &&
				((sourceType == typeof(Tune)) ||
				(sourceType == typeof(String)))) {
				return true;
			}
			return base.CanConvertFrom(context, sourceType);
		}
		/// <summary>
		/// A Tune passes through; a string is matched exactly against tune names in the hymn's
		/// module, and no match gives Tune.Empty rather than an exception.
		/// </summary>
		public override object ConvertFrom(
		ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value) {
			if (context.Instance is Hymn) {
				if (value is Tune)
					return value;
				else if (value is String) {
					if (context.Instance is Hymn) {
						foreach (Tune tune in ((Hymn)context.Instance).Module.Tunes)
							if (tune.name == (String)value)
								return tune;
					}
					return Tune.Empty;
				}
			}
			return base.ConvertFrom(context, culture, value);
		}
	}

	public sealed class RolesConverter : TypeConverter {
		public override bool CanConvertFrom(
		ITypeDescriptorContext context, Type sourceType) {
			if (context.Instance is Hymn &&
				((sourceType == typeof(Role)) ||
				(sourceType == typeof(String)))) {
				return true;
			}
			return base.CanConvertFrom(context, sourceType);
		}
		/// <summary>
		/// Any role whose name matches is accepted, even one left out of the drop-down list below.
		/// </summary>
		public override object ConvertFrom(
		ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value) {
			if (context.Instance is Hymn) {
				if (value is Role)
					return value;
				else if (value is String) {
					if (context.Instance is Hymn) {
						foreach (Role role in Package.System.Roles)
							if (role.name == (String)value)
								return role;
					}
					return Role.Empty;
				}
			}
			return base.ConvertFrom(context, culture, value);
		}
		public override bool GetStandardValuesSupported(ITypeDescriptorContext context) {
			if (context.Instance is Hymn)
				return true;
			return false;
		}
		/// <summary>
		/// Only roles with canSubstituteHymn are offered; GetStandardValuesExclusive returns true
		/// for a Hymn, so the grid takes no free text.
		/// </summary>
		public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context) {
			if (context.Instance is Hymn) {
				Collection<Role> roles = new Collection<Role>();
				foreach (Role role in Package.System.Roles.GetStandardValues(false))
					if (role.canSubstituteHymn)
						roles.Add(role);
				return new StandardValuesCollection(roles);
			}
			return base.GetStandardValues(context);
		}
		public override bool GetStandardValuesExclusive(ITypeDescriptorContext context) {
			if (context.Instance is Hymn)
				return true;
			return base.GetStandardValuesExclusive(context);
		}
	}

	public sealed class TuneTypeEditor : UITypeEditor {

		/// <summary>
		/// Cancelling the chooser returns the incoming value, so the tune stays as it was.
		/// </summary>
		public override System.Object EditValue(
			   ITypeDescriptorContext context, IServiceProvider provider, Object value) {
			if (context != null && context.Instance != null && context.Instance is Hymn) {
				Hymn hymn = ((Hymn)context.Instance);
				using (TuneChooser tuneChooser = new TuneChooser(hymn.Module.Tunes, (Tune)value)) {
					if (tuneChooser.ShowDialog() == DialogResult.OK)
						return tuneChooser.SelectedTune;
					else
						return value;
				}

			}
			else
				return base.EditValue(context, provider, value);
		}
		/// <summary>
		/// Modal is reported for any non-null instance, not only a Hymn; for other instances
		/// EditValue then defers to the base editor.
		/// </summary>
		public override UITypeEditorEditStyle GetEditStyle(
		   ITypeDescriptorContext context) {
			if (context != null && context.Instance != null)
				return UITypeEditorEditStyle.Modal;
			return base.GetEditStyle(context);
		}
	}

	public sealed class CopyrightHoldersConverter : TypeConverter {
		public override bool CanConvertFrom(
		ITypeDescriptorContext context, Type sourceType) {
			if (context.Instance is Hymn && sourceType == typeof(String))
				return true;
			return base.CanConvertFrom(context, sourceType);
		}
		public override object ConvertFrom(
		ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value) {
			if (context.Instance is Hymn && value is String) {
				Hymn hymn = (Hymn)context.Instance;
				// The public-domain holder is checked before the module's list, so its name
				// resolves even when the module has no such entry.
				if ((string) value == CopyrightHolder.PublicDomain.name)
					return CopyrightHolder.PublicDomain;

				foreach (CopyrightHolder holder in hymn.Module.CopyrightHolders)
					if (holder.name == (String)value)
						return holder;
				return CopyrightHolder.Empty;
			}
			return base.ConvertFrom(context, culture, value);
		}
		public override bool GetStandardValuesSupported(ITypeDescriptorContext context) {
			if (context.Instance is Hymn)
				return true;
			return false;
		}
		public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context) {
			if (context.Instance is Hymn) {
				Hymn hymn = (Hymn)context.Instance;
				CopyrightHolder[] holders = hymn.Module.CopyrightHolders.GetStandardValues(true);

				return new StandardValuesCollection(holders);
			}
			return base.GetStandardValues(context);
		}
		public override bool GetStandardValuesExclusive(ITypeDescriptorContext context) {
			if (context.Instance is Hymn)
				return true;
			return base.GetStandardValuesExclusive(context);
		}
	}
}
