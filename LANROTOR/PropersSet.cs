/*
 * Pairs a holiday with a year index and keeps that year's propers for it. ToString uses fullName
 * unless it is empty or starts with '{', in which case it uses name.
 */
using LANROTOR.Recordsets;

namespace LANROTOR {
	public struct PropersSet {
				
		private LANROTOR.Recordsets.Holiday holiday;
		private int year;
		private bool suffix;
		private LANROTOR.Recordsets.ProperCollection propers;
		
		public PropersSet(LANROTOR.Recordsets.Holiday holiday, int year) {
			this.holiday = holiday;
			this.year = year;
			suffix = holiday.Module.SeriesLength > 1;
			propers = holiday.propersForYear[year];
		}
		
		public LANROTOR.Recordsets.ProperCollection Propers {
			get {
				return propers;
			}
		}
		
		public override string ToString() {
			if (holiday == null) return "";
			string t = holiday.fullName;
			if (t.Length == 0 || t[0] == '{') {
				t = holiday.name;
			}
			if (suffix) {
				// Appended only when the module's series length exceeds 1. For example, year 2
				// gives " (Year C)".
				t = t + " (Year " + (char)(year + (int)'A') + ")";
			}
			return t;
		}
	}
}
